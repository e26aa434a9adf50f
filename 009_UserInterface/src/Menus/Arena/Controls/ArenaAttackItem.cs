/*
 * Builds one row of the arena opponent list, with the opponent's avatar, level, battle rating,
 * name, score and the reward for beating them, plus a battle button. Setting OpponentVO fills
 * every field through RefreshData and switches the row between a battleable state and a locked
 * state. Setting PvpTokens only rewrites its own text. Touch handlers are attached when the row
 * joins the stage and detached when it leaves. Tapping the row opens the opponent's player
 * profile, and releasing the battle button stores the opponent on the async PvP bridge before
 * pushing the team selection menu.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;
using UserInterface.Menus.TeamSelection;
using UserInterface.Utilities;

namespace UserInterface.Menus.Arena.Controls
{
    [IsReact]
    public class ArenaAttackItem : Sprite
    {
        /// <summary>
        /// Cached on AddedToStage so that RemovedFromStageHandler unsubscribes CaptureTouchEnd from
        /// the same stage instance it was added to; it is cleared to null on removal.
        /// </summary>
        [FastAccess]
        private Stage _stage;
        [FastAccess]
        private AsyncOpponentVO _opponentVO;
        [FastAccess]
        private int _pvpTokens;

        [FastAccess]
        private Sprite mc_defeated;
        [FastAccess]
        private BitmapBase mc_repChampion;
        [FastAccess]
        private TextBase tf_playerName;
        [FastAccess]
        private TextBase tf_level;
        [FastAccess]
        private CurrencyIcon mc_trophies;
        [FastAccess]
        private TextBase tf_trophies;
        /// <summary>
        /// Groups the reward frame, token reward and trophy reward so RefreshData can show or hide
        /// the whole reward block with one Visible flag.
        /// </summary>
        [FastAccess]
        private Sprite mc_rewardHolder;
        [FastAccess]
        private CurrencyIcon mc_pvpTokens;
        [FastAccess]
        private TextBase tf_pvpTokens;
        [FastAccess]
        private CurrencyIcon mc_rewardTrophies;
        [FastAccess]
        private TextBase tf_rewardTrophies;
        [FastAccess]
        private PurchaseButton2 btn_battle;
        [FastAccess]
        private BattleRating mc_battleRating;
        [FastAccess]
        private AssetBase mc_separator1;
        [FastAccess]
        private AssetBase mc_separator2;
        [FastAccess]
        private Sprite mc_inputHitzone;

        [FastAccess]
        public AsyncOpponentVO OpponentVO
        {
            get { return _opponentVO; }
            set
            {
                // The field is stored before RefreshData runs because RefreshData reads
                // _opponentVO; assigning null stores it, but the row keeps its previous contents
                // since RefreshData returns early.
                _opponentVO = value;
                RefreshData();
            }
        }

        [FastAccess]
        public int PvpTokens
        {
            get { return _pvpTokens; }
            set
            {
                // Get new value and refresh
                _pvpTokens = value;
                // Only the token text changes; the reward block's visibility and the button state
                // are left to RefreshData.
                tf_pvpTokens.Text = _pvpTokens.ToString();
            }
        }

        /// <summary>
        /// Set once in the constructor from the background frame, so the bounds reported through
        /// UpdateLocalBounds ignore any child reaching past the frame.
        /// </summary>
        public Rectangle BoundsRect { get; protected set; }

        public ArenaAttackItem()
        {
            // ----Background
            var mc_background = new NineSliceBase(menuLeaderboards.leaderboard_frame_normal)
            {
                Name = "mc_background",
                ResizedWidth = 1379f
            };
            // The 1379-wide background fixes the row's size; the defeated overlay, the input
            // hitzone and BoundsRect are all derived from its measured bounds below.
            AddChild(mc_background);

            // ----mc_rewardHolder
            mc_rewardHolder = new Sprite()
            {
                Name = "mc_rewardHolder",
            };
            AddChild(mc_rewardHolder);

            // --------mc_rewardFrame
            var mc_rewardFrame = new NineSliceBase(menuArena.arena_attack_frame_leagueReward)
            {
                Name = "mc_rewardFrame",
                X = 690f,
                Y = 10f,
                ResizedWidth = 330f
            };
            mc_rewardHolder.AddChild(mc_rewardFrame);

            // --------tf_pvpTokens
            tf_pvpTokens = new TextBase()
            {
                Name = "tf_pvpTokens",
                X = 815f,
                Y = 64f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0x9698F4,
                UseDefaultShadow = false,
                Align = TextFormatAlign.Left,
                Width = 166f
            };
            mc_rewardHolder.AddChild(tf_pvpTokens);

            // --------mc_pvpTokens
            mc_pvpTokens = new CurrencyIcon("Pvp", new Rectangle(-50, -50, 100, 100))
            {
                Name = "mc_pvpTokens",
                X = 770f,
                Y = 62f,
            };
            mc_rewardHolder.AddChild(mc_pvpTokens);

            // --------tf_rewardTrophies
            tf_rewardTrophies = new TextBase()
            {
                Name = "tf_trophies",
                X = 942f,
                Y = 64f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0x9698F4,
                Align = TextFormatAlign.Left,
            };
            mc_rewardHolder.AddChild(tf_rewardTrophies);

            // --------mc_rewardTrophies
            mc_rewardTrophies = new CurrencyIcon(new Rectangle(-62.5f, -62.5f, 125, 125))
            {
                Name = "mc_trophies",
                X = 905f,
                Y = 58f,
                IconPath = "currencies/Pvp/AsyncPVPTrophy.png",
            };
            mc_rewardHolder.AddChild(mc_rewardTrophies);

            // ----tf_trophies
            tf_trophies = new TextBase()
            {
                Name = "tf_trophies",
                X = 556f,
                Y = 64f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                Align = TextFormatAlign.Left
            };
            AddChild(tf_trophies);

            // ----mc_trophies
            mc_trophies = new CurrencyIcon(new Rectangle(-75, -75, 150, 150))
            {
                Name = "mc_trophies",
                X = 504f,
                Y = 58f,
                IconPath = "currencies/Pvp/AsyncPVPTrophy.png",
            };
            AddChild(mc_trophies);

            mc_separator1 = new AssetBase(menuHeroInventory.infos_separator02)
            {
                Name = "mc_separator1",
                X = 415f,
                Y = 21f
            };
            AddChild(mc_separator1);

            mc_separator2 = new AssetBase(menuHeroInventory.infos_separator02)
            {
                Name = "mc_separator2",
                X = 663f,
                Y = 21f
            };
            AddChild(mc_separator2);

            tf_trophies = new TextBase()
            {
                Name = "tf_trophies",
                X = 556f,
                Y = 64f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                Align = TextFormatAlign.Left
            };
            AddChild(tf_trophies);

            // ----mc_trophies
            mc_trophies = new CurrencyIcon(new Rectangle(-75, -75, 150, 150))
            {
                Name = "mc_trophies",
                X = 504f,
                Y = 58f,
                IconPath = "currencies/Pvp/AsyncPVPTrophy.png",
            };
            AddChild(mc_trophies);

            // ----tf_level
            tf_level = new TextBase()
            {
                Name = "tf_level",
                X = 166f,
                Y = 84f,
                FontName = "Roboto",
                FontSize = 30,
                TextColor = 0x9698F4,
                Width = 280f,
                Align = (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode) ? TextFormatAlign.Right : TextFormatAlign.Left,
                UseDefaultShadow = false,
                IsUpperCase = false
            };
            AddChild(tf_level);

            // ----mc_battleRating
            mc_battleRating = new BattleRating()
            {
                Name = "mc_battleRating",
                ScaleX = 0.5f,
                ScaleY = 0.5f,
                X = 270f,
                Y = 69f
            };
            AddChild(mc_battleRating);

            // ----tf_playerName
            tf_playerName = new TextBase()
            {
                Name = "tf_playerName",
                X = 164f,
                Y = 47f,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                Width = 280f,
                Align = TextFormatAlign.Left,
                UseDefaultShadow = false,
                IsUpperCase = true,
            };
            AddChild(tf_playerName);

            // ----mc_repChampionBg
            var mc_repChampionBg = Utilities.Draw.DrawRectangle(0, 0, 125, 125, 0x657DC1);
            mc_repChampionBg.Name = "mc_repChampionBg";
            AddChild(mc_repChampionBg);

            // ----mc_repChampion
            mc_repChampion = new BitmapBase()
            {
                Name = "mc_repChampion",
                Width = 116,
                Height = 116,
                X = 5,
                Y = 5,
            };
            AddChild(mc_repChampion);

            // ----mc_defeated
            mc_defeated = Utilities.Draw.DrawRectangle(mc_background.Width, mc_background.Height, 0x252E61);
            mc_defeated.Name = "mc_defeated";
            mc_defeated.Alpha = 0.4f;
            mc_defeated.Visible = false;
            AddChild(mc_defeated);

            // ----Draw hitzone for player profile input
            mc_inputHitzone = new Sprite() { Name = "mc_inputHitzone" };
            // A filled rectangle the size of the background gives the hitzone a touchable area,
            // and the near-zero alpha keeps it from being seen. It is added before btn_battle, so
            // the button sits above it in display order.
            mc_inputHitzone.Graphics.BeginFill(0xFF0000);
            mc_inputHitzone.Graphics.DrawRect(mc_background.GetBounds(this));
            mc_inputHitzone.Graphics.EndFill();
            mc_inputHitzone.Alpha = 0.001f;
            AddChild(mc_inputHitzone);

            // ----btn_battle
            btn_battle = new PurchaseButton2(70, 70, 0, 10)
            {
                Name = "btn_action",
                X = 1020f,
                Y = 20f
            };
            // After the button background is shrunk to 70%, ResetBounds recomputes the button
            // bounds with the new height ratio. The cost and label text are then both placed at Y
            // 45.
            btn_battle.AssetBackground.ScaleX = 0.7f;
            btn_battle.AssetBackground.ScaleY = 0.7f;
            btn_battle.HeightBoundRatio = 0.74f;
            btn_battle.ResetBounds();
            btn_battle.CostAsset.Y = btn_battle.LabelAsset.Y = 45;
            btn_battle.LabelFontSize = 50;
            btn_battle.CostFontSize = 50;
            btn_battle.CurrencyId = "EnergyPVP";
            btn_battle.Label = LocalizationManager.FromStringID("menu.common_btn_battle");
            AddChild(btn_battle);

            // Each battle costs 1 unit of the EnergyPVP currency set above.
            btn_battle.Cost = 1;

            // Measured in this item's own coordinate space, so the rectangle starts at the
            // background's local position.
            BoundsRect = mc_background.GetBounds(this);

            // Signals
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, System.EventArgs e)
        {
            _stage = Stage;

            // These three subscriptions are made on every stage entry and are paired one for one
            // with the removals in RemovedFromStageHandler, which keeps a re-added row from
            // receiving duplicate events.
            btn_battle.TouchEnd += ActionTouchEndHandler;
            btn_battle.TouchBegin += ActionTouchBeginHandler;
            mc_inputHitzone.TouchTap += HitzoneTapHandler;
        }

        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
            // CaptureTouchEnd is only added by ActionTouchBeginHandler, so it may not be
            // subscribed here; removing a handler that is absent from a standard C# event does
            // nothing.
            _stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
            btn_battle.TouchEnd -= ActionTouchEndHandler;
            btn_battle.TouchBegin -= ActionTouchBeginHandler;
            mc_inputHitzone.TouchTap -= HitzoneTapHandler;

            _stage = null;
        }

        private void ActionTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // Removing before adding keeps at most one stage subscription, however many
            // touch-begin events arrive on the button.
            _stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
            _stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
        }

        [FastAccess]
        public override Rectangle UpdateLocalBounds()
        {
            return BoundsRect;
        }

        private void HitzoneTapHandler(object sender, TouchEventArgs touchEvent)
        {
            var root = this.GetRoot();
            if (root != null)
            {
                var playerProfileBridge = root.GetBridge<PlayerProfileBridge>();
                // Opens the profile by the opponent's UniqueID, passing false as the second
                // argument.
                playerProfileBridge.ShowPlayerProfile(OpponentVO.UniqueID, false);
            }
        }

        private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var root = this.GetRoot();

            if (root != null)
            {
                // If there is no AsyncPVPBridge the opponent is not preselected, but the team
                // selection menu is still pushed.
                var asyncPVPBridge = root.GetBridge<AsyncPVPBridge>();
                if (asyncPVPBridge != null)
                {
                    asyncPVPBridge.PreSelectedOpponent = OpponentVO;
                }

                root.MenuStack.Push(typeof(TeamSelection.TeamSelection));
            }
        }

        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Any touch end captured by the stage sends the button a synthetic TouchOut, with zero
            // vectors for both positions. The handler stays subscribed afterwards until the next
            // touch begin or removal from stage.
            btn_battle.DispatchTouchOut(new TouchEventArgs(TouchEventArgs.TouchType.TouchOut, true, true, 0, false, default(Vector2), default(Vector2)));
        }

        private void RefreshData()
        {
            // Without an opponent nothing is updated, so the fields keep whatever an earlier
            // opponent set.
            if (_opponentVO == null)
            {
                return;
            }

            // --------mc_repChampion
            if (mc_repChampion.Exists("./_loaded/" + _opponentVO.AvatarPath))
            {
                // "Real" avatar is available, load it
                mc_repChampion.LoadBitmap("./_loaded/" + _opponentVO.AvatarPath);
                mc_repChampion.Width = 116;
                mc_repChampion.Height = 116;
            }
            else 
            {
                // "Real" avatar is not available, load the fake one
                mc_repChampion.LoadBitmap("./_loaded/" + _opponentVO.FakeAvatarPath);
                mc_repChampion.Width = 116;
                mc_repChampion.Height = 116;
            }

            // Joins the localized label and the level with a space, for example the label followed
            // by " 12".
            tf_level.Text = LocalizationManager.FromStringID("menu.arena_level") + " " + _opponentVO.Level;

            // Places the rating 15 pixels after the rendered level text, so it moves with the text
            // length; for example, 166 + 90 wide text + 15 = 271.
            mc_battleRating.X = tf_level.X + tf_level.TextWidth + 15;
            mc_battleRating.BattleRatingAmount = _opponentVO.BattleRating;

            // The name goes through ApplyFontAsLengthEncode before display, not straight into the
            // text field.
            tf_playerName.Text = LocalizationManager.ApplyFontAsLengthEncode(_opponentVO.PlayerName);

            tf_trophies.Text = _opponentVO.Score.ToString();

            // Defeated is checked before IsAttemptMaxed, so an opponent that is both shows the
            // defeated label. Both locked states hide the cost, the icon and the reward block,
            // disable the button and show the overlay; they differ only in the label.
            if (_opponentVO.IsDefeated)
            {
                btn_battle.CostAsset.Visible = false;
                btn_battle.IconAsset.Visible = false;
                btn_battle.LabelID = "menu.arena_opponent_defeated";
                btn_battle.MouseEnabled = false;
                mc_rewardHolder.Visible = false;
                mc_defeated.Visible = true;
            }
            else if (_opponentVO.IsAttemptMaxed)
            {
                btn_battle.CostAsset.Visible = false;
                btn_battle.IconAsset.Visible = false;
                btn_battle.LabelID = "menu.arena_revenge_lost";
                btn_battle.MouseEnabled = false;
                mc_rewardHolder.Visible = false;
                mc_defeated.Visible = true;
            }
            else
            {
                // Only this branch re-enables the button and restores every element the locked
                // states hid, so reassigning a fresh opponent to a reused row resets it.
                btn_battle.CostAsset.Visible = true;
                btn_battle.IconAsset.Visible = true;
                btn_battle.LabelID = "menu.common_btn_battle";
                btn_battle.MouseEnabled = true;
                mc_rewardHolder.Visible = true;
                mc_defeated.Visible = false;
            }

            // The expected reward text is written in every state, including when the reward block
            // is hidden.
            tf_rewardTrophies.Text = OpponentVO.ExpectedScore.ToString();

            // Called last so the button redraws once with the label and the visibility changes
            // chosen above.
            btn_battle.RefreshDisplay();
        }
    }
}
