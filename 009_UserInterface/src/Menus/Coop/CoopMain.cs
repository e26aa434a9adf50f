/*
 * Builds and drives the co-op boss event menu. Init lays out a boss header, a difficulty and
 * capacity block, a rewards panel and a scrolling strategy panel, and OnFocusIn fills them from
 * the profile's active event whenever IsDataUpToDate is false. CoopEvent and CoopDifficulty are
 * the shared state: RefreshDifficultyData, RefreshDropInfo and RefreshStrategyData all read them,
 * and tapping the difficulty button advances CoopDifficulty and reruns the first two. The reward
 * rows are filled by RewardsItemDataHandler, which indexes RewardLimits and searches
 * ReceivedRewards, both rebuilt by RefreshDropInfo. A delayed tween raises the expiry alert when
 * the event runs out, and the battle button runs several checks in turn before pushing the
 * multiplayer lobby.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Util;

using Game;

using UI = Ixtarex.Engine.UI.Flash;


using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.Leaderboards;
using UserInterface.Utilities;
using UserInterface.Menus.Quest.Controls;

using Ixtarex.Aspects;

namespace UserInterface.Menus.Coop
{
    [FastAccess]
    public class CoopMain : MenuBase
    {
        /// <summary>
        /// Pending delayed call that raises the event-expired alert. It is only scheduled while
        /// null, so OnFocusIn never stacks a second timer, and OnPop and BattleTouchEndHandler kill
        /// it and reset it to null.
        /// </summary>
        private Tween tween_eventEndTimer;

        private MultiplayerBridge MultiplayerBridge;

        private ChampionPortraitBase mc_boss;
        private ElementIcon mc_element;
        private TextBase tf_bossName;
        private TextBase tf_availability;

        private AdventureRoundButton btn_difficulty;
        private TextBase tf_capacity;
        private TextBase tf_min;

        private BattleRating mc_battleRating;

        private Sprite mc_rewardHolder;
        private TextBase tf_rewardsLabel;
        private ListBase list_rewards;
        private SimpleButton btn_rewards;

        private Sprite mc_strategyHolder;
        private TextBase tf_strategyTitle;
        private ScrollPaneBase mc_strategiesScrollPane;
        private Sprite mc_strategiesScrollFill;
        private TextBase tf_summonedAddsLabel;
        private ListBase list_summonedAdds;
        private SimpleButton btn_strategyInfos;

        private SimpleButton btn_leaderboard;
        private SimpleButton btn_battle;
        private ImageLoaderBase mc_bossImage;
        private BitmapBase mc_arrowTop;
        private BitmapBase mc_arrowBottom;
        private SocialHubRoundButton btn_shop;

        /// <summary>
        /// Event shown by the menu. When no event is active, OnFocusIn sets it to a freshly
        /// constructed event so the refresh code still has an object to read.
        /// </summary>
        public TimeLimitedCOOPBossEvent CoopEvent { get; set; }
        /// <summary>
        /// Selected difficulty. It drives the minimum battle rating, capacity, labels, drop table
        /// and currency limits, and is passed to the lobby when a battle starts.
        /// </summary>
        public Difficulty CoopDifficulty { get; set; }
        public DropTableVO DropTableVo { get; set; }
        /// <summary>
        /// Currency amounts already earned this event at the current difficulty, matched by Id
        /// against RewardLimits when a reward row is filled.
        /// </summary>
        public List<RewardVO> ReceivedRewards { get; set; }
        /// <summary>
        /// Per-currency caps for the current difficulty. There is one reward row per entry, and the
        /// row index is the index into this list.
        /// </summary>
        public List<RewardVO> RewardLimits { get; set; }
        /// <summary>
        /// Set by RefreshDifficultyData; BattleTouchEndHandler refuses to start a battle while it
        /// is false.
        /// </summary>
        public bool HasRequiredBattleRating { get; set; }

        public CoopMain() : base()
        {
            this.Name = "menu_coopMain";
            this.TitleStrId = "coop.coop_title";
            this.Mockup = "dh6_coop_mainMenu.png";
            this.ViewId = "menu_coopMain";

            // The only energy type listed for this menu.
            this.Energies = new List<string> { "EnergyPVP" };
        }

        protected override void Init()
        {
            // The base setup runs first; every control below is then created and added as a child
            // of this menu or of one of the two holder sprites.
            base.Init();

            mc_bossImage = new ImageLoaderBase();
            mc_bossImage.Name = "mc_bossImage";
            mc_bossImage.X = 0;
            mc_bossImage.Y = 102;
            AddChild(mc_bossImage);

            // Children of this holder, including the battle, rankings and strategy buttons and the
            // scroll pane, are placed relative to its position (1360, 146). That is why the
            // leaderboard button's negative X puts it left of the panel.
            mc_strategyHolder = new Sprite();
            mc_strategyHolder.Name = "mc_strategyHolder";
            mc_strategyHolder.X = 1360;
            mc_strategyHolder.Y = 146;
            AddChild(mc_strategyHolder);

            mc_rewardHolder = new Sprite();
            mc_rewardHolder.Name = "mc_rewardHolder";
            mc_rewardHolder.X = 945;
            mc_rewardHolder.Y = 146;
            AddChild(mc_rewardHolder);

            BitmapBase mc_strategyBackground = new BitmapBase(menuCoop.coop_frame_strategyInfos);
            mc_strategyBackground.Name = "mc_strategyBackground";
            mc_strategyHolder.AddChild(mc_strategyBackground);

            btn_battle = new SimpleButton(commonButton.btn_large_orange);
            btn_battle.Name = "btn_battle";
            btn_battle.X = 160;
            btn_battle.Y = 853;
            btn_battle.Textfield.Y = 65;
            btn_battle.Textfield.FontSize = 80;
            btn_battle.LabelID = "menu.common_btn_battle";
            btn_battle.SfxTouchEnd = "sfx_ui_button_special";
            mc_strategyHolder.AddChild(btn_battle);

            btn_leaderboard = new SimpleButton(commonButton.btn_large);
            btn_leaderboard.Name = "btn_leaderboard";
            // A negative offset inside the strategy holder, so this button sits 215 left of the
            // panel's edge, at 1145 on screen.
            btn_leaderboard.X = -215;
            btn_leaderboard.Y = 868;
            btn_leaderboard.AssetBackground.ScaleX = btn_leaderboard.AssetBackground.ScaleY = 0.95f;
            btn_leaderboard.RefreshTextDisplay();
            btn_leaderboard.LabelID = "menu.main_btn_rankings";
            mc_strategyHolder.AddChild(btn_leaderboard);

            btn_strategyInfos = new SimpleButton(commonButton.btn_large);
            btn_strategyInfos.Name = "btn_strategyInfos";
            btn_strategyInfos.X = 144;
            btn_strategyInfos.Y = 672;
            // Width is fixed first and ScaleY then copies the resulting ScaleX, so the background
            // keeps its aspect ratio at 370 wide.
            btn_strategyInfos.AssetBackground.Width = 370;
            btn_strategyInfos.AssetBackground.ScaleY = btn_strategyInfos.AssetBackground.ScaleX;
            btn_strategyInfos.RefreshTextDisplay();
            btn_strategyInfos.LabelID = "coop.coop_strategy_infos";
            mc_strategyHolder.AddChild(btn_strategyInfos);

            list_summonedAdds = new ListBase();
            list_summonedAdds.Name = "list_summonedAdds";
            list_summonedAdds.X = 268;
            list_summonedAdds.Y = 492;
            // The list builds each summoned-add portrait through this handler. OnFocusIn sets its
            // item count and then re-centres its X.
            list_summonedAdds.CreateItemFunction = SummonedAddsItemCreationHandler;
            mc_strategyHolder.AddChild(list_summonedAdds);

            tf_summonedAddsLabel = new TextBase();
            tf_summonedAddsLabel.Name = "tf_summonedAddsLabel";
            tf_summonedAddsLabel.X = 68;
            tf_summonedAddsLabel.Y = 442;
            tf_summonedAddsLabel.Width = 522;
            tf_summonedAddsLabel.FontName = "BebasNeue";
            tf_summonedAddsLabel.FontSize = 50;
            tf_summonedAddsLabel.TextColor = 0xEAECF6;
            tf_summonedAddsLabel.StringID = "coop.coop_summoned_adds";
            mc_strategyHolder.AddChild(tf_summonedAddsLabel);

            // These offsets widen the visible area beyond the scroll rectangle. That leaves room
            // for the bullet dots, which sit at X -20 inside each strategy item, and for a little
            // overhang above and below.
            int scrollOffsetX = 50;
            int scrollOffsetY = 15;
            Rectangle scrollRect = new Rectangle(0, 0, 580, 230);


            mc_strategiesScrollPane = new ScrollPaneBase();
            mc_strategiesScrollPane.Name = "mc_strategiesScrollPane";
            mc_strategiesScrollPane.X = 68;
            mc_strategiesScrollPane.Y = 155;
            mc_strategiesScrollPane.ScrollHorizontally = false;
            mc_strategiesScrollPane.ScrollVertically = true;

            // The mask becomes 630 x 260 starting at (-50, -15): 580 + 50 wide and 230 + 2 * 15
            // high, around the 580 x 230 scroll area.
            Sprite mask = mc_strategiesScrollPane.Content.Mask as Sprite;
            mask.X = -scrollOffsetX;
            mask.Y = -scrollOffsetY;
            mask.Width = scrollRect.Width + scrollOffsetX;
            mask.Height = scrollRect.Height + scrollOffsetY * 2;
            mask.MouseChildren = false;
            mask.MouseEnabled = false;

            // These bounds define the scrollable viewport at exactly 580 x 230. Alpha 0 keeps them
            // invisible while Visible stays true.
            DisplayObject scrollBounds = mc_strategiesScrollPane.Bounds;
            scrollBounds.Width = scrollRect.Width;
            scrollBounds.Height = scrollRect.Height;
            scrollBounds.Alpha = 0;
            scrollBounds.Visible = true;
            mc_strategyHolder.AddChild(mc_strategiesScrollPane);

            // An invisible rectangle inside the scroll content. RefreshStrategyData later sets its
            // height to the total height of the stacked strategy texts.
            mc_strategiesScrollFill = Draw.DrawRectangle(0, 0, scrollRect.Width, scrollRect.Height);
            mc_strategiesScrollFill.Name = "mc_eventFullScrollFill";
            this.mc_strategiesScrollFill.Alpha = 0;
            mc_strategiesScrollPane.Content.AddChild(mc_strategiesScrollFill);

            // The pane calls ScrollPaneScrollHandler on change, and that handler updates arrow
            // visibility and locking.
            mc_strategiesScrollPane.Change = ScrollPaneScrollHandler;

            mc_arrowTop = new BitmapBase(menuGacha.gacha_separator);
            mc_arrowTop.Name = "mc_arrowTop";
            mc_arrowTop.ScaleX = 0.7f;
            mc_arrowTop.ScaleY = 0.7f;
            mc_arrowTop.X = 328;
            mc_arrowTop.Y = 134;
            mc_arrowTop.Center(0.5f);
            // The same separator bitmap serves both arrows; turning this one 180 degrees makes it
            // face the opposite way from the bottom one.
            mc_arrowTop.RotationZ = 180;
            mc_strategyHolder.AddChild(mc_arrowTop);

            mc_arrowBottom = new BitmapBase(menuGacha.gacha_separator);
            mc_arrowBottom.Name = "mc_arrowBottom";
            mc_arrowBottom.ScaleX = 0.7f;
            mc_arrowBottom.ScaleY = 0.7f;
            mc_arrowBottom.Center(0.5f);
            mc_arrowBottom.X = 328;
            mc_arrowBottom.Y = 406;
            // Hidden at start; ScrollPaneScrollHandler shows it only once the content has moved
            // more than 5 units from its top position.
            mc_arrowBottom.Visible = false;
            mc_strategyHolder.AddChild(mc_arrowBottom);

            tf_strategyTitle = new TextBase();
            tf_strategyTitle.Name = "tf_strategyTitle";
            tf_strategyTitle.X = 68;
            tf_strategyTitle.Y = 90;
            tf_strategyTitle.Width = 522;
            tf_strategyTitle.FontName = "BebasNeue";
            tf_strategyTitle.FontSize = 70;
            tf_strategyTitle.TextColor = 0xEAECF6;
            tf_strategyTitle.StringID = "coop.coop_weekly_strategy";
            mc_strategyHolder.AddChild(tf_strategyTitle);

            // The rewards panel reuses the strategy frame as a nine-slice, stretched to 400 wide
            // and as tall as the strategy background, so both panels match in height.
            NineSliceBase mc_rewardsBackground = new NineSliceBase(menuCoop.coop_frame_strategyInfos, 400, mc_strategyBackground.Height, 2);
            mc_rewardsBackground.Name = "mc_rewardsBackground";
            mc_rewardHolder.AddChild(mc_rewardsBackground);

            tf_rewardsLabel = new TextBase();
            tf_rewardsLabel.Name = "tf_rewardsLabel";
            tf_rewardsLabel.X = 0;
            tf_rewardsLabel.Y = 80;
            tf_rewardsLabel.Width = 400;
            tf_rewardsLabel.FontName = "BebasNeue";
            tf_rewardsLabel.FontSize = 50;
            tf_rewardsLabel.TextColor = 0xEAECF6;
            // This label has no fixed string; RefreshDifficultyData sets it to the weekly rewards
            // title plus the difficulty name.
            mc_rewardHolder.AddChild(tf_rewardsLabel);

            list_rewards = new ListBase();
            list_rewards.Name = "list_rewards";
            list_rewards.X = 80;
            list_rewards.Y = 250;
            // Rows are created through RewardsItemCreateHandler, and their data comes from
            // RewardsItemDataHandler once the focused listeners are registered.
            list_rewards.CreateItemFunction = RewardsItemCreateHandler;
            mc_rewardHolder.AddChild(list_rewards);

            btn_rewards = new SimpleButton(commonButton.btn_large, true);
            btn_rewards.Name = "btn_rewards";
            btn_rewards.ScaleX = 0.8f;
            btn_rewards.ScaleY = 0.8f;
            btn_rewards.X = 200;
            btn_rewards.Y = 720;
            btn_rewards.LabelID = "menu.adventure_loot_information";
            mc_rewardHolder.AddChild(btn_rewards);


            btn_shop = new SocialHubRoundButton(menuSocialHub.socialHub_btn_shop);
            btn_shop.Name = "btn_shop";
            btn_shop.Textfield.Y = 70f;
            btn_shop.Textfield.FontSize = 37;
            btn_shop.Textfield.TextColor = 0xCADEFE;
            btn_shop.LabelID = "coop.coop_shop";

            btn_shop.AssetRedDot.X = 50;
            btn_shop.AssetRedDot.Y = -48;
            btn_shop.AssetRedDot.ScaleX = btn_shop.AssetRedDot.ScaleY = 0.95f;
            // The shop button always shows the New badge, set once here.
            btn_shop.AssetRedDot.SetType(NewsIconType.New);

            btn_shop.mc_labelBackground.Height = 37;
            btn_shop.mc_labelBackground.Y = 53;
            btn_shop.SfxTouchEnd = "sfx_ui_tap_shop";
            btn_shop.ScaleX = btn_shop.ScaleY = 1.2f;
            btn_shop.X = 140;
            btn_shop.Y = 980;
            AddChild(btn_shop);

            tf_capacity = new TextBase();
            tf_capacity.Name = "tf_capacity";
            tf_capacity.X = 0;
            tf_capacity.Y = 530;
            tf_capacity.Width = 240;
            tf_capacity.Height = 60;
            tf_capacity.FontName = "BebasNeue";
            tf_capacity.FontSize = 35;
            tf_capacity.TextColor = 0xEAECF6;
            tf_capacity.Multiline = true;
            tf_capacity.VAlign = TextFormatVAlign.MIDDLE;
            tf_capacity.AntiSpillType = AntiSpillType.SHOW_NONE;
            AddChild(tf_capacity);

            // Starts with the easy image; RefreshDifficultyData replaces the image and label to
            // match CoopDifficulty.
            btn_difficulty = new AdventureRoundButton(menuWorldMap_v2.worldmap_btn_difficulty_easy) { Name = "btn_difficulty" };
            btn_difficulty.X = 115;
            btn_difficulty.Y = 438;
            btn_difficulty.Textfield.Y = 65;
            btn_difficulty.Textfield.FontSize = 40;
            btn_difficulty.Textfield.TextColor = 0xCADEFE;
            btn_difficulty.mc_labelBackground.Height = 37;
            btn_difficulty.mc_labelBackground.Y = 48;
            AddChild(btn_difficulty);

            tf_availability = new TextBase();
            tf_availability.Name = "tf_availability";
            tf_availability.X = 210;
            tf_availability.Y = 288;
            tf_availability.Width = 1084;
            tf_availability.FontName = "BebasNeue";
            tf_availability.FontSize = 50;
            tf_availability.TextColor = 0x9698F4;
            // Right-aligned when the current language is Modern Standard Arabic, left-aligned for
            // every other language. The boss name below uses the same rule.
            tf_availability.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
            AddChild(tf_availability);

            mc_battleRating = new BattleRating();
            mc_battleRating.Name = "mc_battleRating";
            // This X is provisional; OnFocusIn moves the rating to just after the end of the
            // minimum-rating label text.
            mc_battleRating.X = 325;
            mc_battleRating.Y = 325;
            AddChild(mc_battleRating);

            tf_min = new TextBase();
            tf_min.Name = "tf_min";
            tf_min.X = 215;
            tf_min.Y = 370;
            tf_min.Width = 620;
            tf_min.FontName = "Roboto";
            tf_min.FontSize = 30;
            tf_min.TextColor = 0xEAECF6;
            tf_min.Align = TextFormatAlign.LEFT;
            tf_min.StringID = "coop.coop_minimum_br";
            AddChild(tf_min);

            tf_bossName = new TextBase();
            tf_bossName.Name = "tf_bossName";
            tf_bossName.X = 330;
            tf_bossName.Y = 210;
            tf_bossName.Width = 620;
            tf_bossName.FontName = "BebasNeue";
            tf_bossName.FontSize = 100;
            tf_bossName.TextColor = 0xEAECF6;
            tf_bossName.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
            AddChild(tf_bossName);

            BitmapBase mc_separator = new BitmapBase(menuCoop.coop_title_separator);
            mc_separator.Name = "mc_separator";
            mc_separator.X = 300;
            mc_separator.Y = 175;
            AddChild(mc_separator);

            mc_element = new ElementIcon();
            mc_element.Name = "mc_element";
            mc_element.X = 242;
            mc_element.Y = 210;
            mc_element.ScaleX = mc_element.ScaleY = 0.7f;
            AddChild(mc_element);

            mc_boss = new ChampionPortraitBase();
            mc_boss.Name = "mc_boss";
            mc_boss.X = 38;
            mc_boss.Y = 155;
            mc_boss.ScaleX = mc_boss.ScaleY = 0.65f;
            AddChild(mc_boss);

            // Cached bridge reference; BattleTouchEndHandler fetches the bridge from Root again
            // when it sets the mode.
            MultiplayerBridge = Root.GetBridge<MultiplayerBridge>();
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            // A CoopMainParam with SkipEnterView set skips both the base push handling and the
            // tutorial target registration. Any other parameter, or none, takes the normal path.
            bool skipEnterView = false;

            if (e.Param != null && e.Param is CoopMainParam)
                skipEnterView = (e.Param as CoopMainParam).SkipEnterView;

            if (!skipEnterView)
            {
                base.OnPush(sender, e);

                TutorialBridgeRef.RegisterTarget("coop_btn_boss_info", btn_strategyInfos);
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            // Popping kills a pending expiry timer, so the alert cannot fire after the menu leaves
            // the stack. The tutorial target is unregistered even if the push skipped registering
            // it.
            base.OnPop(sender, e);

            if (tween_eventEndTimer != null)
            {
                tween_eventEndTimer.Kill(false);
                tween_eventEndTimer = null;
            }

            TutorialBridgeRef.UnregisterTarget("coop_btn_boss_info");
        }

        /// <summary>
        /// Handlers are attached only while the menu has focus and are removed in the same set by
        /// UnregisterFocusedListeners. Any handler added here must also be removed there.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_difficulty.TouchEnd += DifficultyTouchEndHandler;
            btn_rewards.TouchEnd += RewardsTouchEndHandler;
            // The boss portrait and the strategy info button share one handler, so both open the
            // strategy pop-up.
            mc_boss.TouchEnd += StrategyTouchEndHandler;
            btn_strategyInfos.TouchEnd += StrategyTouchEndHandler;
            btn_leaderboard.TouchEnd += LeaderboardTouchEndHandler;
            btn_battle.TouchEnd += BattleTouchEndHandler;
            btn_shop.TouchEnd += ShopTouchEndHandler;
            list_rewards.ItemData += RewardsItemDataHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_difficulty.TouchEnd -= DifficultyTouchEndHandler;
            btn_rewards.TouchEnd -= RewardsTouchEndHandler;
            mc_boss.TouchEnd -= StrategyTouchEndHandler;
            btn_strategyInfos.TouchEnd -= StrategyTouchEndHandler;
            btn_leaderboard.TouchEnd -= LeaderboardTouchEndHandler;
            btn_battle.TouchEnd -= BattleTouchEndHandler;
            btn_shop.TouchEnd -= ShopTouchEndHandler;
            list_rewards.ItemData -= RewardsItemDataHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // The event is re-read on every focus. The expiry timer is only created when none is
            // pending, with a delay taken from the event's remaining time in milliseconds.
            if (Root.Profile.IsCOOPBossEventActive())
            {
                CoopEvent = Root.Profile.GetActiveCOOPBossEvent();

                if (tween_eventEndTimer == null)
                    tween_eventEndTimer = Tween.DelayedCall((float)CoopEvent.TimeLeft(Stage.World).TotalMilliseconds, OnEventEnded, tweenCancellationToken);
            }
            else
            {
                // With no active event, a blank event is used so the code below still has
                // something to render, and the expired alert is shown at once.
                CoopEvent = new TimeLimitedCOOPBossEvent();
                OnEventEnded(null);
            }

            // The full refresh runs only while IsDataUpToDate is false and sets it true at the
            // end. Later focus events skip it unless the flag is cleared again.
            if (!IsDataUpToDate)
            {
                mc_bossImage.ImagePath = "../" + _loaded.coop_img_dragon;

                mc_boss.AssetPortrait.Img = CoopEvent.GetBossPortrait();
                mc_element.Element = CoopEvent.BossElement;
                tf_bossName.StringID = CoopEvent.BossNameStringId;
                // Places the rating 35 units after the end of the minimum label. For example, a
                // text width of 300 gives 215 + 300 + 35 = 550.
                mc_battleRating.X = tf_min.X + tf_min.TextWidth + 35;

                // Difficulty data runs before the drop info, because it sets
                // HasRequiredBattleRating and the labels for the same CoopDifficulty that
                // RefreshDropInfo then uses to pick limits and earned amounts.
                RefreshDifficultyData();
                RefreshDropInfo();
                RefreshStrategyData();

                // When co-op red dots are pending, the event id and revision are stored under a
                // history key, for example "x_2" for id x and revision 2, and local storage is
                // saved immediately.
                if (Root.GetBridge<GameplayBridge>().GetGameModeRedDots(LevelType.Coop) > 0)
                {
                    LocalStorageManager.SetData<string>("HISTORY.COOP_BOSS_EXPOSED", CoopEvent.Id + "_" + CoopEvent.Revision);
                    LocalStorageManager.Save();
                }

                // At most 4 portraits are shown. The X formula centres them around 268, because
                // the creation handler spaces items 150 apart: with 4 items X = 268 - 3 * 0.5 *
                // 150 = 43, so the row spans 43 to 493 and its midpoint is 268. A single item sits
                // at 268.
                list_summonedAdds.ItemCount = Math.Min(CoopEvent.SummonedAddsHeroId.Count, 4);
                list_summonedAdds.X = 268 - (list_summonedAdds.ItemCount - 1) * 0.5f * 150;
                // The rankings button shows only when the profile returns a non-empty leaderboard
                // id for this event.
                btn_leaderboard.Visible = !string.IsNullOrEmpty(Root.Profile.GetCoopEventLeaderboardId(CoopEvent.Id));

                // Month names come from string ids built from the month number; for example, March
                // gives "menu.calendar_title_monthly_3". The start and end days fill the other two
                // slots.
                tf_availability.Text = LocalizationManager.ParseStringID("coop.coop_availability",
                    LocalizationManager.FromStringID("menu.calendar_title_monthly_" + CoopEvent.StartDate.Month),
                    CoopEvent.StartDate.Day,
                    LocalizationManager.FromStringID("menu.calendar_title_monthly_" + CoopEvent.EndDate.Month),
                    CoopEvent.EndDate.Day);

                IsDataUpToDate = true;
            }
        }


        private void ShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Opens the co-op shop through the shared redirection helper; all the optional
            // arguments keep their neutral values except the two trailing flags.
            RedirectionManager.Redirect(Root, RedirectionType.ShopCoop, null, null, null, null, null, true, null, null, null, 0, 0, null, null, null, null, false, true);
        }

        /// <summary>
        /// Stacks rows vertically 140 apart, so row 2 is placed 280 below row 0. Icons are fixed at
        /// 110 x 110 and the amount field at 230 wide.
        /// </summary>
        private DisplayObject RewardsItemCreateHandler(int itemIndex, object[] args)
        {
            QuestRewardItem rewardItem = new QuestRewardItem();
            rewardItem.AssetIcon.Width = 110;
            rewardItem.AssetIcon.Height = 110;
            rewardItem.AmountField.Width = 230;
            rewardItem.Y += itemIndex * 140;
            return rewardItem;
        }

        private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // The row shows the limit's reward and an "earned / limit" count. The earned amount is
            // the first ReceivedRewards entry with the same Id, or 0 if none matches. For example,
            // 1200 earned against a limit of 5000 shows the two formatted numbers as "1200 /
            // 5000".
            QuestRewardItem rewardItem = e.DisplayItem as QuestRewardItem;
            rewardItem.AmountField.Align = TextFormatAlign.LEFT;
            rewardItem.RewardVO = RewardLimits[e.ItemIndex];

            var receivedReward = ReceivedRewards.Find(x => x.Id == RewardLimits[e.ItemIndex].Id);
            int amount = receivedReward != null ? receivedReward.Amount : 0,
                limit = RewardLimits[e.ItemIndex].Amount;

            // Sizes are applied again here as well as at creation. The alignment that takes effect
            // is CENTER, set below, which overrides the LEFT set above.
            rewardItem.AssetIcon.Width = 110;
            rewardItem.AssetIcon.Height = 110;
            rewardItem.AmountField.Width = 230;

            rewardItem.AmountField.Align = TextFormatAlign.CENTER;
            rewardItem.AmountField.Text = string.Format("{0} / {1}",
                TextUtilities.FormatNumber(amount, 3, 2, 2),
                TextUtilities.FormatNumber(limit, 3, 2, 2));
        }

        /// <summary>
        /// The parameter is ignored, so the same method serves as the tween callback and as a
        /// direct call from OnFocusIn.
        /// </summary>
        private void OnEventEnded(object param)
        {
            Root.GetControl<GenericAlert>().Alert("coop.error_event_expired_body", "coop.error_event_expired_title", "menu.common_btn_ok", "menu.common_btn_cancel", EventEndedPopupCallback);
        }

        private void EventEndedPopupCallback(object sender, PopUpAnswer args)
        {
            // Whichever button is pressed, every menu above SoloModes is popped. The
            // null-conditional skips this when the menu is no longer on a stack.
            MenuStack?.PopAllAbove(typeof(SoloModes));
        }

        private void ScrollPaneScrollHandler(object sender)
        {
            // Compares the content height with the height of the pane's child named mc_bounds,
            // which is the visible viewport.
            Sprite mask = mc_strategiesScrollPane.GetChildByName("mc_bounds") as Sprite;

            // Content no taller than the viewport plus 15 needs no scrolling, so both arrows hide
            // and the pane locks. If the content plus a 180 margin is still shorter than the
            // viewport, it is also pushed down by half the spare height. For example, with a
            // viewport of 600 and content of 100, Y = (600 - 280) / 2 = 160.
            if (mc_strategiesScrollPane.Content.Height <= mask.Height + 15)
            {
                mc_arrowTop.Visible = false;
                mc_arrowBottom.Visible = false;
                mc_strategiesScrollPane.IsLocked = true;

                if (mc_strategiesScrollPane.Content.Height + 180 < mask.Height)
                {
                    float diff = mask.Height - (mc_strategiesScrollPane.Content.Height + 180);
                    diff *= 0.5f;

                    mc_strategiesScrollPane.Content.Y = diff;
                }
                return;
            }

            // targetFinalY is how far the content can move up. For example, content 500 high in a
            // 230 viewport gives 270. At Y = 0 the top arrow shows and the bottom hides; at Y =
            // -270 the top hides and the bottom shows. The 5-unit margins keep an arrow from
            // flickering at either end.
            float targetFinalY = mc_strategiesScrollPane.Content.Height - mask.Height;

            mc_arrowTop.Visible = mc_strategiesScrollPane.Content.Y > -targetFinalY + 5;
            mc_arrowBottom.Visible = mc_strategiesScrollPane.Content.Y < -5;
        }

        private void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Steps to the next Difficulty value and wraps from Hell back to Normal. Both the
            // labels and the drop tables are then rebuilt for the new value.
            CoopDifficulty = CoopDifficulty == Difficulty.Hell ? Difficulty.Normal : (CoopDifficulty + 1);
            RefreshDifficultyData();
            RefreshDropInfo();
        }

        private void RewardsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The pop-up is built from the drop table cached by the last RefreshDropInfo, so it
            // always matches the difficulty shown.
            DropInfosPopUp popUp = new DropInfosPopUp(DropTableVo);
            popUp.Name = "ui_dropInfos";
            popUp.AssetGemsTF.StringID = "menu.lootinfo_other_loot";
            Root.LayerPopUps.AddChild(popUp);
            popUp.Show();
        }

        private void StrategyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Push(typeof(CoopStrategyPopUp));
        }

        private void LeaderboardTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Opens the leaderboards in co-op event mode; which board is shown is decided by that
            // menu.
            MenuStack.Push(typeof(Leaderboards.Leaderboards), new LeaderboardParams()
            {
                LeaderboardType = LeaderboardType.CoopEvent
            });
        }

        private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The expiry timer is killed before any check, including when a check below returns
            // early. Because OnFocusIn only schedules when the field is null, the timer is created
            // again the next time the menu gains focus.
            if (tween_eventEndTimer != null)
            {
                tween_eventEndTimer.Kill(false);
                tween_eventEndTimer = null;
            }

            // The comparison with false is true only when the profile exists and reports no active
            // event. A null profile makes the left side null, so this check does not stop it.
            if (Root.Profile?.IsCOOPBossEventActive() == false)
            {
                Root.GetControl<GenericAlert>().Alert("coop.error_event_expired_body", "coop.error_event_expired_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                return;
            }

            // Both failures share one alert: the battle rating below the difficulty minimum, or no
            // champion usable for co-op at this difficulty.
            if (!HasRequiredBattleRating || !Root.GetBridge<InventoryBridge>().HasAnyCoopAvailableChampion(CoopDifficulty))
            {
                Root.GetControl<GenericAlert>().Alert("coop.coop_warning_battlerating_body", "coop.coop_warning_battlerating_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                return;
            }

            // The checks run in a fixed order: event, rating, champion inventory, then gear
            // inventory. The first one that fails shows its alert and stops the battle.
            if (Root.Profile.Heroes.Count >= Root.Profile.MaxHeroes)
            {
                Root.ChampionInventoryFullAlert();
                return;
            }

            if (Root.Profile.UnequippedGearCount >= Root.Profile.MaxGear)
            {
                Root.GearInventoryFullAlert();
                return;
            }

            // The bridge mode is set before the lobby is pushed, so the lobby starts in co-op mode
            // with the chosen difficulty.
            Root.GetBridge<MultiplayerBridge>().Mode = MultiplayerModes.CoopMode;
            MenuStack.Push(typeof(MobaLobby), new MultiplayerParams(GameMode.COOP, CoopDifficulty, LobbyType.Coop));
        }

        private DisplayObject SummonedAddsItemCreationHandler(int itemIndex, object[] args)
        {
            // The index stays within range because OnFocusIn caps the item count at the list size
            // and 4. Past the end, ElementAtOrDefault would give null, and so would the preview
            // lookup when the bridge is missing.
            string summonedChampionId = CoopEvent.SummonedAddsHeroId.ElementAtOrDefault(itemIndex);
            ChampionVO championData = Root.GetBridge<InventoryBridge>()?.GetPreviewChampion(summonedChampionId);

            ChampionPortraitBase summonedChampion = new ChampionPortraitBase()
            {
                Name = "item_" + itemIndex,
                X = 150 * itemIndex,
                ChampionVO = championData
            };

            summonedChampion.ScaleX = summonedChampion.ScaleY = 0.5f;
            summonedChampion.UseTouchHold = true;
            summonedChampion.UseTouchTap = true;
            return summonedChampion;
        }

        /// <summary>
        /// Rebuilds the scroll content from scratch: each strategy becomes a holder with the
        /// localized text and a bullet dot, and holders stack by text height plus 20. For example,
        /// texts 70 and 35 high put items at Y 0 and 90, leaving the offset at 145.
        /// </summary>
        private void RefreshStrategyData()
        {
            float itemOffsetY = 0;
            mc_strategiesScrollPane.Content.RemoveAllChildren();

            for (int i = 0; i < CoopEvent.BossWeeklyStrategyStringId.Count; i++)
            {
                Sprite holder = new Sprite();
                holder.Name = "item_" + i;
                holder.X = 0;
                holder.Y = itemOffsetY;

                TextBase mc_strategy = new TextBase();
                mc_strategy.Width = 575;
                mc_strategy.FontName = "Roboto";
                mc_strategy.FontSize = 30;
                mc_strategy.TextColor = 0x9698F4;
                mc_strategy.Align = TextFormatAlign.LEFT;
                mc_strategy.VAlign = TextFormatVAlign.MIDDLE;
                mc_strategy.AntiSpillType = AntiSpillType.SHOW_NONE;
                mc_strategy.Multiline = true;
                mc_strategy.Text = LocalizationManager.FromStringID(CoopEvent.BossWeeklyStrategyStringId.ElementAtOrDefault(i));
                holder.AddChild(mc_strategy);

                BitmapBase mc_dot = new BitmapBase(menuCoop.coop_strategy_dot);
                mc_dot.Name = "mc_dot";
                mc_dot.X = -20;
                mc_dot.Y = 18;
                holder.AddChild(mc_dot);

                mc_strategiesScrollPane.Content.AddChild(holder);
                itemOffsetY += mc_strategy.TextHeight + 20;
            }

            // The invisible fill is sized to the total stacked height, 145 in the example above.
            mc_strategiesScrollFill.Height = itemOffsetY;
        }

        private void RefreshDifficultyData()
        {
            // The minimum rating for the difficulty sets both the displayed amount and
            // HasRequiredBattleRating. The amount is shown in red (0xF63535) when the profile
            // falls short.
            mc_battleRating.BattleRatingAmount = CoopEvent.GetMinBR(CoopDifficulty);
            HasRequiredBattleRating = Root.Profile.HasMinimumBattleRating(mc_battleRating.BattleRatingAmount);
            mc_battleRating.Textfield.TextColor = HasRequiredBattleRating ? mc_battleRating.DefaultTextColor : 0xF63535;

            // Default capacity text; Normal replaces it below with the plus-bots variant.
            tf_capacity.Text = LocalizationManager.ParseStringID("coop.coop_capacity", CoopEvent.GetCapacity(CoopDifficulty));

            // Each case sets the button label and image and the two-line rewards title (weekly
            // rewards, a break, then the difficulty name). A value outside these three cases
            // leaves them as they were.
            switch (CoopDifficulty)
            {
                case Difficulty.Normal:
                    btn_difficulty.LabelID = "menu.adventure_difficulty_epic";
                    tf_rewardsLabel.Text = LocalizationManager.FromStringID("coop.coop_weekly_rewards") + "<br>" + LocalizationManager.FromStringID("menu.adventure_difficulty_epic");
                    btn_difficulty.AssetBackground.Img = menuWorldMap_v2.worldmap_btn_difficulty_normal;
                    tf_capacity.Text = LocalizationManager.ParseStringID("coop.coop_capacity_plus_bots", CoopEvent.GetCapacity(CoopDifficulty));
                    break;

                case Difficulty.Hard:
                    btn_difficulty.LabelID = "menu.adventure_difficulty_legendary";
                    tf_rewardsLabel.Text = LocalizationManager.FromStringID("coop.coop_weekly_rewards") + "<br>" + LocalizationManager.FromStringID("menu.adventure_difficulty_legendary");
                    btn_difficulty.AssetBackground.Img = menuWorldMap_v2.worldmap_btn_difficulty_hard;
                    break;
                case Difficulty.Hell:
                    btn_difficulty.LabelID = "menu.adventure_difficulty_nightmare";
                    tf_rewardsLabel.Text = LocalizationManager.FromStringID("coop.coop_weekly_rewards") + "<br>" + LocalizationManager.FromStringID("menu.adventure_difficulty_nightmare");
                    btn_difficulty.AssetBackground.Img = menuWorldMap_v2.worldmap_btn_difficulty_nightmare;
                    break;
            }
        }

        private void RefreshDropInfo()
        {
            // Fetches the drop table for the co-op level with fixed arguments "1" and an empty
            // string at the current difficulty; the rewards pop-up reads it later.
            DropTableVo = Root.GetBridge<GameplayBridge>().GetDropTableInfo(LevelType.Coop, "1", "", CoopDifficulty);

            // Both lists are replaced, never appended to, so switching difficulty drops the
            // previous difficulty's rows.
            ReceivedRewards = new List<RewardVO>();
            RewardLimits = new List<RewardVO>();

            var diffStr = CoopDifficulty.ToString();
            List<LevelRewardData> totalCurrencyRewards = null;
            {
                totalCurrencyRewards = new List<LevelRewardData>();
                // Earned currency is kept per currency and keyed by the difficulty's enum name.
                // Only currencies with an entry for the current name become rewards here.
                Root.Profile.CoopCurrencyReceivedThisEvent.ForEach(x =>
                {
                    if (x.Value.ContainsKey(diffStr))
                        totalCurrencyRewards.Add(new CurrencyReward(x.Key, x.Value[diffStr], Game.Tracking.IncomeSource.COOP));
                });
            }

            // Every currency limit for the difficulty becomes one row. Earned currencies without a
            // limit are kept in ReceivedRewards but get no row of their own.
            IList<CurrencyLimit> currencyLimits = Stage.World.GetGlobalComponent<MissionComponent>().GetCoopCurrencyLimits(CoopDifficulty);

            foreach (CurrencyLimit cl in currencyLimits)
            {

                RewardVO limit = new RewardVO(
                    new CurrencyReward()
                    {
                        Id = cl.Currency,
                        Amount = cl.Limit
                    },
                     Root.GetBridge<InventoryBridge>());

                RewardLimits.Add(limit);

            }

            foreach (var reward in totalCurrencyRewards)
            {
                RewardVO rewardVO = new RewardVO(reward, Root.GetBridge<InventoryBridge>());

                ReceivedRewards.Add(rewardVO);
            }

            // The item count is set only after both lists are complete, because the row handler
            // indexes RewardLimits and searches ReceivedRewards.
            list_rewards.ItemCount = RewardLimits.Count;
        }
    }
}
