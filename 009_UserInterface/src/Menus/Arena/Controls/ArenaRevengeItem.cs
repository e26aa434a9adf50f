/*
 * Displays one opponent entry in the arena revenge list: avatar, name with an optional guild tag,
 * trophy score, match time, attacking champion lineup, match outcome with its trophy change, and a
 * battle button. The constructor only lays out widgets at fixed coordinates; assigning OpponentVO
 * fills them through RefreshData and the status helpers. Touch handlers are attached when the item
 * joins the stage and detached when it leaves. Tapping the left hitzone opens the opponent's
 * profile, while releasing the battle button stores the opponent on the AsyncPVP bridge and pushes
 * the team selection menu.
 */
using Game.LocalServerComponent;
using Game.OmniMocksComponent;
using static Game.PlayerProfileComponent;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform.AsyncPVP.JsonObjects;
using System;
using UserInterface.Assets;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Arena.Controls
{
    /// <summary>
    /// Reported bounds come from BoundsRect, not from the children, so wide children such as the
    /// champion list do not change the item's layout size.
    /// </summary>
    public class ArenaRevengeItem : Sprite
    {
        // Sprites
        private Stage _stage;

        private RevengeOpponentVO _opponentVO;
        private Sprite mc_defeated;
        private BitmapBase mc_repChampion;
        private TextBase tf_playerName;
        private TextBase tf_dateTime;
        private CurrencyIcon mc_trophies;
        private TextBase tf_trophies;
        private Sprite mc_matchResultHolder;
        private PurchaseButton2 btn_battle;
        private TextBase tf_revenge;
        private Sprite mc_inputHitzone;
        private TextBase tf_matchResult;
        private CurrencyIcon mc_matchTrophies;
        private TextBase tf_matchTrophies;
        private ScrollableListBase list_arenaChampions;
        private AssetBase mc_separator;

        /// <summary>
        /// Every assignment triggers RefreshData; assigning null stores it but leaves the
        /// previously displayed data untouched, because RefreshData returns early.
        /// </summary>
        public RevengeOpponentVO OpponentVO
        {
            set
            {
                _opponentVO = value;
                RefreshData();
            }
            get => _opponentVO;
        }

        /// <summary>
        /// Set once at the end of the constructor to the background's bounds and returned by
        /// UpdateLocalBounds.
        /// </summary>
        public Rectangle BoundsRect { get; protected set; }

        public ArenaRevengeItem()
        {
            // The background is 1834 wide, and every other X coordinate in this constructor is
            // placed within that width.
            NineSliceBase mc_background = new NineSliceBase(menuLeaderboards.leaderboard_frame_normal)
            {
                Name = "mc_background",
                ResizedWidth = 1834
            };
            AddChild(mc_background);

            mc_separator = new AssetBase(menuHeroInventory.infos_separator02)
            {
                Name = "mc_separator",
                X = 1135,
                Y = 21
            };
            AddChild(mc_separator);

            // Children added to this holder use coordinates relative to it, so X = 150 on the
            // trophy text means 1310 within the item.
            mc_matchResultHolder = new Sprite()
            {
                Name = "mc_matchResultHolder",
                X = 1160
            };
            AddChild(mc_matchResultHolder);

            NineSliceBase mc_rewardFrame = new NineSliceBase(menuArena.arena_attack_frame_leagueReward)
            {
                Name = "mc_rewardFrame",
                ResizedWidth = 300,
                X = 0,
                Y = 10
            };
            mc_matchResultHolder.AddChild(mc_rewardFrame);

            tf_matchResult = new TextBase()
            {
                Name = "tf_matchResult",
                Width = 150,
                X = 0,
                Y = 64,
                FontName = "BebasNeue",
                FontSize = 50
            };
            mc_matchResultHolder.AddChild(tf_matchResult);

            tf_matchTrophies = new TextBase()
            {
                Name = "tf_trophies",
                Width = 150,
                X = 150,
                Y = 64,
                FontName = "BebasNeue",
                FontSize = 50
            };
            mc_matchResultHolder.AddChild(tf_matchTrophies);

            // The icon rectangle is centered on the origin (-62.5 to 62.5), so X and Y give the
            // icon's center rather than its corner.
            mc_matchTrophies = new CurrencyIcon(new Rectangle(-62.5f, -62.5f, 125, 125))
            {
                Name = "mc_trophies",
                IconPath = "currencies/Pvp/AsyncPVPTrophy.png",
                X = 159,
                Y = 58,
            };
            mc_matchResultHolder.AddChild(mc_matchTrophies);

            tf_trophies = new TextBase()
            {
                Name = "tf_trophies",
                X = 556,
                Y = 64,
                Width = 110,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                Align = TextFormatAlign.LEFT
            };
            AddChild(tf_trophies);

            mc_trophies = new CurrencyIcon(new Rectangle(-75, -75, 150, 150))
            {
                Name = "mc_trophies",
                IconPath = "currencies/Pvp/AsyncPVPTrophy.png",
                X = 504,
                Y = 58
            };
            AddChild(mc_trophies);

            // Horizontal, non-scrollable row of champion portraits; its items are created when
            // RefreshData sets ItemCount.
            list_arenaChampions = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(ChampionPortraitItem), new Rectangle(-50.0f, -28f, 1355f, 875f), new Rectangle(-50.0f, -28f, 1355f, 875f), 0.550f, 1, 0f, 12f, false, 0.1f, 0.1f, 0.75f, 20f)
            {
                Name = "list_arenaChampions",
                X = 710,
                Y = 37,
                IsScrollable = false,
            };

            AddChild(list_arenaChampions);

            // Alignment is chosen once at construction from the current language: right for
            // Arabic, left otherwise.
            tf_dateTime = new TextBase()
            {
                Name = "tf_level",
                X = 166,
                Y = 84,
                FontName = "Roboto",
                FontSize = 30,
                TextColor = 0x9698F4,
                Width = 280,
                Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT,
                UseDefaultShadow = false,
                IsUpperCase = false,
            };
            AddChild(tf_dateTime);

            tf_playerName = new TextBase()
            {
                Name = "tf_playerName",
                X = 164,
                Y = 47,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                Width = 280,
                Align = TextFormatAlign.LEFT,
                UseDefaultShadow = false,
                IsUpperCase = true
            };
            AddChild(tf_playerName);

            // A 125 square behind the avatar; the 116 avatar inset by 5 leaves a 5 px border on
            // the left and top and 4 px (125 - 116 - 5) on the right and bottom.
            Sprite mc_repChampionBg = Draw.DrawRectangle(0, 0, 125, 125, 0x657DC1);
            mc_repChampionBg.Name = "mc_repChampionBg";
            AddChild(mc_repChampionBg);

            mc_repChampion = new BitmapBase()
            {
                Name = "mc_repChampion",
                Width = 116,
                Height = 116,
                X = 5,
                Y = 5
            };
            AddChild(mc_repChampion);

            // Translucent overlay the size of the background, hidden when created.
            mc_defeated = Draw.DrawRectangle(mc_background.Width, mc_background.Height, 0x252E61);
            mc_defeated.Name = "mc_defeated";
            mc_defeated.Alpha = 0.4f;
            mc_defeated.Visible = false;
            AddChild(mc_defeated);

            // The hitzone covers only the first 420 px of the background (avatar, name and time),
            // so taps on the lineup or the battle button do not open the profile.
            Rectangle bounds = mc_background.GetBounds(this);
            bounds.Width = 420;

            mc_inputHitzone = new Sprite()
            {
                Name = "mc_inputHitzone"
            };
            mc_inputHitzone.Graphics.BeginFill(0xFF0000);
            mc_inputHitzone.Graphics.DrawRect(bounds);
            mc_inputHitzone.Graphics.EndFill();
            // Near-zero alpha keeps the red fill from showing while the filled shape stays in
            // place for touch input.
            mc_inputHitzone.Alpha = 0.001f;
            AddChild(mc_inputHitzone);

            tf_revenge = new TextBase()
            {
                Name = "tf_revenge",
                X = 1460 + 13,
                Y = 65,
                Width = 370,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                StringID = "menu.arena_revenge_enemy"
            };
            AddChild(tf_revenge);

            // The button costs 1 EnergyPVP; its label text is assigned later in RefreshData.
            btn_battle = new PurchaseButton2(70, 70, 0, 10)
            {
                Name = "btn_action",
                X = 1473,
                Y = 20,
            };
            btn_battle.AssetBackground.ScaleX = 0.7f;
            btn_battle.AssetBackground.ScaleY = 0.7f;
            btn_battle.HeightBoundRatio = 0.74f;
            btn_battle.ResetBounds();
            btn_battle.CostAsset.Y = btn_battle.LabelAsset.Y = 45;
            btn_battle.LabelFontSize = 50;
            btn_battle.CostFontSize = 50;
            btn_battle.CurrencyId = "EnergyPVP";
            AddChild(btn_battle);
            btn_battle.Cost = 1;

            // Read after all children exist, but only the background's bounds are used.
            BoundsRect = mc_background.GetBounds(this);

            // Only the stage events are bound here; touch handlers are bound and unbound with
            // stage membership, so a detached item holds no stage subscription.
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            _stage = Stage;
            btn_battle.TouchEnd += ActionTouchEndHandler;
            // A touch ending anywhere on the stage reaches StageCaptureTouchEndHandler, which
            // resets the battle button.
            _stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
            mc_inputHitzone.TouchTap += HitzoneTapHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            _stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
            btn_battle.TouchEnd -= ActionTouchEndHandler;
            mc_inputHitzone.TouchTap -= HitzoneTapHandler;
            _stage = null;
        }

        public override Rectangle UpdateLocalBounds() => BoundsRect;

        private void HitzoneTapHandler(object sender, TouchEventArgs touchEvent)
        {
            UserInterface.Managers.RootManager rootManager = DisplayObjectUtilities.GetRoot(this);
            // If no root manager is found the tap does nothing; otherwise the profile is requested
            // by the opponent's UniqueID.
            rootManager?.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(OpponentVO.UniqueID, false, null);
        }

        public delegate void StartBattleDelegate(AsyncOpponentVO vo);

        private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            RootManager rootManager = DisplayObjectUtilities.GetRoot(this);
            if (rootManager != null)
            {
                AsyncPVPBridge bridge = rootManager.GetBridge<AsyncPVPBridge>();
                if (bridge != null)
                {
                    // Without a bridge the team selection menu is still pushed, just with no
                    // preselected opponent.
                    bridge.PreSelectedOpponent = OpponentVO;
                }
                rootManager.MenuStack.Push(typeof(UserInterface.Menus.TeamSelection.TeamSelection), null);
            }
        }

        /// <summary>
        /// Sends a synthetic TOUCH_OUT to the battle button so its pressed look is cleared when the
        /// finger lifts outside it.
        /// </summary>
        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent) => btn_battle.DispatchTouchOut(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_OUT, true, true, 0, false, default(Vector2), default(Vector2)));

        private void RefreshData()
        {
            if (_opponentVO == null)
            {
                return;
            }
            // Uses the real avatar only when its file exists under ./_loaded/; otherwise it loads
            // FakeAvatarPath from the same folder.
            if (mc_repChampion.Exists(string.Format("./_loaded/{0}", _opponentVO.AvatarPath)))
            {
                mc_repChampion.LoadBitmap(string.Format("./_loaded/{0}", _opponentVO.AvatarPath));
                // The size is set again after each load so the new bitmap is shown at 116 x 116.
                mc_repChampion.Width = 116;
                mc_repChampion.Height = 116;
            }
            else
            {
                mc_repChampion.LoadBitmap(string.Format("./_loaded/{0}", _opponentVO.FakeAvatarPath));
                mc_repChampion.Width = 116;
                mc_repChampion.Height = 116;
            }
            double duration = _opponentVO.MatchTimeSpan.TotalMilliseconds;
            // Rounds down to whole minutes: 185000 ms loses 185000 % 60000 = 5000, leaving 180000
            // (3 minutes) for FormatTime.
            duration -= duration % 60000;
            tf_dateTime.Text = LocalizationManager.ParseStringID("menu.arena_match_time", TextUtilities.FormatTime(duration));
            // The handler is subscribed only around the ItemCount assignment, so it fills only the
            // items raised by that assignment; a null AttackLoadout gives zero items.
            list_arenaChampions.ItemData += ArenaChampionItemDataHandler;
            list_arenaChampions.ItemCount = _opponentVO.AttackLoadout?.Count ?? 0;
            list_arenaChampions.ItemData -= ArenaChampionItemDataHandler;
            // Attacked, Revenged and RevengedOther show a green "+MatchScore" (12 becomes "+12")
            // with the defeated text; every other status shows a red "-12" with the lost text.
            if (GetIsSuccessful())
            {
                tf_matchTrophies.Text = String.Format("+{0}", _opponentVO.MatchScore);
                tf_matchTrophies.TextColor = 0x65FA23;

                tf_matchResult.TextColor = 0x65FA23;
                tf_matchResult.StringID = "menu.arena_opponent_defeated";
            }
            else
            {
                tf_matchTrophies.Text = String.Format("-{0}", _opponentVO.MatchScore);
                tf_matchTrophies.TextColor = 0xF63535;
                tf_matchResult.TextColor = 0xF63535;
                tf_matchResult.StringID = "menu.arena_revenge_lost";
            }
            // A guild alias is shown in brackets, in the LatinTitle font and a purple color,
            // before the encoded player name.
            if (string.IsNullOrEmpty(_opponentVO.GuildAlias))
            {
                tf_playerName.Text = LocalizationManager.ApplyFontAsLengthEncode(_opponentVO.PlayerName);
            }
            else
            {
                tf_playerName.Text = string.Format("<font face='LatinTitle' color='#8669cd'>[{0}]</font> {1}", _opponentVO.GuildAlias, LocalizationManager.ApplyFontAsLengthEncode(_opponentVO.PlayerName));
            }
            tf_trophies.Text = _opponentVO.Score.ToString();
            // Battle is shown for NotAttacked, Defended and Revenged, but is clickable only for
            // NotAttacked, since Defended and Revenged are excluded by GetIsBattleEnabled.
            btn_battle.Visible = GetIsBattleVisible();
            btn_battle.MouseEnabled = GetIsBattleEnabled();
            // The revenge text appears only for RevengedOther and DefendedOther, where the battle
            // button is hidden.
            tf_revenge.Visible = GetIsRevengeVisible();

            // RefreshDisplay applies the label and the cost set in the constructor.
            btn_battle.LabelID = "menu.arena_revenge";
            btn_battle.RefreshDisplay();
        }

        /// <summary>
        /// Public, and it also decides the color and sign of the outcome in RefreshData.
        /// </summary>
        public bool GetIsSuccessful() => _opponentVO.Status == RevengeStatus.Attacked ||
                                        _opponentVO.Status == RevengeStatus.Revenged ||
                                        _opponentVO.Status == RevengeStatus.RevengedOther;

        private bool GetIsBattleVisible() => _opponentVO.Status == RevengeStatus.NotAttacked ||
                                            _opponentVO.Status == RevengeStatus.Defended ||
                                            _opponentVO.Status == RevengeStatus.Revenged;

        private bool GetIsBattleEnabled() => _opponentVO.Status != RevengeStatus.Defended &&
                                            _opponentVO.Status != RevengeStatus.Revenged;

        private bool GetIsRevengeVisible() => _opponentVO.Status == RevengeStatus.RevengedOther ||
                                            _opponentVO.Status == RevengeStatus.DefendedOther;

        /// <summary>
        /// Called once per list slot during the ItemCount assignment; the slot index picks the
        /// champion from AttackLoadout, and only the slot equal to LeaderIndex shows the leader
        /// skill icon.
        /// </summary>
        private void ArenaChampionItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionPortraitItem item = e.DisplayItem as ChampionPortraitItem;
            item.ChampionVO = _opponentVO.AttackLoadout[e.ItemIndex];
            item.MobaIconVisible = false;
            item.UseTapEvent = true;
            item.ShowLeaderSkillIcon = _opponentVO.LeaderIndex == e.ItemIndex;
        }
    }
}
