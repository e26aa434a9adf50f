/*
 * Runs a scrollable multiplayer map menu. Init builds a masked scroll pane whose content is a
 * double-scale background holding your castle, five opponent castles, two bosses and five resource
 * towers. Each tower is bound to a value object that holds its position, type, level and
 * occupation flags. Touching a tower opens a send, attack or recall popup, chosen from those
 * flags; touching a boss opens a boss popup. Confirming a popup spawns a marker that tweens
 * linearly between your castle at (1000, 750) and the tower, and the arrival handler updates the
 * shared value object. _expeditionAmount counts expeditions out and drives the label at the
 * bottom.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Components.EffectUtils;
using UserInterface.Controls.GenericAlert;
using UserInterface.Debug.Menus.MultiplayerMap.Controls;
using UserInterface.Debug.Menus.MultiplayerMap.Controls.VO;
using UserInterface.Utilities;
namespace UserInterface.Debug.Menus.MultiplayerMap
{
    internal class MultiplayerMap : MenuBase
    {
        private ScrollPane _scrollPane;
        private Sprite _scrollPaneMask;
        private MultiplayerMapYourCastle _yourCastle;
        private MultiplayerMapOpponentCastle _opponentCastle1;
        private MultiplayerMapOpponentCastle _opponentCastle2;
        private MultiplayerMapOpponentCastle _opponentCastle3;
        private MultiplayerMapOpponentCastle _opponentCastle4;
        private MultiplayerMapOpponentCastle _opponentCastle5;
        private MultiplayerMapBoss _boss1;
        private MultiplayerMapBoss _boss2;
        private MultiplayerMapResourceTower _resourceTower1;
        private MultiplayerMapResourceTower _resourceTower2;
        private MultiplayerMapResourceTower _resourceTower3;
        private MultiplayerMapResourceTower _resourceTower4;
        private MultiplayerMapResourceTower _resourceTower5;
        private MultiplayerMapTowerSendPopUp _towerSendPopUp;
        /// <summary>
        /// Tower value objects, added in index order 0 to 4.
        /// </summary>
        private List<MultiplayerMapResourceTowerVO> _towerList;
        private BitmapBase background;
        /// <summary>
        /// Tower visuals in the same index order, so _towerVisualList[vo.index] finds the visual
        /// for a value object. The arrival handlers depend on this match between index and list
        /// position.
        /// </summary>
        private List<MultiplayerMapResourceTower> _towerVisualList;
        private MultiplayerMapTowerRecallPopUp _towerRecallPopUp;
        private Sprite _lineHolder;
        private Sprite _expeditionNumberBackground;
        private Sprite _expeditionHolder;
        private TextBase _expeditionAmountText;
        /// <summary>
        /// Rises by one on each send or attack and falls by one only in OnTroopArrivedFromRecall.
        /// Popups receive a copy of it when they open.
        /// </summary>
        private int _expeditionAmount;
        private MultiplayerMapTowerAttackPopUp _towerAttackPopUp;
        private MultiplayerMapGuildBossPopUp _bossPopUp;

        /// <summary>
        /// Initializes a new instance of the MultiplayerMap class.
        /// <para>A MultiplayerMap</para>
        /// </summary>
        public MultiplayerMap()
            : base()
        {
            // Name and TitleStrId are set here, before Init runs.
            Name = "menu_multiplayerMap";
            TitleStrId = "Multiplayer Map";
        }

        protected override void Init()
        {
            base.Init();

            // The invisible 2048 x 1154 rectangle gives the scroll pane its bounds; it is the same
            // size as the mask drawn later.
            _scrollPane = new ScrollPane(){ Name = "scrollPane" };
            MovieClip mc_bounds = new MovieClip() {Name = "mc_bounds" };
            mc_bounds.Graphics.BeginFill(Color32.Cyan );
            mc_bounds.Graphics.DrawRect(0, 0, 2048, 1154);
            mc_bounds.Graphics.EndFill();
            mc_bounds.Visible = false;
            _scrollPane.AddChild(mc_bounds);
            _scrollPane.Bounds = mc_bounds;

            // At scale 2, children of the background are placed in its unscaled coordinates and
            // drawn twice as large. The 0.5 scale on castles and bosses and the 0.3 scale on
            // towers offset part of that doubling.
            background = new BitmapBase(debug.TileSet) { Name = "background", ScaleX = 2, ScaleY = 2 };
            _scrollPane.AddChild(background);
            _scrollPane.Content = background;

            // The line holder is added to the background before any castle or tower, so route
            // lines drawn into it later render underneath those markers.
            _lineHolder = new Sprite() { Name = "lineHolder" };
            background.AddChild(_lineHolder);

            _yourCastle = new MultiplayerMapYourCastle() { Name = "yourCastle", X = 1000, Y = 750, ScaleX = 0.5f, ScaleY = 0.5f } ;
            background.AddChild(_yourCastle);

            _opponentCastle1 = new MultiplayerMapOpponentCastle() { Name = "opponentCastle1", X = 400, Y = 750, ScaleX = 0.5f, ScaleY = 0.5f } ;
            background.AddChild(_opponentCastle1);

            _opponentCastle2 = new MultiplayerMapOpponentCastle() { Name = "opponentCastle2", X = 800, Y = 350, ScaleX = 0.5f, ScaleY = 0.5f } ;
            background.AddChild(_opponentCastle2);

            _opponentCastle3 = new MultiplayerMapOpponentCastle() { Name = "opponentCastle3", X = 800, Y = 1200, ScaleX = 0.5f, ScaleY = 0.5f } ;
            background.AddChild(_opponentCastle3);

            _opponentCastle4 = new MultiplayerMapOpponentCastle() { Name = "opponentCastle4", X = 1600, Y = 650, ScaleX = 0.5f, ScaleY = 0.5f } ;
            background.AddChild(_opponentCastle4);

            _opponentCastle5 = new MultiplayerMapOpponentCastle() { Name = "opponentCastle5", X = 1400, Y = 1000, ScaleX = 0.5f, ScaleY = 0.5f };
            background.AddChild(_opponentCastle5);

            _boss1 = new MultiplayerMapBoss() { Name = "boss1", X = 1000, Y = 1000, ScaleX = 0.5f, ScaleY = 0.5f };
            background.AddChild(_boss1);

            _boss2 = new MultiplayerMapBoss() { Name = "boss2", X = 2300, Y = 950, ScaleX = 0.5f, ScaleY = 0.5f };
            background.AddChild(_boss2);
            
            _towerList = new List<MultiplayerMapResourceTowerVO>();
            _towerVisualList = new List<MultiplayerMapResourceTower>();

            // Each tower follows the same pattern: a value object is filled and stored, then a
            // visual is placed at the same X/Y and handed that object as Data. The visual and the
            // list share one object, so a change made through either is seen by both.
            MultiplayerMapResourceTowerVO tower = new MultiplayerMapResourceTowerVO();
            tower.index = 0;
            tower.X = 600;
            tower.Y = 600;
            tower.type = "gem";
            tower.level = 1;
            // Only this tower starts occupied, so before any expedition arrives it is the only
            // tower that can take the occupied branches of OnTowerTouched.
            tower.isOccupied = true;
            _towerList.Add(tower);

            _resourceTower1 = new MultiplayerMapResourceTower() { Name = "resourceTower1", X = 600, Y = 600, ScaleX = 0.3f, ScaleY = 0.3f };
            _resourceTower1.Data = tower;
            background.AddChild(_resourceTower1);
            _towerVisualList.Add(_resourceTower1);


            tower = new MultiplayerMapResourceTowerVO();
            tower.index = 1;
            tower.X = 900;
            tower.Y = 500;
            tower.type = "gold";
            tower.level = 2;
            _towerList.Add(tower);

            _resourceTower2 = new MultiplayerMapResourceTower() { Name = "resourceTower2", X = 900, Y = 500, ScaleX = 0.3f, ScaleY = 0.3f };
            _resourceTower2.Data = tower;
            background.AddChild(_resourceTower2);
            _towerVisualList.Add(_resourceTower2);

            tower = new MultiplayerMapResourceTowerVO();
            tower.index = 2;
            tower.X = 1300;
            tower.Y = 700;
            tower.level = 3;
            tower.type = "experience";
            _towerList.Add(tower);

            _resourceTower3 = new MultiplayerMapResourceTower() { Name = "resourceTower3", X = 1300, Y = 700, ScaleX = 0.3f, ScaleY = 0.3f };
            _resourceTower3.Data = tower;
            background.AddChild(_resourceTower3);
            _towerVisualList.Add(_resourceTower3);

            tower = new MultiplayerMapResourceTowerVO();
            tower.index = 3;
            tower.X = 800;
            tower.Y = 900;
            tower.type = "experience";
            tower.level = 2;
            _towerList.Add(tower);

            _resourceTower4 = new MultiplayerMapResourceTower() { Name = "resourceTower4", X = 800, Y = 900, ScaleX = 0.3f, ScaleY = 0.3f };
            _resourceTower4.Data = tower;
            background.AddChild(_resourceTower4);
            _towerVisualList.Add(_resourceTower4);

            tower = new MultiplayerMapResourceTowerVO();
            tower.index = 4;
            tower.X = 1600;
            tower.Y = 850;
            tower.type = "gold";
            tower.level = 1;
            _towerList.Add(tower);

            _resourceTower5 = new MultiplayerMapResourceTower() { Name = "resourceTower5", X = 1600, Y = 850, ScaleX = 0.3f, ScaleY = 0.3f };
            _resourceTower5.Data = tower;
            background.AddChild(_resourceTower5);
            _towerVisualList.Add(_resourceTower5);

            // Content is offset after all children are added, so the view opens scrolled 1000
            // units right and down into the map.
            _scrollPane.Content.X = -1000;
            _scrollPane.Content.Y = -1000;

            // The mask matches the 2048 x 1154 bounds and clips the scroll pane to the visible
            // area.
            _scrollPaneMask = Draw.DrawRectangle(0, 0, 2048, 1154);
            _scrollPaneMask.Name = "scrollPaneMask";
            AddChild(_scrollPaneMask);
            _scrollPane.Mask = _scrollPaneMask;
            AddChild(_scrollPane);

            //Expedition
            _expeditionHolder = new Sprite() { Name = "expeditionHolder", Y = 1054 };
            AddChild(_expeditionHolder);

            _expeditionNumberBackground = Draw.DrawRectangle(370, 100);
            _expeditionNumberBackground.Name = "expeditionNumberBackground";
            _expeditionHolder.AddChild(_expeditionNumberBackground);

            _expeditionAmountText = new TextBase() { Name = "_expeditionAmountText", X = 0, Y = 0, Width = 370, Height = 100 };
            _expeditionAmountText.FontSize = 40;
            _expeditionAmountText.Align = TextFormatAlign.CENTER;
            _expeditionAmountText.VAlign = TextFormatVAlign.MIDDLE;
            _expeditionAmountText.TextColor = 0xFFFFFFu;
            // The starting text matches _expeditionAmount, which starts at 0. The handlers rebuild
            // this string each time the count changes.
            _expeditionAmountText.Text = "Expedition Sent 0 / 3";
            _expeditionHolder.AddChild(_expeditionAmountText);
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// The five towers and two bosses are hooked here. Each subscription has a matching removal
        /// in UnregisterFocusedListeners, so the two lists must be edited together.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            _resourceTower1.TouchEnd += OnTowerTouched;
            _resourceTower2.TouchEnd += OnTowerTouched;
            _resourceTower3.TouchEnd += OnTowerTouched;
            _resourceTower4.TouchEnd += OnTowerTouched;
            _resourceTower5.TouchEnd += OnTowerTouched;
            _boss1.TouchEnd +=OnBossTouched;
            _boss2.TouchEnd += OnBossTouched;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            _resourceTower1.TouchEnd -= OnTowerTouched;
            _resourceTower2.TouchEnd -= OnTowerTouched;
            _resourceTower3.TouchEnd -= OnTowerTouched;
            _resourceTower4.TouchEnd -= OnTowerTouched;
            _resourceTower5.TouchEnd -= OnTowerTouched;
            _boss1.TouchEnd -= OnBossTouched;
            _boss2.TouchEnd -=OnBossTouched;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }

        /// <summary>
        /// Picks the popup from the tower's flags in this order: a team already on its way blocks
        /// everything, then an occupied tower opens recall if you hold it or attack if you don't,
        /// and a free tower opens send.
        /// </summary>
        private void OnTowerTouched(object sender, TouchEventArgs touchEvent)
        {
            MultiplayerMapResourceTower ownedTower = (MultiplayerMapResourceTower)sender;
            
                
            // hasTeamSent is set when a send or attack is confirmed and cleared on arrival. While
            // it is set, further touches on that tower stop at this alert.
            if(ownedTower.Data.hasTeamSent)
            {
                Root.GetControl<GenericAlert>().Alert("Good try, but you already sent a team there you *****");
                return;
            }
            if (ownedTower.Data.isOccupied)
            {
                if (ownedTower.Data.isOccupiedByYou)
                {
                    // Each touch creates a new popup and overwrites the field. Root and Data are
                    // assigned and the popup is added before Init is called, and the confirm
                    // handler is attached after Init.
                    _towerRecallPopUp = new MultiplayerMapTowerRecallPopUp() { Name = "towerRecallPopUp", X = 280, Y = 230 };
                    _towerRecallPopUp.Root = Root;
                    _towerRecallPopUp.Data = ownedTower.Data;
                    AddChild(_towerRecallPopUp);
                    _towerRecallPopUp.Init();
                    _towerRecallPopUp.Recall += OnTroopsRecalled;
                }
                else
                {
                    _towerAttackPopUp = new MultiplayerMapTowerAttackPopUp() { Name = "towerAttackPopUp", X = 280, Y = 130 };
                    _towerAttackPopUp.Root = Root;
                    _towerAttackPopUp.Data = ownedTower.Data;
                    // The popup receives the current count as a plain int. It is not updated if
                    // the count changes while the popup is open.
                    _towerAttackPopUp.ExpeditionAmount = _expeditionAmount;
                    AddChild(_towerAttackPopUp);
                    _towerAttackPopUp.Init();
                    _towerAttackPopUp.Attack += OnTroopsAttack;
                }
            }
            else
            {
                _towerSendPopUp = new MultiplayerMapTowerSendPopUp() { Name = "towerSendPopUp", X = 280, Y = 130 };
                _towerSendPopUp.Root = Root;
                _towerSendPopUp.Data = ownedTower.Data;
                _towerSendPopUp.ExpeditionAmount = _expeditionAmount;
                AddChild(_towerSendPopUp);
                _towerSendPopUp.Init();
                _towerSendPopUp.Send += OnTroopsSent;
            }
            
            
        }

        /// <summary>
        /// Unlike the tower popups, the boss popup gets no Data and no confirm handler, so it never
        /// starts an expedition from this class.
        /// </summary>
        private void OnBossTouched(object sender, TouchEventArgs touchEvent)
        {
            _bossPopUp = new MultiplayerMapGuildBossPopUp() { Name = "bossPopUp", X = 280, Y = 130 };
            _bossPopUp.Root = Root;
            _bossPopUp.ExpeditionAmount = _expeditionAmount;
            AddChild(_bossPopUp);
            _bossPopUp.Init();
        }

        /// <summary>
        /// Creates a marker at your castle (1000, 750) and tweens it to the tower. A route line is
        /// drawn and the count is raised at once, and OnTroopArrived finishes the occupation.
        /// </summary>
        private void OnTroopsSent(object sender, TouchEventArgs sendEvent)
        {

            MultiplayerMapPlayer player = new MultiplayerMapPlayer() { Name = "player", X = 1000, Y = 750, ScaleX = 0.5f, ScaleY = 0.5f };
            background.AddChild(player);

            // The handler detaches itself from the popup held in the field, so one popup raises at
            // most one expedition.
            _towerSendPopUp.Send -= OnTroopsSent;

            MultiplayerMapTowerSendPopUp popUp = (MultiplayerMapTowerSendPopUp)sender;
            // popUp.Data is the tower's own value object, so setting this flag blocks further
            // touches on that tower until the marker arrives.
            popUp.Data.hasTeamSent = true;
            player.Data = popUp.Data;

            // The marker is a child of the background, like the towers, so the tower's X/Y is also
            // the marker's destination.
            TweenProperties props = new TweenProperties(new { X = popUp.Data.X, Y = popUp.Data.Y });
            props.Ease = Easing.Linear.EaseNone;
            var tween = Tween.To(player, 30000, props);

            // The line starts at the castle and ends at the tower. It is stored on the marker so
            // the arrival handler can remove it.
            MultiplayerMapYourLine line = new MultiplayerMapYourLine(new Vector2(1000, 750), new Vector2(popUp.Data.X, popUp.Data.Y)) { Name = "line", X = 1000, Y = 750 };
            _lineHolder.AddChild(line);
            player.Line = line;

            _expeditionAmount++;
            _expeditionAmountText.Text = "Expedition Sent " + _expeditionAmount + " / 3";
            tween.Complete += OnTroopArrived;
        }

        /// <summary>
        /// Removes the marker and its line, marks the tower as held by you and clears hasTeamSent.
        /// The value object is then reassigned to the visual found by index. For example, after
        /// arriving at tower index 2 (1300, 700), touching that tower opens the recall popup.
        /// </summary>
        private void OnTroopArrived(object sender)
        {
            Tween tween = (Tween)sender;
            tween.Complete -= OnTroopArrived;
            MultiplayerMapPlayer player = (MultiplayerMapPlayer)tween.Target;
            background.RemoveChild(player);
            player.Data.isOccupied = true;
            player.Data.isOccupiedByYou = true;
            player.Data.hasTeamSent = false;
            _lineHolder.RemoveChild(player.Line);

            _towerVisualList[player.Data.index].Data = player.Data;
        }

        /// <summary>
        /// Frees the tower as soon as the recall is confirmed, before the marker returns. The
        /// marker then travels from the tower back to (1000, 750).
        /// </summary>
        private void OnTroopsRecalled(object sender, TouchEventArgs recallEvent)
        {
            _towerRecallPopUp.Recall -= OnTroopsRecalled;
            MultiplayerMapTowerRecallPopUp popUp = (MultiplayerMapTowerRecallPopUp)sender;
            MultiplayerMapResourceTowerVO newData = popUp.Data;
            newData.isOccupied = false;
            newData.isOccupiedByYou = false;
            // newData is the same object as popUp.Data, so the visual receives the value object
            // with both occupation flags already cleared.
            _towerVisualList[popUp.Data.index].Data = newData;

            MultiplayerMapPlayer player = new MultiplayerMapPlayer() { Name = "player", X = popUp.Data.X, Y = popUp.Data.Y, ScaleX = 0.5f, ScaleY = 0.5f };
            background.AddChild(player);

            TweenProperties props = new TweenProperties(new { X = 1000, Y = 750 });
            props.Ease = Easing.Linear.EaseNone;
            var tween = Tween.To(player, 30000, props);

            MultiplayerMapYourLine line = new MultiplayerMapYourLine(new Vector2(popUp.Data.X, popUp.Data.Y), new Vector2(1000, 750)) { Name = "line", X = popUp.Data.X, Y = popUp.Data.Y };
            _lineHolder.AddChild(line);
            player.Line = line;
            tween.Complete += OnTroopArrivedFromRecall;
        }

        /// <summary>
        /// Removes the returning marker and its line.
        /// </summary>
        private void OnTroopArrivedFromRecall(object sender)
        {
            Tween tween = (Tween)sender;
            tween.Complete -= OnTroopArrived;
            MultiplayerMapPlayer player = (MultiplayerMapPlayer)tween.Target;
            background.RemoveChild(player);
            _lineHolder.RemoveChild(player.Line);

            // This handler ends both recall trips and failed attacks, so either return lowers the
            // count by one. For example, with two expeditions out, the label reads 2 / 3
            // throughout the return trip and 1 / 3 once the marker arrives.
            _expeditionAmount--;
            _expeditionAmountText.Text = "Expedition Sent " + _expeditionAmount + " / 3";
        }

        /// <summary>
        /// Follows the same steps as OnTroopsSent, but its arrival handler resolves the attack
        /// instead of taking the tower outright.
        /// </summary>
        private void OnTroopsAttack(object sender, TouchEventArgs sendEvent)
        {
            MultiplayerMapPlayer player = new MultiplayerMapPlayer() { Name = "player", X = 1000, Y = 750, ScaleX = 0.5f, ScaleY = 0.5f };
            background.AddChild(player);

            _towerAttackPopUp.Attack -= OnTroopsAttack;

            MultiplayerMapTowerAttackPopUp popUp = (MultiplayerMapTowerAttackPopUp)sender;
            popUp.Data.hasTeamSent = true;
            player.Data = popUp.Data;

            TweenProperties props = new TweenProperties(new { X = popUp.Data.X, Y = popUp.Data.Y });
            props.Ease = Easing.Linear.EaseNone;
            var tween = Tween.To(player, 30000, props);

            MultiplayerMapYourLine line = new MultiplayerMapYourLine(new Vector2(1000, 750), new Vector2(popUp.Data.X, popUp.Data.Y)) { Name = "line", X = 1000, Y = 750 };
            _lineHolder.AddChild(line);
            player.Line = line;

            _expeditionAmount++;
            _expeditionAmountText.Text = "Expedition Sent " + _expeditionAmount + " / 3";
            tween.Complete += OnTroopAttackArrived;
        }

        /// <summary>
        /// Resolves an attack when the marker reaches the tower.
        /// </summary>
        private void OnTroopAttackArrived(object sender)
        {
            Tween tween = (Tween)sender;
            tween.Complete -= OnTroopAttackArrived;
            // The integer draw is scaled by 0.01, so a draw of 37 gives 0.37.
            float random = (float)(Root.Random.Next(100) * 0.01);

            MultiplayerMapPlayer player = (MultiplayerMapPlayer)tween.Target;
            background.RemoveChild(player);

            // The attack succeeds when the scaled draw is below chanceOfSuccessToDefeat. For
            // example, a chance of 0.6 succeeds for draws 0.00 to 0.59. On success the expedition
            // stays out, and the count drops only when the tower is later recalled.
            if (random < player.Data.chanceOfSuccessToDefeat)
            {
                player.Data.isOccupied = true;
                player.Data.isOccupiedByYou = true;
                player.Data.hasTeamSent = false;
                _towerVisualList[player.Data.index].Data = player.Data;

                _lineHolder.RemoveChild(player.Line);

                // On success an enemy marker leaves the tower for (400, 750), the position of the
                // first opponent castle.
                MultiplayerMapPlayer enemyPlayer = new MultiplayerMapPlayer() { Name = "enemiPlayer", X = player.Data.X, Y = player.Data.Y, ScaleX = 0.5f, ScaleY = 0.5f };
                enemyPlayer.IsEnemi = true;
                background.AddChild(enemyPlayer);

                // This line runs from the opponent castle to the tower. It is stored on the enemy
                // marker so OnEnemiComplete can remove it.
                MultiplayerMapYourLine enemiLine = new MultiplayerMapYourLine(new Vector2(400, 750), new Vector2(player.Data.X, player.Data.Y)) { Name = "enemiLine", X = 400, Y = 750 };
                enemiLine.IsEnemi = true;
                _lineHolder.AddChild(enemiLine);
                enemyPlayer.Line = enemiLine;

                TweenProperties props = new TweenProperties(new { X = 400, Y = 750 });
                props.Ease = Easing.Linear.EaseNone;
                var tween2 = Tween.To(enemyPlayer, 30000, props);
                tween2.Complete += OnEnemiComplete;
            }
            else
            {
                // On failure only hasTeamSent is cleared and the occupation flags stay unchanged.
                // A new marker then returns from the tower to your castle.
                _towerVisualList[player.Data.index].Data.hasTeamSent = false;
                MultiplayerMapPlayer newPlayer = new MultiplayerMapPlayer() { Name = "player", X = player.Data.X, Y = player.Data.Y, ScaleX = 0.5f, ScaleY = 0.5f };
                background.AddChild(newPlayer);

                TweenProperties props = new TweenProperties(new { X = 1000, Y = 750 });
                props.Ease = Easing.Linear.EaseNone;
                var tween2 = Tween.To(newPlayer, 30000, props);
                // The outbound line is handed to the returning marker, so it stays visible until
                // OnTroopArrivedFromRecall removes it.
                newPlayer.Line = player.Line;
                tween2.Complete += OnTroopArrivedFromRecall;
            }
        }

        /// <summary>
        /// Removes the enemy marker and its line once its tween completes.
        /// </summary>
        private void OnEnemiComplete(object sender)
        {
            Tween tween = (Tween)sender;
            tween.Complete -= OnEnemiComplete;
            MultiplayerMapPlayer player = (MultiplayerMapPlayer)tween.Target;
            background.RemoveChild(player);
            _lineHolder.RemoveChild(player.Line);
        }
    }
}
