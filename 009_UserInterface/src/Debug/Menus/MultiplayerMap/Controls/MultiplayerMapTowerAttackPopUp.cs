/*
 * Builds a pop-up where the player picks up to four champions from their inventory to send against
 * a tower, with a fixed four-champion opponent team shown beside them. The constructor lays out
 * fixed labels, a scrollable roster, two team lists and the buttons. Init must run after Root is
 * set, because it fetches the inventory bridge and hooks the handlers. Selecting or deselecting in
 * the roster adds or removes the champion from the selected team, and tapping a team slot clears
 * both. Close and Attack both undo every subscription, null the bridge and detach the pop-up;
 * Attack first checks the expedition limit, fills Data and raises the Attack event.
 */
using Game;
using System;
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Utils;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Utilities;
using UserInterface.Bridges;
using UserInterface.Controls.TeamLoadout;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Controls.ToggleButton;
using Game.Utils;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.RewardResourceItem;
using UserInterface.Debug.Menus.MultiplayerMap.Controls.VO;

namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
    internal class MultiplayerMapTowerAttackPopUp : Sprite
    {
        /// <summary>
        /// Signature of the Attack event; subscribers receive a TouchEventArgs built in
        /// OnAttackTouched, not the touch that pressed the button.
        /// </summary>
        public delegate void MultiplayerMapSendTroups(object sender, TouchEventArgs sendEvent);

        #region Fields

        /// <summary>
        /// Tower record that OnAttackTouched writes the chosen champion IDs and success chance
        /// into, so it must be assigned before the Attack button can be pressed.
        /// </summary>
        private MultiplayerMapResourceTowerVO _data;

        /// <summary>
        /// Raised once, after Data has been filled and before the pop-up removes itself, so
        /// listeners can read Data.ChampionIdList.
        /// </summary>
        public event MultiplayerMapSendTroups Attack;

        /// <summary>
        /// Must be assigned before Init, which fetches the inventory bridge from it, and is also
        /// used to show the alert when the expedition limit is reached.
        /// </summary>
        private RootManager _root;

        private Sprite _background;
        private TextBase _titleText;
        private TextBase _bestResultText;
        private TextBase _suggestedTypeText;

        private UserInterface.Controls.CommonButtons.CloseButton _closeButton;

        /// <summary>
        /// Fetched in Init and set to null on close or attack; the roster handlers dereference it,
        /// which is why teardown unhooks them before clearing it.
        /// </summary>
        private InventoryBridge _inventoryBridge;
        /// <summary>
        /// Lists the player's champion inventory, with one row per bridge index and at most four
        /// selected at once.
        /// </summary>
        private ScrollableListBase _championsRoster;

        /// <summary>
        /// Holds the chosen champions in selection order; its slots are kept in step with the
        /// roster's SelectedIndexes list.
        /// </summary>
        private TeamLoadoutList _selectedTeam;
        private TeamLoadoutList _opponentTeam;

        private TextBase _yourTeamText;
        private TextBase _opponentTeamText;

        /// <summary>
        /// Only accepts input while at least one roster champion is selected.
        /// </summary>
        private PlaceholderButton _attackButton;

        private TextBase _chanceToDefeatText;
        private TextBase _changetoDefeatPercentText;

        #endregion

        #region Properties

        public MultiplayerMapResourceTowerVO Data { get => _data; set => _data = value; }

        public RootManager Root { get => _root; set => _root = value; }

        /// <summary>
        /// Number of expeditions already sent, supplied by the owner; a value of three or more
        /// blocks the attack.
        /// </summary>
        public int ExpeditionAmount { get; set; }

        #endregion

        public MultiplayerMapTowerAttackPopUp()
        {
            // The 1500 by 1000 background defines the area that every child below is positioned
            // within.
            _background = Utilities.Draw.DrawRectangle(0, 0, 1500, 1000, 0, null);
            _background.Name = "background";
            AddChild(_background);

            _titleText = new TextBase();
            _titleText.Name = "titleText";
            _titleText.X = 10;
            _titleText.Y = 10;
            // Background width minus a 10-pixel margin on each side, giving 1480.
            _titleText.Width = 1500 - 20;
            _titleText.Height = 200;
            _titleText.FontSize = 60;
            _titleText.Align = TextFormatAlign.CENTER;
            _titleText.VAlign = TextFormatVAlign.CENTER;
            _titleText.TextColor = ApplicationConstants.COLOR_WHITE;
            _titleText.HtmlText = "ATTACK GOLD TOWER LVL 1";
            AddChild(_titleText);

            _yourTeamText = new TextBase();
            _yourTeamText.Name = "yourTeamText";
            _yourTeamText.X = -10;
            _yourTeamText.Y = 130;
            _yourTeamText.Width = 573;
            _yourTeamText.Height = 200;
            _yourTeamText.FontSize = 35;
            _yourTeamText.Align = TextFormatAlign.CENTER;
            _yourTeamText.VAlign = TextFormatVAlign.CENTER;
            _yourTeamText.TextColor = 0xCCCCCC;
            _yourTeamText.HtmlText = "Your Team";
            AddChild(_yourTeamText);

            _opponentTeamText = new TextBase();
            _opponentTeamText.Name = "opponentTeamText";
            _opponentTeamText.X = 480;
            _opponentTeamText.Y = 130;
            _opponentTeamText.Width = 573;
            _opponentTeamText.Height = 200;
            _opponentTeamText.FontSize = 35;
            _opponentTeamText.Align = TextFormatAlign.CENTER;
            _opponentTeamText.VAlign = TextFormatVAlign.CENTER;
            _opponentTeamText.TextColor = 0xCCCCCC;
            _opponentTeamText.HtmlText = "Opponent's Team";
            AddChild(_opponentTeamText);


            _bestResultText = new TextBase();
            _bestResultText.Name = "bestResultText";
            _bestResultText.X = 950;
            _bestResultText.Y = 130;
            _bestResultText.Width = 573;
            _bestResultText.Height = 200;
            _bestResultText.FontSize = 35;
            _bestResultText.Align = TextFormatAlign.CENTER;
            _bestResultText.VAlign = TextFormatVAlign.CENTER;
            _bestResultText.TextColor = 0xCCCCCC;
            _bestResultText.HtmlText = "Best Result";
            AddChild(_bestResultText);

            _suggestedTypeText = new TextBase();
            _suggestedTypeText.Name = "suggestedTypeText";
            _suggestedTypeText.X = 950;
            _suggestedTypeText.Y = 180;
            _suggestedTypeText.Width = 573;
            _suggestedTypeText.Height = 200;
            _suggestedTypeText.FontSize = 40;
            _suggestedTypeText.Align = TextFormatAlign.CENTER;
            _suggestedTypeText.VAlign = TextFormatVAlign.CENTER;
            _suggestedTypeText.TextColor = ApplicationConstants.COLOR_WHITE;
            _suggestedTypeText.HtmlText = "Fire";
            AddChild(_suggestedTypeText);

            _chanceToDefeatText = new TextBase();
            _chanceToDefeatText.Name = "chanceToDefeatText";
            _chanceToDefeatText.X = 950;
            _chanceToDefeatText.Y = 240;
            _chanceToDefeatText.Width = 573;
            _chanceToDefeatText.Height = 200;
            _chanceToDefeatText.FontSize = 35;
            _chanceToDefeatText.Align = TextFormatAlign.CENTER;
            _chanceToDefeatText.VAlign = TextFormatVAlign.CENTER;
            _chanceToDefeatText.TextColor = 0xCCCCCC;
            _chanceToDefeatText.HtmlText = "Chance to defeat ennemi";
            AddChild(_chanceToDefeatText);

            _changetoDefeatPercentText = new TextBase();
            _changetoDefeatPercentText.Name = "changetoDefeatPercentText";
            _changetoDefeatPercentText.X = 950;
            _changetoDefeatPercentText.Y = 290;
            _changetoDefeatPercentText.Width = 573;
            _changetoDefeatPercentText.Height = 200;
            _changetoDefeatPercentText.FontSize = 40;
            _changetoDefeatPercentText.Align = TextFormatAlign.CENTER;
            _changetoDefeatPercentText.VAlign = TextFormatVAlign.CENTER;
            _changetoDefeatPercentText.TextColor = ApplicationConstants.COLOR_WHITE;
            _changetoDefeatPercentText.HtmlText = "50%";
            AddChild(_changetoDefeatPercentText);

            // 180 + 250 gives a 1385 by 430 area, used as both the visible view and the list
            // bounds.
            var heroesListSize = new Rectangle(0, 0, 1385, 180 + 250);

            _championsRoster = new ScrollableListBase(new ListSettings(
                strategy: new LeftAlignedList(),
                itemType: typeof(ChampionPortraitItem),
                viewBounds: heroesListSize,
                listBounds: heroesListSize
            ));

            _championsRoster.Name = "championsRoster";
            _championsRoster.X = 37;
            // 600 + 118 places the roster at y 718, below the team lists at y 434.
            _championsRoster.Y = 600 + 118;
            // Four matches the four slots given to _selectedTeam in Init, so every selection has a
            // slot to fill.
            _championsRoster.MaxSelectableItems = 4;

            // The mask clips portraits to the 1385 by 430 view and is inserted at index 0 so it
            // sits beneath the items.
            _championsRoster.Mask = Utilities.Draw.DrawRectangle(heroesListSize, 0xff00ff);
            _championsRoster.Mask.Name = "mask";

            _championsRoster.AddChildAt(_championsRoster.Mask, 0);
            _championsRoster.DeselectWhenSelected = true;

            AddChild(_championsRoster);

            _selectedTeam = new TeamLoadoutList();
            _selectedTeam.Name = "selectedTeam";
            _selectedTeam.X = 270;
            _selectedTeam.Y = 434;
            // Both team lists are scaled to 0.9 so that they fit side by side at x 270 and x 760.
            _selectedTeam.ScaleX = _selectedTeam.ScaleY = 0.9f;
            _selectedTeam.ShowDebugName = false;
            AddChild(_selectedTeam);

            _opponentTeam = new TeamLoadoutList();
            _opponentTeam.Name = "opponentTeam";
            _opponentTeam.X = 760;
            _opponentTeam.Y = 434;
            _opponentTeam.ScaleX = _opponentTeam.ScaleY = 0.9f;
            _opponentTeam.ShowDebugName = false;
            AddChild(_opponentTeam);

            // The opponent line-up is fixed here: four champions at level 20 with three stars,
            // three Fire and one Water. Root is read while the constructor runs, before it can be
            // set from outside, so each of these objects receives the field's default null.
            ChampionVO ennemy1 = new ChampionVO(null, null, Root);            
            ennemy1.HeroID = "naga_fire";
            ennemy1.Level = 20;
            ennemy1.Star = 3;
            ennemy1.Element = Element.Fire;
            _opponentTeam.AddChampion(ennemy1);
            
            ChampionVO ennemy2 = new ChampionVO(null, null, Root);
            ennemy2.HeroID = "basilisk_fire";
            ennemy2.Level = 20;
            ennemy2.Star = 3;
            ennemy2.Element = Element.Fire;
            _opponentTeam.AddChampion(ennemy2);

            ChampionVO ennemy3 = new ChampionVO(null, null, Root);
            ennemy3.HeroID = "bountyhunter_fire";
            ennemy3.Level = 20;
            ennemy3.Star = 3;
            ennemy3.Element = Element.Fire;
            _opponentTeam.AddChampion(ennemy3);

            ChampionVO ennemy4 = new ChampionVO(null, null, Root);
            ennemy4.HeroID = "ninjafrog_water";
            ennemy4.Level = 20;
            ennemy4.Star = 3;
            ennemy4.Element = Element.Water;
            _opponentTeam.AddChampion(ennemy4);

            _attackButton = new PlaceholderButton(450, 100, 0xD36300, 52);
            _attackButton.Name = "attackButton";
            _attackButton.X = 1020;
            _attackButton.Y = 600;
            _attackButton.Label = "Attack";
            AddChild(_attackButton);

            _closeButton = new UserInterface.Controls.CommonButtons.CloseButton();
            _closeButton.Name = "closeButton";
            _closeButton.X = 1425;
            _closeButton.Y = 70;
            AddChild(_closeButton);
        }

        /// <summary>
        /// Call once, after Root is set. The handlers are attached before the item counts are
        /// assigned, so any item data requested when the counts change reaches
        /// ChampionsItemDataHandler.
        /// </summary>
        public void Init()
        {
            _inventoryBridge = _root.GetBridge<InventoryBridge>();

            _championsRoster.ItemData += ChampionsItemDataHandler;
            _championsRoster.ItemSelect += ChampionsItemSelectHandler;
            _championsRoster.ItemDeselect += HeroesItemDeselectHandler;

            _selectedTeam.ItemTap += TeamItemTapHandler;

            _closeButton.TouchEnd += OnCloseTouched;
            _attackButton.TouchEnd += OnAttackTouched;

            _championsRoster.ItemCount = _inventoryBridge.GetChampionInventoryCount();
            // Four slots on each side, matching the roster's selection limit.
            _selectedTeam.ItemCount = 4;
            _opponentTeam.ItemCount = 4;

            // The button starts disabled unless the roster already has selections; RefreshDisplay
            // repeats this check after every change.
            _attackButton.MouseEnabled = _championsRoster.SelectedIndexes.Count > 0;
        }

        #region Handlers
        /// <summary>
        /// Undoes every subscription made in Init and clears the bridge, so Init must run again
        /// before the pop-up can be reused. It requires the pop-up to still have a parent.
        /// </summary>
        private void OnCloseTouched(object sender, TouchEventArgs touchEvent)
        {
            _closeButton.TouchEnd -= OnCloseTouched;

            _championsRoster.ItemData -= ChampionsItemDataHandler;
            _championsRoster.ItemSelect -= ChampionsItemSelectHandler;
            _championsRoster.ItemDeselect -= HeroesItemDeselectHandler;

            _selectedTeam.ItemTap -= TeamItemTapHandler;

            _attackButton.TouchEnd -= OnAttackTouched;
            _inventoryBridge = null;

            Parent.RemoveChild(this);
        }

        /// <summary>
        /// Fills a recycled portrait from the bridge's sorted list at the same index, so a roster
        /// index and a sorted-list index always refer to the same champion, which the select and
        /// deselect handlers rely on.
        /// </summary>
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionVO champion = _inventoryBridge.GetChampionFromSortedList(e.ItemIndex);
            var item = (ChampionPortraitItem)e.DisplayItem;

            item.ChampionVO = champion;
            item.ShowDebugName = false;
        }

        /// <summary>
        /// The portrait can be null when its row is not on screen. Its highlight is read from
        /// SelectedIndexes rather than simply set to true, and the champion is then appended to the
        /// team.
        /// </summary>
        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (ChampionPortraitItem)e.DisplayItem;

            if (item != null)
            {
                item.IsSelected = _championsRoster.SelectedIndexes.Contains(e.ItemIndex);
            }

            _selectedTeam.AddChampion(_inventoryBridge.GetChampionFromSortedList(e.ItemIndex));
            RefreshDisplay();
        }

        /// <summary>
        /// Mirror of the select handler: it removes the same sorted-list champion from the team and
        /// recomputes the button state.
        /// </summary>
        private void HeroesItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (ChampionPortraitItem)e.DisplayItem;

            if (item != null)
            {
                item.IsSelected = _championsRoster.SelectedIndexes.Contains(e.ItemIndex);
            }

            _selectedTeam.RemoveChampion(_inventoryBridge.GetChampionFromSortedList(e.ItemIndex));
            RefreshDisplay();
        }

        /// <summary>
        /// Tapping an empty slot does nothing. Otherwise the champion leaves the team and the slot
        /// is mapped to a position in the roster's SelectedIndexes. For example, with [7, 2, 9] and
        /// an active index of 1, portrait 2 is unhighlighted and the list becomes [7, 9].
        /// </summary>
        private void TeamItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if (_selectedTeam.Champions[e.ItemIndex] == null)
            {
                return;
            }

            _selectedTeam.RemoveChampion(e.ItemIndex);

            var realIndex = _selectedTeam.GetActiveIndex(e.ItemIndex);
            // Returns null when that portrait is not currently displayed, which the check below
            // handles.
            var item = (ChampionPortraitItem)_championsRoster.GetItemByDataIndex(_championsRoster.SelectedIndexes[realIndex]);

            if (item != null)
            {
                item.IsSelected = false;
            }

            // The team was already updated above, so this only brings the roster's selection list
            // back in step.
            _championsRoster.SelectedIndexes.RemoveAt(realIndex);
            RefreshDisplay();
        }

        private void OnAttackTouched(object sender, TouchEventArgs touchEvent)
        {
            // With ExpeditionAmount at 2 the attack goes ahead; at 3 the alert appears and the
            // pop-up stays open with its handlers still attached.
            if (ExpeditionAmount >= 3)
            {
                Root.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("You have reached the maximum number of expeditions you can send.", "", "menu.common_btn_ok", "menu.common_btn_cancel");
                return;
            }

            // Same teardown as OnCloseTouched, done before the team is read.
            _closeButton.TouchEnd -= OnCloseTouched;

            _championsRoster.ItemData -= ChampionsItemDataHandler;
            _championsRoster.ItemSelect -= ChampionsItemSelectHandler;
            _championsRoster.ItemDeselect -= HeroesItemDeselectHandler;

            _selectedTeam.ItemTap -= TeamItemTapHandler;

            _attackButton.TouchEnd -= OnAttackTouched;
            _inventoryBridge = null;

            List<int> listId = new List<int>();
            // Walks every slot up to ItemCount (four), collecting each portrait's UniqueID in slot
            // order, so ChampionIdList gets one entry per slot.
            for (var heroIndex = 0; heroIndex < _selectedTeam.ItemCount; heroIndex++)
            {
                var item = _selectedTeam.GetItemByDataIndex(heroIndex) as ChampionPortraitItem;

                var uniqueId = item.UniqueID;

                listId.Add(uniqueId);
            }
            Data.ChampionIdList = listId;
            // A fixed 0.5, matching the 50% label shown in the pop-up.
            Data.chanceOfSuccessToDefeat = 0.5f;

            // Listeners run before the pop-up detaches, while Data already holds the choices.
            Attack?.Invoke(this, new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true, 0, false));
            Parent.RemoveChild(this);
        }

        /// <summary>
        /// The only rule for the button: it is enabled exactly when the roster selection is
        /// non-empty. It is called after every selection change.
        /// </summary>
        private void RefreshDisplay()
        {
            _attackButton.MouseEnabled = _championsRoster.SelectedIndexes.Count > 0;
        }
        #endregion
    }
}
