/*
 * Runs the champion-pick screen for multiplayer lobbies and switches its layout and rules between
 * the MOBA and co-op game modes. Init builds every control once; RegisterFocusedListeners and
 * UnregisterFocusedListeners wire and unwire them as the menu gains and loses focus. On the first
 * focus, OnFocusIn loads the champion list through RefreshData and asks MultiplayerBridge for room
 * info with RoomInfoCallback. That callback is the main sync point: it updates the timer, the MOBA
 * launch countdown, the leader state, bot reservations and the team loadout from PlayersUserTeam.
 * Selection state is shared through Champions, list_champions.SelectedIndex, BotUniqueIDs,
 * TeamLeaderId and several flags that later callbacks read.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Social.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Coop.Controls;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.SOLO.Adventure.Controls;
using UserInterface.Menus.TeamSelection;
using UserInterface.Utilities;

using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Events;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
#endregion

namespace UserInterface.Menus.MOBA
{
    [ FastAccess(RootMeta = "[UserInterface.dll]UserInterface.Menus.MOBA.MobaChampionSelection") ]
    public class MobaChampionSelection : MenuBase
    {
        #region Variables

        /// <summary>
        /// Stays null until RoomInfoCallback has run once. After that it holds the host status from
        /// the previous callback, so a change from false to true can be detected as a promotion.
        /// </summary>
        [ FastAccess] private bool? _isCurrentHost;

        /// <summary>
        /// Becomes true after the first RefreshLoadout. LoadoutItemTapHandler ignores taps until
        /// then, because the slots hold no player data before it.
        /// </summary>
        [ FastAccess] private bool _isLoadoutUpdated;

        /// <summary>
        /// Ensures RefreshDisplay runs once the room is known, whether OnFocusIn or the first
        /// RoomInfoCallback sees the room first.
        /// </summary>
        [ FastAccess] private bool _isDisplayUpdated;

        [ FastAccess] private InventoryBridge _inventoryBridge;

        [ FastAccess] private AnimationBridge _animationBridge;

        /// <summary>
        /// The bridge whose MultiplayerGameMode, CurrentRoom, CurrentPlayer and PlayersUserTeam
        /// drive almost every decision in this menu.
        /// </summary>
        [ FastAccess] private MultiplayerBridge _multiplayerBridge;

        // Champion list creation callback constants for tabs
        private const int IDX_FRIENDS = 0;

        /// <summary>
        /// Index 0 labels the champions tab and index 1 the friends tab in TabsItemCreationHandler;
        /// TabsItemSelectHandler switches panels on the same indexes.
        /// </summary>
        private const int IDX_GUILD = 1;

        // Tween constants
        private const int TWEEN_TAG_COUNTDOWN_LOOP = 2007091412;

        /// <summary>
        /// Tags group related tweens so OnPop and each countdown step can kill them together with
        /// TweenMax.KillAllByTag. The loop tag drives the once-per-second ticks; the other tag
        /// marks the per-number animations.
        /// </summary>
        private const int TWEEN_TAG_COUNTDOWN = 2007091312;

        /// <summary>
        /// The number the next countdown tick will show. A value of -1 means no countdown is
        /// running, and OnPlayCountdownAnimation does nothing while it is -1.
        /// </summary>
        private int _countdownValue = -1;

        /// <summary>
        /// The last stage position seen while dragging the champion model. StageTouchMoveHandler
        /// uses it to compute the horizontal delta between moves.
        /// </summary>
        private Ixtarex.Engine.Vector2 _modelLastPos;

        /// <summary>
        /// Makes sure the MOBA Launching state starts the countdown only once, even when
        /// RoomInfoCallback runs again during Launching.
        /// </summary>
        private bool finalCountdownStarted;

        /// <summary>
        /// Set when the player's ready state or launch is seen. The next RoomInfoCallback then
        /// calls RefreshPlayerChampionSelection to bring the list selection in line with the
        /// server's pick.
        /// </summary>
        private bool needCharacterRefresh;

        #endregion

        #region Properties

        /// <summary>
        /// The champion data behind list_champions; an item at index i shows Champions[i].
        /// RefreshData rebuilds it, and ContextualAddBot passes it to the bot popup.
        /// </summary>
        public List<ChampionVO> Champions { get; private set; }

        /// <summary>
        /// Caches the universe VFX path last spawned by SpawnCharacter, so the VFX is reloaded only
        /// when the path changes.
        /// </summary>
        public string BackgroundVFXPath { get; private set; }

        /// <summary>
        /// FedId of the team member flagged IsSelectedLeader, refreshed on every RoomInfoCallback;
        /// null when nobody is leader.
        /// </summary>
        public string TeamLeaderId { get; set; }

        /// <summary>
        /// Number of team members who are ready and have picked a champion with a leader skill.
        /// RefreshLeaderSkill enables the leader button only when this is above 1.
        /// </summary>
        public int TotalLeaders { get; set; }

        public int SelectedUniqueID { get; set; }

        /// <summary>
        /// UniqueIDs of champions picked by bots in the room. A co-op champion whose ID is in this
        /// list is grayed out and locked for the local player, and it is reserved in the add-bot
        /// popup.
        /// </summary>
        public List<int> BotUniqueIDs { get; set; } = new List<int>();

        /// <summary>
        /// Null-safe path to the matchmaking component. Listener registration is skipped when Stage
        /// or World has none.
        /// </summary>
        private GameMatchmakingComponent GameMatchmaking => Stage?.World?.GameMatchmaking();

        /// <summary>
        /// The MOBA inventory query passes hasDuplicates true; the co-op query below passes null.
        /// The other filter values are the same for both.
        /// </summary>
        public ChampionFilter MobaChampionFilter { get; set; } = new ChampionFilter(isUnlocked: -1, hasClan: -1, team: null,
            isUnawakened: true, hasDuplicates: true, isMobaCompatible: true, isTrueForm : true);

        public ChampionFilter CoopChampionFilter { get; set; } = new ChampionFilter(isUnlocked: -1, hasClan: -1, team: null,
            isUnawakened: true, hasDuplicates: null, isMobaCompatible: true, isTrueForm : true);

        #endregion

        #region Components

        // Champion selection region
        private ContextualPopup mc_contextualPopup;
        private Sprite mc_friendsHolder;
        private TextBase tf_online;
        private TextBase tf_selectionLabel;
        private ListBase list_filterTabs;
        private ScrollableListBase list_friends;
        private Sprite mc_championsHolder;
        private TimerText tf_timeLimit;
        private ListBase list_tabs;
        private ScrollableListBase list_champions;

        /// <summary>
        /// Shows one slot per team member. RefreshLoadout fills and clears its slots, and
        /// IsAlreadyInLoadout scans them for duplicate picks.
        /// </summary>
        private MobaChampionSelectionLoadoutList list_loadout;

        // Buttons region
        private SimpleButton btn_coopStrategyInfos;

        // Leader region
        private Sprite mc_leaderHolder;
        private SimpleButton btn_leader;
        private TextBase tf_leaderSkillLabel;
        private TextBase tf_leaderSkillValue;

        // Ready region
        private TextBase tf_warning;
        private SimpleButton btn_ready;
        private SimpleButton btn_startMatch;

        // Model region
        private Sprite mc_modelHitzone;

        // Countdown region
        private TextBase tf_countdown;
        private Sprite mc_countdownHolder;
        private TextBase tf_countdownBg;
        private Sprite mc_countdownDecoHolder;
        private TextBase tf_countdownDeco;

        /// <summary>
        /// The add/edit bot popup, created by ContextualAddBot and attached to Root.LayerPopUps. It
        /// is dropped in AddBotCallback and removed from its parent in OnPop.
        /// </summary>
        private CoopAddBot mc_coopAddBotPopUp;

        /// <summary>
        /// A subscription button shown only in MOBA, and only when the shop has a subscription
        /// item.
        /// </summary>
        private AdventureRoundButton btn_buff;

        #endregion

        #region Constructor

        /// <summary>
        /// Only sets menu identity and presentation; controls are created in Init.
        /// </summary>
        public MobaChampionSelection()
        {
            Name = "menu_mobaChampionSelection";
            TitleStrId = "menu.moba_champion_select_title";
            Mockup = "dh6_coop_championSelect.png";
            BackgroundType = BackgroundType.SeeThrough;
            ShowMinimizedChat = true;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Hardware back is blocked with a cannot-go-back notice in both lobby modes; any other
        /// mode falls through to the base behaviour.
        /// </summary>
        public override void OnBackKeyPress()
        {
            if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP ||
                _multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                MenuManager.ShowCannotGoBack();
                return;
            }
            base.OnBackKeyPress();
        }

        /// <summary>
        /// Builds the whole display tree once. Coordinates are in this menu's space, with the left
        /// side panel 575 wide starting at y 110. Bridges are fetched first because later handlers
        /// read them without null checks.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _animationBridge = Root.GetBridge<AnimationBridge>();
            _multiplayerBridge = Root.GetBridge<MultiplayerBridge>();

            // Side panel region
            var fillerMc = Utilities.Draw.DrawRectangle(0, 110, 575, 1052, 0x202642);
            fillerMc.Name = "mc_bg";
            AddChild(fillerMc);
            var borderMc = Utilities.Draw.DrawRectangle(573, 110, 3, 1052, 0x526EA9);
            borderMc.Name = "mc_border";
            AddChild(borderMc);

            var mc_arrow = new BitmapBase(Assets.menuHeroInventory.tab_frame_selection);
            mc_arrow.Name = "mc_arrow";
            mc_arrow.Center();
            mc_arrow.X = 583;
            mc_arrow.Y = 535;
            AddChild(mc_arrow);

            var mc_separator = new BitmapBase(Assets.menuPlayerProfile.playerProfile_separator02);
            mc_separator.Name = "mc_separator";
            mc_separator.X = 26;
            mc_separator.Y = 202;
            AddChild(mc_separator);

            //champs
            mc_championsHolder = new Sprite();
            mc_championsHolder.Name = "mc_championsHolder";
            mc_championsHolder.X = 0;
            mc_championsHolder.Y = 110;
            AddChild(mc_championsHolder);

            // The view bounds and hitbox match; the mask is larger on every side (x -20, width
            // 510) so portraits at the edges are not clipped while scrolling.
            var list_viewBounds = new Rectangle(0, -10, 450, 865);
            var list_hitbox = new Rectangle(0, -10, 450, 865);
            var list_maskRegion = new Rectangle(-20, -39, 510, 917);
            var listSettings = new ListSettings(new TopAlignedList(),
                typeof(MobaChampionSelectionChampionPortraitItem), list_viewBounds, list_hitbox, itemScale: 0.75f,
                columnSpacing: 3, topPadding: 21f, leftPadding: 31f);

            list_champions = new ScrollableListBase(listSettings);
            list_champions.Name = "list_champions";
            list_champions.X = 48;
            list_champions.Y = 140;
            // Selection sounds are turned off here. Each portrait instead gets sfx_ui_confirm in
            // ChampionsItemDataHandler.
            list_champions.SfxItemSelect = null;
            list_champions.SfxItemDeselect = null;
            list_champions.DeselectWhenSelected = false;
            // The create callback lets co-op mode swap in its own portrait type instead of the
            // type named in listSettings.
            list_champions.CreateItemFunction = ChampionItemCreateHandler;
            list_champions.AddMask(list_maskRegion);
            mc_championsHolder.AddChild(list_champions);

            // Friends list
            mc_friendsHolder = new Sprite();
            mc_friendsHolder.Name = "mc_friendsHolder";
            AddChild(mc_friendsHolder);

            tf_online = new TextBase();
            tf_online.Name = "tf_online";
            tf_online.X = 30;
            tf_online.Y = 230;
            tf_online.Width = 515;
            tf_online.FontName = "Roboto";
            tf_online.FontSize = 30;
            tf_online.TextColor = 0x9698F4;
            tf_online.Align = TextFormatAlign.Left;
            mc_friendsHolder.AddChild(tf_online);

            // view bounds is reused for the friends list with a different size; the champion list
            // has already received its own settings.
            list_viewBounds = new Rectangle(0, 0, 727, 826);
            list_friends = new ScrollableListBase(ListStrategies.ListVertically,
                typeof(MobaChampionSelectionPlayerItem), list_viewBounds, null, itemScale: 1f, columnSpacing: 1,
                topPadding: 23f, leftPadding: 0);

            list_friends.Name = "list_players";
            list_friends.X = 32;
            list_friends.Y = 220;
            list_friends.AddMask();
            mc_friendsHolder.AddChild(list_friends);

            //Friends - Guild Member buttons
            list_filterTabs = new ListBase();
            list_filterTabs.Name = "list_filterTabs";
            list_filterTabs.X = 240;
            list_filterTabs.Y = 136;
            list_filterTabs.SfxItemSelect = null;
            list_filterTabs.SfxItemTouchEnd = null;
            list_filterTabs.CreateItemFunction = FilterTabButtonCreateHandler;
            mc_friendsHolder.AddChild(list_filterTabs);

            // Tabs labels
            tf_selectionLabel = new TextBase();
            tf_selectionLabel.Name = "tf_selectionLabel";
            tf_selectionLabel.X = 28;
            tf_selectionLabel.Y = 160;
            tf_selectionLabel.Width = 210;
            tf_selectionLabel.FontName = "BebasNeue";
            tf_selectionLabel.FontSize = 50;
            tf_selectionLabel.TextColor = 0xEAECF6;
            tf_selectionLabel.Align = TextFormatAlign.Left;
            AddChild(tf_selectionLabel);

            // A bottom tab bar switching between the champion panel and the friends panel. It is
            // hidden in MOBA and shown in co-op by OnFocusIn.
            list_tabs = new ListBase();
            list_tabs.Name = "list_tabs";
            list_tabs.X = 0;
            list_tabs.Y = 1045;
            list_tabs.ScaleX = list_tabs.ScaleY = 0.95f;
            list_tabs.CreateItemFunction = TabsItemCreationHandler;
            AddChild(list_tabs);

            // The background and border are inserted at child indexes 0 and 1 so they sit below
            // the tab buttons created later.
            var filterTabFillerMc = Utilities.Draw.DrawRectangle(0, 0, 602, 315, 0x202642);
            filterTabFillerMc.Name = "mc_bg";
            list_tabs.AddChildAt(filterTabFillerMc, 0);
            var filterTabBorderMc = Utilities.Draw.DrawRectangle(0, 0, 605, 3, 0x526EA9);
            filterTabBorderMc.Name = "mc_border";
            list_tabs.AddChildAt(filterTabBorderMc, 1);

            // Time Limit
            tf_timeLimit = new TimerText();
            tf_timeLimit.Name = "tf_timeLimit";
            tf_timeLimit.IsRewinding = true;
            tf_timeLimit.Textfield.FontName = "BebasNeue";
            tf_timeLimit.Textfield.FontSize = 80;
            tf_timeLimit.Textfield.TextColor = 0xEAECF6;
            // Arabic gets right-aligned timer text; every other language is left-aligned.
            tf_timeLimit.Textfield.Align = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode
                ? TextFormatAlign.Right : TextFormatAlign.Left;

            tf_timeLimit.Textfield.Width = 450;
            tf_timeLimit.X = 600;
            tf_timeLimit.Y = 160;
            tf_timeLimit.Stop();
            tf_timeLimit.Visible = false;
            AddChild(tf_timeLimit);

            // CountDown
            mc_countdownHolder = new Sprite();
            mc_countdownHolder.Name = "mc_countdownHolder";
            mc_countdownHolder.MouseEnabled = false;
            mc_countdownHolder.MouseChildren = false;
            mc_countdownHolder.X = 1280;
            mc_countdownHolder.Y = 250;
            AddChild(mc_countdownHolder);
            tf_countdownBg = new TextBase();
            tf_countdownBg.Name = "tf_countdownBg";
            tf_countdownBg.X = -512;
            tf_countdownBg.Y = -6;
            tf_countdownBg.FontName = "LatinTitle";
            tf_countdownBg.FontSize = 200;
            tf_countdownBg.TextColor = 0xFFDBBB;
            tf_countdownBg.Width = 1024;
            tf_countdownBg.Filters = new[] { new GlowFilter(Color32.FromARGB(0xCCF6D5B6), 64, 32, 1, false) };
            tf_countdownBg.Alpha = 0;
            mc_countdownHolder.AddChild(tf_countdownBg);
            tf_countdown = new TextBase();
            tf_countdown.Name = "tf_countdown";
            tf_countdown.X = -512;
            tf_countdown.Y = -6;
            tf_countdown.FontName = "LatinTitle";
            tf_countdown.FontSize = 200;
            tf_countdown.TextColor = 0xFFDBBB;
            tf_countdown.Width = 1024;
            tf_countdown.Filters = new[] { new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48, 24, 1, false) };
            mc_countdownHolder.AddChild(tf_countdown);
            mc_countdownDecoHolder = new Sprite();
            mc_countdownDecoHolder.Name = "mc_countdownDecoHolder";
            mc_countdownDecoHolder.MouseEnabled = false;
            mc_countdownDecoHolder.MouseChildren = false;
            mc_countdownDecoHolder.X = 1280;
            mc_countdownDecoHolder.Y = 250;
            AddChild(mc_countdownDecoHolder);
            tf_countdownDeco = new TextBase();
            tf_countdownDeco.Name = "tf_countdownDeco";
            tf_countdownDeco.X = -512;
            tf_countdownDeco.Y = -6;
            tf_countdownDeco.FontName = "LatinTitle";
            tf_countdownDeco.FontSize = 200;
            tf_countdownDeco.TextColor = 0xFFDBBB;
            tf_countdownDeco.Width = 1024;
            tf_countdownDeco.Filters = new[] { new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48, 24, 1, false) };
            mc_countdownDecoHolder.AddChild(tf_countdownDeco);

            // Hitzones
            mc_modelHitzone = Utilities.Draw.DrawRectangle(800, 800, 0);
            mc_modelHitzone.Name = "mc_championHitzone";
            mc_modelHitzone.X = 900;
            mc_modelHitzone.Y = 150;
            mc_modelHitzone.Alpha = 0.0001f;
            AddChild(mc_modelHitzone);
            mc_modelHitzone.HitRect = mc_modelHitzone.GetBounds(this);

            // Loadout
            list_loadout = new MobaChampionSelectionLoadoutList();
            list_loadout.Name = "list_loadout";
            list_loadout.X = 1952;
            list_loadout.Y = 312;
            list_loadout.MouseChildren = true; // Allow to interact with items
            list_loadout.MouseEnabled = false; // Don't allow the list to interact
            AddChild(list_loadout);

            // Ready is shared by both modes. In MOBA it only confirms the pick. In co-op
            // ReadyTouchEnd toggles it between ready and not-ready and swaps its art and label.
            btn_ready = new SimpleButton(Assets.commonButton.btn_large_orange, scale: 0.74f);
            btn_ready.Name = "btn_ready";
            btn_ready.X = 1025;
            btn_ready.Y = 960;
            btn_ready.Textfield.Y = 64;
            btn_ready.LabelID = "menu.common_btn_ready";
            btn_ready.Textfield.Filters = TextColors.BasicShadow;
            AddChild(btn_ready);

            // Start match starts disabled. In co-op RoomInfoCallback enables it only for a full
            // room where everyone is ready, and RefreshDisplay shows it only to the room owner.
            btn_startMatch = new SimpleButton(Assets.commonButton.btn_large_orange, scale: 0.74f);
            btn_startMatch.Name = "btn_startMatch";
            btn_startMatch.X = 1630;
            btn_startMatch.Y = 1030;
            btn_startMatch.AssetBackground.ScaleX = btn_startMatch.AssetBackground.ScaleY = 0.75f;
            btn_startMatch.RefreshTextDisplay();
            btn_startMatch.Textfield.Y = 50;
            btn_startMatch.Textfield.Filters = TextColors.BasicShadow;
            btn_startMatch.LabelID = "menu.common_btn_battle";
            btn_startMatch.MouseEnabled = false;
            AddChild(btn_startMatch);

            // Starts hidden and with the active label; OnFocusIn switches it to the inactive label
            // and art when the player has no subscription boost.
            btn_buff = new AdventureRoundButton(Assets.menuWorldMap_v2.mobaPremiumButton);
            btn_buff.Name = "btn_buff";
            btn_buff.X = 700;
            btn_buff.Y = 1000;
            btn_buff.Textfield.X = -125;
            btn_buff.Textfield.Y = 72;
            btn_buff.Textfield.Width = 250;
            btn_buff.Textfield.FontSize = 25;
            btn_buff.Textfield.TextColor = 0xCADEFE;
            btn_buff.Textfield.AntiSpillType = AntiSpillType.Off;
            btn_buff.LabelID = "menu.moba_champion_select_subscription_active";
            btn_buff.AssetRedDot.X = 50;
            btn_buff.AssetRedDot.Y = -48;
            btn_buff.AssetRedDot.ScaleX = 0.95f;
            btn_buff.AssetRedDot.ScaleY = 0.95f;
            btn_buff.AssetRedDot.SetType(NewsIconType.New);
            btn_buff.mc_labelBackground.Height = 55;
            btn_buff.mc_labelBackground.Y = 48;
            btn_buff.ScaleX = 1.0f;
            btn_buff.ScaleY = 1.0f;
            btn_buff.Visible = false;
            
            AddChild(btn_buff);

            //warning
            tf_warning = new TextBase();
            tf_warning.Name = "tf_warning";
            tf_warning.FontName = "BebasNeue";
            tf_warning.FontSize = 50;
            tf_warning.Width = 1024;
            tf_warning.X = btn_ready.GetBounds(this).Center.X - 512; // TextBackground's setter will go off if we use the GetBounds function, thus the -512
            tf_warning.Y = 918;
            tf_warning.Filters = TextColors.BasicShadow;
            tf_warning.StringID = "hud.mobahud_character_selection_no_duplicate";
            tf_warning.Visible = false;
            AddChild(tf_warning);

            //Strategy button
            btn_coopStrategyInfos = new SimpleButton(Assets.commonButton.btn_large);
            btn_coopStrategyInfos.Name = "btn_coopStrategyInfos";
            btn_coopStrategyInfos.X = 615;
            btn_coopStrategyInfos.Y = 880;
            btn_coopStrategyInfos.AssetBackground.ScaleX = btn_coopStrategyInfos.AssetBackground.ScaleY = 0.85f;
            btn_coopStrategyInfos.RefreshTextDisplay();
            btn_coopStrategyInfos.LabelID = "coop.coop_strategy_infos";
            AddChild(btn_coopStrategyInfos);

            // Leader selection
            mc_leaderHolder = new Sprite();
            mc_leaderHolder.Name = "mc_leaderHolder";
            mc_leaderHolder.X = 595;
            mc_leaderHolder.Y = 985;
            AddChild(mc_leaderHolder);

            // Labels
            tf_leaderSkillValue = new TextBase();
            tf_leaderSkillValue.Name = "tf_leaderSkillValue";
            tf_leaderSkillValue.Width = 520;
            tf_leaderSkillValue.Height = 100;
            tf_leaderSkillValue.X = 151;
            tf_leaderSkillValue.Y = 70;
            tf_leaderSkillValue.FontName = "Roboto";
            tf_leaderSkillValue.FontSize = 30;
            tf_leaderSkillValue.TextColor = 0xD0D6F5;
            tf_leaderSkillValue.Align = TextFormatAlign.Left;
            tf_leaderSkillValue.VAlign = TextFormatVAlign.Top;
            tf_leaderSkillValue.UseDefaultShadow = false;
            tf_leaderSkillValue.IsUpperCase = false;
            tf_leaderSkillValue.Multiline = true;
            tf_leaderSkillValue.StringID = "menu.common_no_leader_trait";
            mc_leaderHolder.AddChild(tf_leaderSkillValue);
            tf_leaderSkillLabel = new TextBase();
            tf_leaderSkillLabel.Name = "tf_leaderSkillLabel";
            tf_leaderSkillLabel.Width = 520;
            tf_leaderSkillLabel.X = 150;
            tf_leaderSkillLabel.Y = 42;
            tf_leaderSkillLabel.Align = TextFormatAlign.Left;
            tf_leaderSkillLabel.FontName = "BebasNeue";
            tf_leaderSkillLabel.FontSize = 50;
            tf_leaderSkillLabel.TextColor = 0xEAECF6;
            tf_leaderSkillLabel.UseDefaultShadow = false;
            tf_leaderSkillLabel.IsUpperCase = true;
            tf_leaderSkillLabel.StringID = "menu.common_leader_trait";
            mc_leaderHolder.AddChild(tf_leaderSkillLabel);

            // btn_leader
            btn_leader = new SimpleButton(Assets.commonButton.btn_square_small);
            btn_leader.Name = "btn_leader";
            btn_leader.X = 20;
            btn_leader.Y = 10;
            mc_leaderHolder.AddChild(btn_leader);
            var leaderBmp = new BitmapBase(Assets.menuTeamSelection.icon_btn_leader);
            leaderBmp.Name = "mc_icon";
            leaderBmp.ScaleX = leaderBmp.ScaleY = 1.5f;
            // The icon is centred on the button's unscaled size; the button is scaled to 0.85 only
            // afterwards, so the icon scales with it.
            leaderBmp.X = btn_leader.Width * 0.5f;
            leaderBmp.Y = btn_leader.Height * 0.5f;
            leaderBmp.Center();
            btn_leader.ScaleX = btn_leader.ScaleY = 0.85f;
            btn_leader.Content.AddChild(leaderBmp);

            // Popup buttons
            mc_contextualPopup = new ContextualPopup();
            mc_contextualPopup.Name = "mc_contextualPopUp";
            mc_contextualPopup.X = 1480;
            mc_contextualPopup.Visible = false;
            AddChild(mc_contextualPopup);
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// Every subscription here has a matching removal in UnregisterFocusedListeners. Keep the
        /// two lists in step, or handlers will fire twice or after the menu loses focus.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_ready.TouchEnd += ReadyTouchEnd;
            btn_startMatch.TouchEnd += StartMatchTouchEndHandler;
            btn_leader.TouchEnd += LeaderTouchEndHandler;
            btn_coopStrategyInfos.TouchEnd += StrategyTouchEndHandler;
            btn_buff.TouchEnd += BuffTouchEndHandler;
            mc_modelHitzone.TouchBegin += ModelTouchBeginHandler;
            mc_modelHitzone.TouchTap += ModelTouchTapHandler;

            list_champions.ItemData += ChampionsItemDataHandler;
            list_champions.ItemSelect += ChampionsItemSelectHandler;
            list_champions.ItemDeselect += ChampionsItemDeselectHandler;

            list_filterTabs.ItemSelect += FilterTabButtonSelectHandler;
            list_filterTabs.ItemDeselect += FilterTabButtonDeselectHandler;

            list_friends.ItemData += FriendsItemDataHandler;
            list_friends.ItemTap += FriendsItemTapHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectHandler;

            list_loadout.ItemTap += LoadoutItemTapHandler;

            if (GameMatchmaking != null)
            {
                GameMatchmaking.LobbyRoomChanged += LobbyRoomChanged;
                GameMatchmaking.UserLobbyStateChanged += GameMatchmaking_UserLobbyStateChanged;
            }

            // This call, and the matching removal, assume Stage and Stage.World are present
            // whenever focus changes.
            Stage.World.GetGlobalComponent<GameHolosSessionsComponent>().OnlineStatusChanged += OnOnlineStatusChanged;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_ready.TouchEnd -= ReadyTouchEnd;
            btn_startMatch.TouchEnd -= StartMatchTouchEndHandler;
            btn_leader.TouchEnd -= LeaderTouchEndHandler;
            btn_coopStrategyInfos.TouchEnd -= StrategyTouchEndHandler;
            btn_buff.TouchEnd -= BuffTouchEndHandler;
            mc_modelHitzone.TouchBegin -= ModelTouchBeginHandler;
            mc_modelHitzone.TouchTap -= ModelTouchTapHandler;

            list_champions.ItemData -= ChampionsItemDataHandler;
            list_champions.ItemSelect -= ChampionsItemSelectHandler;
            list_champions.ItemDeselect -= ChampionsItemDeselectHandler;

            list_filterTabs.ItemSelect -= FilterTabButtonSelectHandler;
            list_filterTabs.ItemDeselect -= FilterTabButtonDeselectHandler;

            list_friends.ItemData -= FriendsItemDataHandler;
            list_friends.ItemTap -= FriendsItemTapHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectHandler;

            list_loadout.ItemTap -= LoadoutItemTapHandler;

            // Stage drag handlers are added only during a model drag by ModelTouchBeginHandler.
            // They are removed here as well, so losing focus mid-drag leaves nothing attached.
            Stage.TouchMove -= StageTouchMoveHandler;
            Stage.TouchEnd -= StageTouchEndHandler;

            // Unregister from events
            if (GameMatchmaking != null)
            {
                GameMatchmaking.LobbyRoomChanged -= LobbyRoomChanged;
                GameMatchmaking.UserLobbyStateChanged -= GameMatchmaking_UserLobbyStateChanged;
            }

            Stage.World.GetGlobalComponent<GameHolosSessionsComponent>().OnlineStatusChanged -= OnOnlineStatusChanged;
        }

        /// <summary>
        /// Sets the freemium bar for the current mode. MOBA shows Soft, Hard and Pvp currencies and
        /// no energy. Co-op shows Soft and Hard plus Energy.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            FreemiumDisplayType = _multiplayerBridge.MultiplayerGameMode == GameMode.MOBA
                ? FreemiumDisplayType.MobaChampionSelection
                : FreemiumDisplayType.CoopChampionSelection;

            Currencies = _multiplayerBridge.MultiplayerGameMode == GameMode.MOBA
                ? (new[] { "Soft", "Hard", "Pvp" }).ToList()
                : (new[] { "Soft", "Hard" }).ToList();

            Energies = _multiplayerBridge.MultiplayerGameMode == GameMode.MOBA
                ? new List<string>()
                : (new[] { "Energy" }).ToList();
        }

        /// <summary>
        /// Tears down everything this menu started: the bot popup, the character-select music
        /// (replaced by the adventure loading music), the chat mode, the timer and all countdown
        /// tweens.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
            //hack to properly fix the "previous sub-menu displays before fading ends" issue
            if (mc_coopAddBotPopUp != null)
            {
                mc_coopAddBotPopUp.Parent?.RemoveChild(mc_coopAddBotPopUp);
                mc_coopAddBotPopUp = null;
            }

            Root.GetBridge<SoundBridge>().SetMusicState("outro");
            Root.GetBridge<SoundBridge>().StopMusic("m_ui_moba_character_select");
            Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_ui_adventure_mode");

            Root.GetBridge<ChatBridge>().ChatGameMode = ChatGameMode.Default;

            tf_timeLimit.Stop();

            TweenMax.KillAllByTag(TWEEN_TAG_COUNTDOWN_LOOP);
            TweenMax.KillAllByTag(TWEEN_TAG_COUNTDOWN);

            // When a LaunchMobaActionPhase throbber transaction is open, ending it is the only
            // step taken. Otherwise the multiplayer bridge releases its listeners.
            if (Root.GetControl<Throbber>().KeyStack.ContainsKey("LaunchMobaActionPhase"))
            {
                Root.GetControl<Throbber>().TransactionEnd("LaunchMobaActionPhase");
            }
            else
            {
                _multiplayerBridge.ReleaseListeners();
            }
        }

        /// <summary>
        /// Runs on every focus gain, but the data setup inside the IsDataUpToDate block runs only
        /// once per data invalidation. Returning popups therefore do not reload the champion list
        /// or restart the music.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Everything below needs the meta root; any other root gets only the base focus
            // handling.
            if (!(Root is RootMeta))
            {
                return;
            }

            Root.GetControl<FreemiumBar>().Alpha = 1;
            _animationBridge.SetCurrentRoom(RoomTypes.MobaChampionSelection);
            _animationBridge.Room.BackgroundType = MainMenuRoomComponent.RoomBackgroundType.Default;
            _animationBridge.Room.ChangeBackgroundScene("default");

            mc_countdownDecoHolder.Visible = false;
            mc_countdownHolder.Visible = false;

            // The room may not be known yet on first focus. In that case RoomInfoCallback calls
            // RefreshDisplay later, and _isDisplayUpdated keeps it from running twice.
            if (_multiplayerBridge.CurrentRoom != null)
            {
                RefreshDisplay();
                _isDisplayUpdated = true;
            }

            if (!IsDataUpToDate)
            {
                // Co-op shortens the champion list's view bounds from 865 to 810 in height,
                // leaving room for the bottom tab bar.
                if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
                {
                    list_champions.Setting.ViewBounds = new Rectangle(0, -10, 450, 810);
                    list_champions.RefreshSettings();
                }

                // The flag is set before the refresh calls, so a focus event that arrives during
                // them does not run the setup again.
                IsDataUpToDate = true;

                RefreshData();
                RefreshLeaderSkill();
                Root.ActiveGameMode = RootManager.MenuGameMode.Moba;

                if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
                {
                    Root.GetBridge<ChatBridge>().ChatGameMode = ChatGameMode.MOBA;
                    GameplayBridge.LevelType = LevelType.Moba;
                    list_tabs.Visible = false;

                    var lstPlayerBoost = Root.GetBridge<PlayerProfileBridge>().GetAllBoost();
                    var subscriptionBoost = new List<PlayerBoost>();

                    // Only boosts of type AllMobaChampionsAvailable count as a subscription; any
                    // other boost type is ignored here and in BuffTouchEndHandler.
                    foreach (PlayerStatBoostModifier item in lstPlayerBoost)
                    {
                        switch (item.Type)
                        {
                            case PlayerStats.Type.AllMobaChampionsAvailable:
                                subscriptionBoost.Add(item);
                                break;
                        }
                    }

                    // With no subscription boost, the subscription button switches to its inactive
                    // label and image.
                    if (subscriptionBoost.Count == 0)
                    {
                        btn_buff.LabelID = "menu.moba_champion_select_subscription_inactive";
                        btn_buff.AssetBackground.Img = Assets.menuWorldMap_v2.mobaPremiumButton_off;
                    }

                    // Visibility depends only on the shop offering a subscription item; a missing
                    // CRM or user component counts as none.
                    btn_buff.Visible = (Ixtarex.Engine.GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>()
                                                        ?.IsThereASubscriptionItemInTheShop() ?? false);
                }
                else if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
                {
                    Root.GetBridge<ChatBridge>().ChatGameMode = ChatGameMode.Coop;
                    GameplayBridge.LevelType = LevelType.Coop;
                    list_tabs.Visible = true;
                }


                // Two tabs (champions at index 0, friends at index 1). Selecting index 0 fires
                // TabsItemSelectHandler, which shows the champion panel first.
                list_tabs.ItemCount = 2; // Champions, Friends
                list_tabs.SelectedIndex = 0;

                // The room info answer arrives in RoomInfoCallback, which sets up the timer,
                // loadout, leader and bot state.
                _multiplayerBridge.GetRoomInfoRequest(RoomInfoCallback);

                Root.GetBridge<SoundBridge>().StopLoadingMusic();
                Root.GetBridge<SoundBridge>().PlayMusic("m_ui_moba_character_select");


                // Shows the champion that RefreshData auto-selected above, so the model matches
                // the list on entry.
                SpawnCharacter();
            }

            // These are assigned on every focus gain, so the freemium bar's back and home buttons
            // point at this menu again after another menu has replaced them.
            Root.GetControl<FreemiumBar>().OnBackPressed = OnBackPressed;
            Root.GetControl<FreemiumBar>().OnHomePressed = OnHomePressed;
        }

        /// <summary>
        /// Popups leave the 3D room alone. Any other next menu clears VO, removes the model from
        /// slot 0 and moves the room on with a Victory animation.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);

            // If we don't go into a popup
            if (!(MenuStack.TargetMenu is PopUpMenu))
            {
                Root.GetBridge<SoundBridge>().StopVOSFX();
                _animationBridge.UnspawnCharacterAt(0);
                _animationBridge.SetCurrentRoom(RoomTypes.MobaChampionSelection, false);
                _animationBridge.PlayAnimationAt(MorphemeMessage.Victory, 0);
            }
        }

        /// <summary>
        /// In MOBA the freemium back button does nothing. In co-op it asks for exit confirmation
        /// and passes back as the alert parameter, which ExitMenuConfirmation reads.
        /// </summary>
        private void OnBackPressed()
        {
            if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                return;
            }

            Root.GetControl<GenericAlert>().Alert("coop.coop_warning_exit_menu_body",
                "coop.coop_warning_exit_menu_title",
                "menu.common_btn_ok", "menu.common_btn_cancel", ExitMenuConfirmation, true,
                false, null, "back", true);
        }

        /// <summary>
        /// Same as OnBackPressed, but passes home, so confirming returns to the root menu rather
        /// than to CoopMain.
        /// </summary>
        private void OnHomePressed()
        {
            if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                return;
            }

            Root.GetControl<GenericAlert>().Alert("coop.coop_warning_exit_menu_body",
                "coop.coop_warning_exit_menu_title",
                "menu.common_btn_ok", "menu.common_btn_cancel", ExitMenuConfirmation, true,
                false, null, "home", true);
        }

        /// <summary>
        /// On confirm, leaves the multiplayer lobby and then pops menus. With the back parameter
        /// and CoopMain in the stack, everything above CoopMain is popped. In every other case
        /// everything above the root class is popped, as long as Root is set.
        /// </summary>
        private void ExitMenuConfirmation(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                RootManager.RootInstance.GetBridge<MultiplayerBridge>().GameClientComponent.QuitMultiplayerLobby(true);
                if ((string) args.Params == "back" && MenuStack.GetMenuIndexInStack(typeof(UserInterface.Menus.Coop.CoopMain)) >= 0)
                {
                    RootManager.RootInstance.MenuStack.PopAllAbove(typeof(UserInterface.Menus.Coop.CoopMain));
                }
                else if (Root != null)
                {
                    RootManager.RootInstance.MenuStack.PopAllAbove(Root.RootClass);
                }
            }
        }

        #endregion

        #region Event Handlers

        #region Buttons

        /// <summary>
        /// Opens ActiveBuffPopUp with the player's subscription boosts. When there are none, the
        /// popup gets a fake expired entry and then has its title and description replaced for the
        /// inactive case.
        /// </summary>
        private void BuffTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var lstPlayerBoost = Root.GetBridge<PlayerProfileBridge>().GetAllBoost();
            var subscriptionBoost = new List<PlayerBoost>();

            foreach (PlayerStatBoostModifier item in lstPlayerBoost)
            {
                switch (item.Type)
                {
                    case PlayerStats.Type.AllMobaChampionsAvailable:
                        subscriptionBoost.Add(item);
                        break;
                }
            }

            if (subscriptionBoost.Count > 0)
            {
                var param = new ActiveBuffPopUpParam();
                param.PlayerBoosts = subscriptionBoost;
                MenuStack.Push(typeof(ActiveBuffPopUp), param);
            }
            else
            {
                // Push fake timed effect
                {
                    // With no subscription, an already expired subscription entry, set an hour
                    // before server time, gives the popup something to show as inactive.
                    var fakeTimedEffect = new PlayerStatBoostModifier();
                    fakeTimedEffect.Type = PlayerStats.Type.AllMobaChampionsAvailable;

                    fakeTimedEffect.Expiration = Ixtarex.Engine.GameApplication.Instance.World.GetWorldServerTime().AddHours(-1);
                    subscriptionBoost.Add(fakeTimedEffect);
                }
                // ready to push
                {
                    var param = new ActiveBuffPopUpParam();
                    param.PlayerBoosts = subscriptionBoost;
                    MenuStack.Push(typeof(ActiveBuffPopUp), param);
                    // The popup is looked up by type right after the push so its title can be
                    // changed; this relies on Push creating the menu right away.
                    MenuStack.GetMenuByType<ActiveBuffPopUp>().SetTitle("menu.moba_champion_select_popup_subscription_inactive_title");

                    // The shop advertisement text is used only when the shop actually has a
                    // subscription item to sell.
                    if (Ixtarex.Engine.GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>()
                                                        ?.IsThereASubscriptionItemInTheShop() ?? false)
                    {
                        MenuStack.GetMenuByType<ActiveBuffPopUp>().SetDesc("menu.moba_champion_select_popup_subscription_inactive_shop_ad");
                    }
                }
            }
        }

        #endregion

        #region Tabs

        /// <summary>
        /// Creates the two bottom tabs 290 pixels apart, so index 1 sits at x 290.
        /// </summary>
        private DisplayObject TabsItemCreationHandler(int itemIndex, params object[] args)
        {
            var item = new CommonTabButton();
            item.Name = "item_" + itemIndex;
            item.X = 290 * itemIndex;
            item.SfxTouchEnd = "sfx_ui_tabs";
            switch (itemIndex)
            {
                case IDX_FRIENDS:
                    item.LabelID = "menu.champions_title";
                    break;
                case IDX_GUILD:
                    item.LabelID = "menu.inbox_tab_friends";
                    break;
            }

            return item;
        }

        #endregion

        #region Filter Tabs

        /// <summary>
        /// Creates the friends and guild-member tabs 166 pixels apart. Each tab's hit bounds match
        /// its background art. Text width equals the background width so the label is centred on
        /// the tab.
        /// </summary>
        private DisplayObject FilterTabButtonCreateHandler(int itemIndex, params object[] args)
        {
            var item = new CommonTabButton(Assets.menuMoba.moba_partyRoom_tab_off, Assets.menuMoba.moba_partyRoom_tab_on);
            item.Name = "item_" + itemIndex;
            item.X = 166 * itemIndex;
            item.AssetBackground.X = 0;
            item.AssetBackground.Y = 0;
            item.AssetSelected.X = 0;
            item.AssetSelected.Y = 0;
            item.Textfield.X = 0;
            item.Textfield.Width = item.AssetBackground.Width;
            item.Textfield.FontSize = 35;
            item.SfxTouchEnd = "sfx_ui_tabs";
            item.HitBounds = item.AssetBackground.GetBounds(item);
            switch (itemIndex)
            {
                case 0:
                    item.LabelID = "menu.moba_lobby_friends";
                    break;
                case 1:
                    item.LabelID = "menu.moba_lobby_guild_members";
                    break;
            }

            return item;
        }

        /// <summary>
        /// Each filter tab change reloads the friends list with the matching count, so
        /// FriendsItemDataHandler reads from the matching source.
        /// </summary>
        private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
        {
            ((e.DisplayItem as CommonTabButton)).IsSelected = true;
            RefreshFriendData();
        }

        private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            ((e.DisplayItem as CommonTabButton)).IsSelected = false;
        }

        #endregion

        #region Champs

        /// <summary>
        /// Co-op gets CoopChampionPortraitListItem, scaled by hand with the list's item scale (0.75
        /// from Init), because this path skips the default creation. Any other mode falls back to
        /// the list's default item creation.
        /// </summary>
        private DisplayObject ChampionItemCreateHandler(int itemIndex, params object[] args)
        {
            if (_multiplayerBridge.Mode == MultiplayerModes.CoopMode)
            {
                var item = new CoopChampionPortraitListItem {Name = "item_" + itemIndex};
                item.ScaleX = item.ScaleY = list_champions.Setting.ItemScale;
                return item;
            }

            return list_champions.DefaultCreateItemFunction(itemIndex, args);
        }
        
        /// <summary>
        /// Binds Champions[ItemIndex] to a portrait. It also runs for already visible items through
        /// RefreshChampionBots, so all availability states are recomputed here each time.
        /// </summary>
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var vo = Champions.ElementAtOrDefault(e.ItemIndex);
            var item = (ChampionPortraitItem) e.DisplayItem;

            item.SfxTouchEnd = "sfx_ui_confirm";

            item.UseBitmapBase = true;
            item.UseMobaStat = _multiplayerBridge.MultiplayerGameMode == GameMode.MOBA;
            item.MobaIconVisible =
                _multiplayerBridge.MultiplayerGameMode == GameMode.MOBA && vo.IsMOBACompatible;

            // In co-op, a champion is grayed out if its co-op cooldown has not passed, a bot has
            // picked it, or its battle rating is under the active boss event's minimum for the
            // current difficulty. With no active boss event the minimum is null, and that
            // comparison is false.
            item.IsGrayedOut = _multiplayerBridge.MultiplayerGameMode == GameMode.COOP &&
                               (vo.CoopNextPossibleUse > Root.Profile.GetServerTime() ||
                                BotUniqueIDs?.Contains(vo.UniqueID) == true ||
                                vo.BattleRating <
                                Root.Profile.GetActiveCOOPBossEvent()?.GetMinBR(_multiplayerBridge.GameClientComponent
                                    .MultiplayerDifficulty));

            item.IsLocked = _multiplayerBridge.MultiplayerGameMode == GameMode.COOP &&
                            (vo.CoopNextPossibleUse > Root.Profile.GetServerTime() ||
                             BotUniqueIDs?.Contains(vo.UniqueID) == true ||
                             vo.BattleRating <
                             Root.Profile.GetActiveCOOPBossEvent()?.GetMinBR(_multiplayerBridge.GameClientComponent
                                 .MultiplayerDifficulty));

            // Leader skill icons appear only outside MOBA, since leader traits apply only to
            // co-op.
            item.ShowLeaderSkillIcon = !(_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA);

            vo.IsRep = false;
            item.ChampionVO = vo;
            item.IsLocked = _multiplayerBridge.MultiplayerGameMode == GameMode.COOP &&
                            (vo.CoopNextPossibleUse > Root.Profile.GetServerTime() ||
                             BotUniqueIDs?.Contains(vo.UniqueID) == true ||
                             vo.BattleRating <
                             Root.Profile.GetActiveCOOPBossEvent()?.GetMinBR(_multiplayerBridge.GameClientComponent
                                 .MultiplayerDifficulty));
            // Selection is read from the list's own index set, so recycled items show the right
            // highlight after scrolling.
            item.IsSelected = list_champions.SelectedIndexes.Contains(e.ItemIndex);
            
            // Co-op portraits show the remaining cooldown (next use time minus server time) and
            // the use count. Grayed-out ones also stop taking touches.
            if (item is CoopChampionPortraitListItem)
            {
                (item as CoopChampionPortraitListItem).RefreshTimer(item.ChampionVO.CoopNextPossibleUse - Root.Profile.GetServerTime());
                (item as CoopChampionPortraitListItem).RefreshUseCount();
                item.MouseEnabled = !item.IsGrayedOut;
            }
            
            if (item is MobaChampionSelectionChampionPortraitItem)
            {
                (item as MobaChampionSelectionChampionPortraitItem).IsFreeChampion = vo.IsFreeMobaChampion;
            }
        }

        /// <summary>
        /// Records the pick, spawns its model and sends the selection to the server. The ready
        /// button stays disabled for locked or grayed-out champions. In MOBA the duplicate warning
        /// shows when a ready teammate already holds the same unawakened hero.
        /// </summary>
        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (ChampionPortraitItem) e.DisplayItem;

            if (item != null)
            {
                SelectedUniqueID = item.ChampionVO.UniqueID;
                item.IsSelected = true;
                SpawnCharacter();
                _multiplayerBridge.SelectChampionRequest(item.ChampionVO);
                btn_ready.MouseEnabled = !item.IsLocked && !item.IsGrayedOut;

                if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
                {
                    tf_warning.Visible = IsAlreadyInLoadout(item.ChampionVO.HeroIdUnawakened);
                }
            }
        }

        private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (ChampionPortraitItem) e.DisplayItem;

            if (item != null)
            {
                item.IsSelected = false;
            }
        }

        #endregion

        #region Friends

        /// <summary>
        /// Binds a friend or guild member depending on the active filter tab. The entry counts as
        /// available only when no invite to it is pending and it is not already in the team.
        /// </summary>
        private void FriendsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var friendItem = (e.DisplayItem as MobaChampionSelectionPlayerItem);

            var _socialBridge = Root.GetBridge<SocialBridge>();

            if (list_filterTabs.SelectedIndex == 0)
            {
                friendItem.FriendVO = _socialBridge.MobaAvailableFriends.ElementAtOrDefault(e.ItemIndex);
            }
            else
            {
                friendItem.FriendVO = _socialBridge?.MobaAvailableGuildMembers.ElementAtOrDefault(e.ItemIndex);
            }

            var isInTeam =
                _multiplayerBridge.PlayersUserTeam.Exists(x => x.FedId == friendItem.FriendVO.FedID);

            friendItem.IsAvailable = !_multiplayerBridge.IsInviteInProgress(friendItem.FriendVO.FedID) && !isInTeam;
        }

        /// <summary>
        /// Opens one of three alerts. If the friend is already in the team (checked only while a
        /// MobaLobby menu is in the stack), it reports that. If the room is full, it reports that.
        /// Otherwise it asks to confirm the invite and passes the tapped item to
        /// OnInvitationConfirm.
        /// </summary>
        private void FriendsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            var friendItem = (e.DisplayItem as MobaChampionSelectionPlayerItem);

            if (friendItem != null && friendItem.FriendVO != null)
            {
                var isInTeam = false;
                var roomIsFull = false;

                if (MenuStack.GetMenuByType<MobaLobby>() != null)
                {
                    isInTeam = _multiplayerBridge.PlayersUserTeam.Exists(x => x.FedId == friendItem.FriendVO.FedID);
                }

                // MOBA rooms cap at 5. Co-op reads the boss event's capacity for the current
                // difficulty name, so with no event or no entry the capacity is 0 and every room
                // counts as full.
                var roomMaxCapacity = 5;

                if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
                {
                    var capacity = Root.Profile.GetActiveCOOPBossEvent()?.DifficultyCapacity?.GetValueOrDefault(
                            _multiplayerBridge.GameClientComponent.MultiplayerDifficulty.ToString()) ??
                                   0;
                    roomMaxCapacity =
                        capacity;
                }

                roomIsFull = _multiplayerBridge.PlayersUserTeam.Count >= roomMaxCapacity;

                if (isInTeam)
                {
                    Root.GetControl<GenericAlert>().Alert(
                        LocalizationManager.ParseStringID("coop.invite_declined_already_joined_body",
                            LocalizationManager.ApplyFontAsLengthEncode(friendItem.FriendVO.Name)),
                        "coop.invite_declined_already_joined_title");
                }
                else if (roomIsFull)
                {
                    Root?.GetControl<GenericAlert>().Alert(
                        LocalizationManager.ParseStringID("coop.invite_declined_room_full_body",
                            LocalizationManager.ApplyFontAsLengthEncode(friendItem.FriendVO.Name)),
                        "coop.invite_declined_room_full_title");
                }
                else
                {
                    var bodyText = LocalizationManager.ParseStringID("coop.grouplobby_invite_confirm_body",
                        friendItem.FriendVO.Name);

                    Root.GetControl<GenericAlert>().Alert(bodyText, "coop.grouplobby_invite_confirm_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel", OnInvitationConfirm, true, callbackParam: friendItem);
                }
            }
        }

        /// <summary>
        /// On confirm, sends the invite and shows a throbber on the item's invite button;
        /// OnInvitationAnswered clears it when the answer arrives.
        /// </summary>
        private void OnInvitationConfirm(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                var item = args.Params as MobaLobbyPlayerItem;
                _multiplayerBridge.InviteFriend(item.FriendVO.Id, OnInvitationAnswered);

                item.BtnInvite.ShowThrobber = true;
            }
        }

        /// <summary>
        /// Finds the friend rows still showing an invite throbber whose FedID matches the answer
        /// and turns that throbber off. A null answer or FedId changes nothing.
        /// </summary>
        private void OnInvitationAnswered(GroupPlayRoomInviteAnswerEventArgs response)
        {
            if (response != null && response.FedId != null)
            {
                for (var i = 0; i < list_friends.ItemCount; i++)
                {
                    var item = list_friends.GetItemByDataIndex(i) as MobaLobbyPlayerItem;
                    if (item != null && item.FriendVO != null && item.BtnInvite.ShowThrobber &&
                        item.FriendVO.FedID == response.FedId)
                    {
                        item.BtnInvite.ShowThrobber = false;
                    }
                }
            }
        }

        #endregion

        #region Tabs

        /// <summary>
        /// Index 0 shows the champion panel. Any other index shows the friends panel and writes the
        /// current filter tab index back to list_filterTabs.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            ((e.DisplayItem as CommonTabButton)).IsSelected = true;

            switch (e.ItemIndex)
            {
                case 0:
                    mc_championsHolder.Visible = true;
                    mc_friendsHolder.Visible = false;
                    tf_selectionLabel.StringID = "menu.collection_book_my_champions";
                    break;
                default:
                    mc_championsHolder.Visible = false;
                    mc_friendsHolder.Visible = true;
                    tf_selectionLabel.StringID = "menu.inbox_tab_friends";
                    list_filterTabs.SelectedIndex = list_filterTabs.SelectedIndex;
                    break;
            }
        }

        private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            ((e.DisplayItem as CommonTabButton)).IsSelected = false;
        }

        #endregion

        #region Loadouts

        /// <summary>
        /// Only works in co-op, after the loadout has been filled and while some team member is the
        /// active player. A tap opens a context menu whose entries depend on what occupies the
        /// slot.
        /// </summary>
        private void LoadoutItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if (!_isLoadoutUpdated || !_multiplayerBridge.PlayersUserTeam.Exists(x => x.IsActivePlayer))
            {
                return;
            }

            var item = e.DisplayItem as MobaChampionPortraitItem;

            if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
            {
                // Taps are ignored on the player's own slot. Empty and bot slots are also ignored
                // unless the local player owns the room and the difficulty is Normal. In effect,
                // only the owner on Normal can add or edit bots.
                if (item.PlayerVo?.FedId == _multiplayerBridge.CurrentPlayer.FedId ||
                    (_multiplayerBridge.CurrentPlayer.FedId != _multiplayerBridge.CurrentRoom.OwnerId ||
                     _multiplayerBridge.GameClientComponent.MultiplayerDifficulty != Difficulty.Normal) &&
                    (item.PlayerVo == null || item.PlayerVo.IsBot))
                {
                    return;
                }

                // An empty slot offers Add Bot. A bot slot offers Edit Bot and Kick. A human slot
                // offers Profile, plus Kick when the local player owns the room.
                Dictionary<string, Action<ContextualParams>> dict = new Dictionary<string, Action<ContextualParams>>();
                if (item.PlayerVo == null)
                {
                    dict.Add("coop.coop_btn_add_bot", ContextualAddBot);
                }
                else if (item.PlayerVo.IsBot)
                {
                    dict.Add("coop.coop_btn_edit_bot", ContextualAddBot);
                    dict.Add("guild.kick_button", ContextualKickPlayer);
                }
                else
                {
                    dict.Add("menu.playerprofile_title", ContextualOpenProfile);
                    if (_multiplayerBridge.CurrentPlayer.FedId == _multiplayerBridge.CurrentRoom.OwnerId)
                    {
                        dict.Add("guild.kick_button", ContextualKickPlayer);
                    }
                }

                // The popup moves left by the width of the slot's name text: a 200-pixel name
                // gives x 1280. The popup sits 100 pixels above the tapped slot's row.
                mc_contextualPopup.X = 1480 - list_loadout.ListNames[e.ItemIndex].TextWidth;
                mc_contextualPopup.Y = e.DisplayItem.Y + list_loadout.Y - 100;

                mc_contextualPopup.Show(dict, new ContextualParams() {PlayerId = item.PlayerVo?.FedId});
            }
        }

        #endregion

        #region Footer

        /// <summary>
        /// Locks the pick once the server reports the player ready. The champion list is dimmed and
        /// no longer takes selections, the ready button is disabled, and the champion's confirm
        /// voice line plays.
        /// </summary>
        public void SetReadyButtonState()
        {
            list_champions.MouseEnabled = list_champions.MouseChildren = false;
            list_champions.Alpha = 0.5f;
            list_champions.ItemSelect -= ChampionsItemSelectHandler;

            btn_ready.MouseEnabled = false;
            btn_ready.MouseChildren = false;
            Root.GetBridge<SoundBridge>().StopVOSFX();

            if (_multiplayerBridge.CurrentPlayer?.SelectedChampionVo?.Family != null)
            {
                // The voice line key comes from the champion's Group, lowercased with spaces
                // removed: Group "Storm Rider" gives vo_stormrider_rt_moba_confirm.
                Root.GetBridge<SoundBridge>().PlayVO("vo_" +
                                                     _multiplayerBridge.CurrentPlayer.SelectedChampionVo.Group.ToLower()
                                                        .Replace(" ", string.Empty) + "_rt_moba_confirm");
            }
        }

        /// <summary>
        /// In co-op, toggles ready inside a LobbyUpdate throbber transaction, which
        /// RoomInfoCallback ends. In MOBA, only confirms; RoomInfoCallback also calls this with
        /// null arguments to force the confirmation at launch.
        /// </summary>
        private void ReadyTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
            {
                Root.GetControl<Throbber>().TransactionBegin("LobbyUpdate", btn_ready);

                if (_multiplayerBridge.CurrentPlayer.IsReadyToPlay)
                {
                    // Un-readying adds back the select handler that SetReadyButtonState removed,
                    // restores the list and puts back the orange Ready art.
                    _multiplayerBridge.ChampionSelectionUnConfirmAction();

                    list_champions.ItemSelect += ChampionsItemSelectHandler;

                    list_champions.MouseEnabled = list_champions.MouseChildren = true;
                    list_champions.Alpha = 1f;
                    btn_ready.AddBackground(Assets.commonButton.btn_large_orange, false, true);
                    btn_ready.LabelID = "menu.common_btn_ready";
                    btn_ready.AssetBackground.ScaleX = btn_ready.AssetBackground.ScaleY = 0.75f;
                    btn_ready.RefreshTextDisplay();
                    btn_ready.ResetBounds();
                    btn_ready.Textfield.Y = 50;
                }
                else
                {
                    // Readying locks the list and shows the grey Not Ready art. The select handler
                    // is left in place here; SetReadyButtonState removes it when the server
                    // confirms the Ready state.
                    _multiplayerBridge.ChampionSelectionConfirmAction();

                    list_champions.MouseEnabled = list_champions.MouseChildren = false;
                    list_champions.Alpha = 0.5f;

                    btn_ready.AddBackground(Assets.commonButton.btn_large_grey, false, true);
                    btn_ready.LabelID = "coop.grouplobby_btn_not_ready";
                    btn_ready.AssetBackground.ScaleX = btn_ready.AssetBackground.ScaleY = 0.75f;
                    btn_ready.AssetBackground.X = 22;
                    btn_ready.RefreshTextDisplay();
                    btn_ready.ResetBounds();
                }
            }
            else
            {
                _multiplayerBridge.ChampionSelectionConfirmAction();
            }
        }



        /// <summary>
        /// Ready from the matchmaking component locks the UI and marks the pick for syncing on the
        /// next RoomInfoCallback.
        /// </summary>
        private void GameMatchmaking_UserLobbyStateChanged(object sender, UserLobbyState e)
        {
            if (e == UserLobbyState.Ready)
            {
                SetReadyButtonState();
                needCharacterRefresh = true;
            }
        }

        /// <summary>
        /// Locks every input that could change the team before launching: both buttons, champion
        /// selection and loadout taps. A second tap or a late change can then not reach the server
        /// during launch.
        /// </summary>
        private void StartMatchTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            btn_ready.MouseEnabled = false;
            btn_ready.MouseChildren = false;
            btn_startMatch.MouseEnabled = false;
            btn_startMatch.MouseChildren = false;

            list_champions.ItemSelect -= ChampionsItemSelectHandler;
            list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
            list_champions.UseTouchTap = false;
            list_loadout.ItemTap -= LoadoutItemTapHandler;
            _multiplayerBridge.LaunchGame();
        }

        /// <summary>
        /// Offers as leaders only ready teammates whose picked champion has a leader skill, the
        /// same set TotalLeaders counts. The choice comes back in ChooseLeaderCallback.
        /// </summary>
        private void LeaderTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var players = _multiplayerBridge.PlayersUserTeam.Where(x => x.IsReadyToPlay &&
                                                                        x.SelectedChampionVo != null &&
                                                                        x.SelectedChampionVo.HasLeaderSkill).ToList();
            MenuStack.Push(typeof(SetTeamLeader));
            // The menu is fetched right after Push so it can be given its callback and data; this
            // relies on Push creating the menu at once.
            var leadermenu = MenuStack.GetMenuByType<SetTeamLeader>();
            leadermenu.CoopLeaderCallback = ChooseLeaderCallback;
            leadermenu.RefreshCoopData(players);
        }

        #endregion


        #region ChampionBot Functions

        private void ContextualOpenProfile(ContextualParams obj)
        {
            Root.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(obj.PlayerId);
        }

        /// <summary>
        /// Opens a LobbyUpdate transaction, which RoomInfoCallback ends. Bots are removed from the
        /// co-op room. Humans get both a friend kick and a game-room kick.
        /// </summary>
        private void ContextualKickPlayer(ContextualParams obj)
        {
            Root.GetControl<Throbber>().TransactionBegin("LobbyUpdate", null, true);
            if (_multiplayerBridge.PlayersUserTeam.FirstOrDefault(x => x.FedId == obj.PlayerId)?.IsBot ?? false)
            {
                _multiplayerBridge.GameClientComponent.KickBotFromCoopRoom(obj.PlayerId);
                return;
            }

            _multiplayerBridge.KickFriend(obj.PlayerId);
            _multiplayerBridge.GameClientComponent.KickUserFromGameRoom(obj.PlayerId);
        }

        /// <summary>
        /// Opens the bot picker for an empty slot (add) or a bot slot (edit). Champions used by
        /// other bots and the local player's current pick are reserved. When editing, the bot's own
        /// champion is left unreserved and preselected.
        /// </summary>
        private void ContextualAddBot(ContextualParams obj)
        {
            // For an empty slot the PlayerId is null, no team member matches, and botSelectedId
            // stays null, so nothing is preselected.
            int? botSelectedId =
                _multiplayerBridge.PlayersUserTeam.FirstOrDefault(y => y.FedId == obj.PlayerId)?.SelectedChampionVo
                    .UniqueID;
            List<int> reservedIds = BotUniqueIDs.Where(x => x != botSelectedId)
                .ToList();
            reservedIds.Add(Champions.ElementAtOrDefault(list_champions.SelectedIndex).UniqueID);
            mc_coopAddBotPopUp = new CoopAddBot();
            mc_coopAddBotPopUp.Name = "ui_addBot";
            mc_coopAddBotPopUp.Champions = Champions;
            mc_coopAddBotPopUp.ReservedIds = reservedIds;
            mc_coopAddBotPopUp.PlayerId = obj.PlayerId;
            mc_coopAddBotPopUp.Callback = AddBotCallback;
            Root.LayerPopUps.AddChild(mc_coopAddBotPopUp);
            mc_coopAddBotPopUp.Show();
            if (botSelectedId != null)
            {
                mc_coopAddBotPopUp.ListChampions.SelectedIndex =
                    mc_coopAddBotPopUp.Champions.FindIndex(x => x.UniqueID == botSelectedId);
                mc_coopAddBotPopUp.CurrentSelectionId = botSelectedId ?? -1;
            }
        }

        /// <summary>
        /// Called by CoopAddBot with the target bot's id, or an empty id for a new bot. It opens an
        /// AddBot transaction. That transaction is closed here when the room is full, and otherwise
        /// by RefreshLoadout when the new player shows up in co-op.
        /// </summary>
        private void AddBotCallback(string playerId, int selectedChampionId)
        {
            if (Root == null)
            {
                return;
            }

            if (mc_coopAddBotPopUp != null)
            {
                mc_coopAddBotPopUp = null;
            }

            Root.GetControl<Throbber>().TransactionBegin("AddBot", null, true);
            if (string.IsNullOrEmpty(playerId))
            {
                // Same capacity rule as the invite path: missing event or difficulty entry gives
                // 0, so the room reads as full and no bot is added.
                var roomMaxCapacity = Root.Profile.GetActiveCOOPBossEvent()?.DifficultyCapacity?.GetValueOrDefault(
                                          _multiplayerBridge.GameClientComponent.MultiplayerDifficulty
                                             .ToString()) ?? 0;
                bool roomIsFull = _multiplayerBridge.PlayersUserTeam.Count >= roomMaxCapacity;
                if (roomIsFull)
                {
                    Root.GetControl<Throbber>().TransactionEnd("AddBot");
                    Root.GetControl<GenericAlert>().Alert("coop.invite_declined_room_full_body",
                        "coop.invite_declined_room_full_title");
                    return;
                }

                _multiplayerBridge.GameClientComponent.AddBotToCoopRoom(selectedChampionId);
            }
            else
            {
                _multiplayerBridge.GameClientComponent.ModifyBotInCoopRoom(playerId, selectedChampionId);
            }
        }

        /// <summary>
        /// The main lobby sync. It runs in a fixed order: display, timer, launch countdown, pick
        /// sync, leader and bot state, loadout, then co-op leader and start button, then host
        /// promotion. It leaves early when any needed object is missing, for example after the menu
        /// is torn down.
        /// </summary>
        private void RoomInfoCallback(Bridges.Multiplayer.VO.MobaRoomVO roomVo)
        {
            if (Root == null || tf_timeLimit == null || _multiplayerBridge == null ||
                _multiplayerBridge.PlayersUserTeam == null || _multiplayerBridge.TimeSpanForCurrentLobbyState == null ||
                _multiplayerBridge.GameClientComponent == null)
            {
                return;
            }

            if (!_isDisplayUpdated && _multiplayerBridge.CurrentRoom != null)
            {
                RefreshDisplay();
                _isDisplayUpdated = true;
            }

            if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA &&
                _multiplayerBridge.CurrentLobbyState ==
                GameMatchmakingComponent.MultiplayerLobbyState.ChampionSelection)
            {
                // The timer starts once from the lobby state's remaining time and then runs down
                // by itself; later callbacks leave it alone while it is playing.
                if (!tf_timeLimit.IsPlaying)
                {
                    tf_timeLimit.Visible = true;
                    tf_timeLimit.Timer = Time.FromMilliseconds((float)_multiplayerBridge.TimeSpanForCurrentLobbyState.TotalMilliseconds);
                    tf_timeLimit.ResumeTimer();
                }
            }
            else
            {
                tf_timeLimit.Stop();
                tf_timeLimit.Visible = false;
            }

            // When a MOBA lobby reaches Launching, the pick is confirmed, the countdown starts
            // once, and the pick is marked for syncing below.
            if (_multiplayerBridge.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.Launching && !finalCountdownStarted &&
                _multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                needCharacterRefresh = true;
                ReadyTouchEnd(null, null);
                finalCountdownStarted = true;
                StartCountdownLoop();
            }

            if (needCharacterRefresh)
            {
                RefreshPlayerChampionSelection();
            }


            TeamLeaderId = _multiplayerBridge.PlayersUserTeam?.FirstOrDefault(x => x.IsSelectedLeader)?.FedId;
            TotalLeaders = _multiplayerBridge.PlayersUserTeam?.Where(x => x.IsReadyToPlay &&
                                                                          x.SelectedChampionVo != null &&
                                                                          x.SelectedChampionVo.HasLeaderSkill).Count() ??
                           0;


            // Compares the old and new bot picks by value. Visible portraits are redrawn only when
            // bots changed, so their grayed and locked states track the reservations.
            var oldList = BotUniqueIDs.ToList();
            BotUniqueIDs = _multiplayerBridge.PlayersUserTeam?.Where(x => x.IsBot && x.SelectedChampionVo != null)
                .Select(x => x.SelectedChampionVo.UniqueID).ToList();
            if (!oldList.ValuesAreEqual(BotUniqueIDs))
            {
                RefreshChampionBots();
            }

            RefreshLoadout(list_loadout, _multiplayerBridge.PlayersUserTeam);

            if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
            {
                // After the match has started, or without a boss event, the co-op leader and
                // start-button updates are skipped. So are the host check and the LobbyUpdate
                // transaction end below.
                if (Root.Profile.GetActiveCOOPBossEvent() == null ||
                    _multiplayerBridge.CurrentMobaState >= MobaStates.MatchStart)
                {
                    return;
                }

                RefreshLeaderSkill();
                var playerTeam = _multiplayerBridge.PlayersUserTeam
                    .Where(x => x.IsReadyToPlay && x.SelectedChampionVo != null).Select(y => y.SelectedChampionVo)
                    .ToList();

                // Finds the leader's champion by UniqueID among ready picks. No leader gives -1,
                // which UpdateLeaderSelection receives as the index.
                var selectedIndex =
                    playerTeam.FindIndex(x => x != null && x.UniqueID ==
                                                         (_multiplayerBridge.PlayersUserTeam.FirstOrDefault(y =>
                                                             y.FedId == TeamLeaderId)
                                                             ?.SelectedChampionVo?.UniqueID ?? -1));
                Root.GetBridge<GameplayBridge>().UpdateLeaderSelection(playerTeam, selectedIndex);

                int roomMaxCapacity = Root.Profile.GetActiveCOOPBossEvent().GetCapacity(_multiplayerBridge
                    .GameClientComponent.MultiplayerDifficulty);
                // Start is allowed only when the team is at least at capacity, every member is
                // ready and no launch is in progress.
                btn_startMatch.MouseEnabled = (_multiplayerBridge.PlayersUserTeam.Count >= roomMaxCapacity &&
                                              _multiplayerBridge.PlayersUserTeam.TrueForAll(x => x.IsReadyToPlay) &&
                                              !_multiplayerBridge.IsLaunchingGame);
            }

            if (_multiplayerBridge.CurrentPlayer.IsHost)
            {
                // Alerts only on a real false-to-true change. A null before the first callback
                // means the player started as host and gets no alert.
                if (_isCurrentHost == false)
                {
                    //User just got promoted to host
                    Root.GetControl<GenericAlert>().Alert("coop.grouplobby_leader_left_body_new_leader",
                        "coop.grouplobby_leader_left_title");
                }
            }

            _isCurrentHost = _multiplayerBridge.CurrentPlayer.IsHost;
            // Closes the LobbyUpdate transaction opened by ready, kick and leader changes.
            Root.GetControl<Throbber>().TransactionEnd("LobbyUpdate");
        }

        /// <summary>
        /// Selects, in the champion list, the champion the server has for the local player, found
        /// by UniqueID or by HeroID when the UniqueID is -1. Nothing changes when the player's slot
        /// already shows the same hero, star and level, or when no champion matches.
        /// </summary>
        private void RefreshPlayerChampionSelection()
        {
            needCharacterRefresh = false;
            // Find player's ready champion in Champions list and select it;
            for (int i = 0; i < list_loadout.Champions.Count; i++)
            {
                var item = list_loadout.GetItem(i) as MobaChampionPortraitItem;
                if (item.PlayerVo != null && item.PlayerVo.FedId == _multiplayerBridge.CurrentPlayer.FedId)
                {
                    if (item.ChampionVO?.HeroID == _multiplayerBridge.CurrentPlayer.SelectedChampionVo?.HeroID &&
                        item.ChampionVO?.Star == _multiplayerBridge.CurrentPlayer.SelectedChampionVo?.Star &&
                        item.ChampionVO?.Level == _multiplayerBridge.CurrentPlayer.SelectedChampionVo?.Level)
                    {
                        continue;
                    }

                    int index = -1;
                    if (_multiplayerBridge.CurrentPlayer.SelectedChampionVo.UniqueID != -1)
                    {
                        index = Champions.FindIndex(x =>
                            x.UniqueID == _multiplayerBridge.CurrentPlayer.SelectedChampionVo.UniqueID);
                    }
                    else
                    {
                        index = Champions.FindIndex(x =>
                            x.HeroID == _multiplayerBridge.CurrentPlayer.SelectedChampionVo.HeroID);
                    }

                    if (index == -1)
                    {
                        break;
                    }

                    list_champions.SelectedIndex = index;
                    SpawnCharacter();
                    return;
                }
            }
        }


        /// <summary>
        /// Re-runs the data binding on every child currently in the list's holder, so only rendered
        /// items are refreshed; items bound later get fresh state anyway.
        /// </summary>
        private void RefreshChampionBots()
        {
            for (int i = 0; i < list_champions.Holder.NumChildren; i++)
            {
                DisplayObject childItem = list_champions.Holder.GetChildAt(i);
                ChampionsItemDataHandler(list_champions,
                    new ListViewItemEventArgs(list_champions.GetItemIndex(childItem)) {DisplayItem = childItem});
            }
        }


        /// <summary>
        /// Builds Champions for the current mode, sizes the lists and auto-selects a starting
        /// champion. IsMute is on during the auto-selection so it makes no sound.
        /// </summary>
        private void RefreshData()
        {
            if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                var multiplayerComponent = Stage.World.GetGlobalComponent<MultiplayerComponent>();

                // With a MOBA rotation list, only owned champions whose HeroID is in the list are
                // kept. Rotation heroes the player does not own are added as preview champions
                // marked free.
                if (multiplayerComponent != null && multiplayerComponent.AvailableHeroesUniqueId?.Count > 0)
                {
                    Champions = _inventoryBridge.GetInventory(MobaChampionFilter)
                            .FindAll(x => multiplayerComponent.AvailableHeroesUniqueId.Contains(x.HeroID));

                    foreach (string heroId in multiplayerComponent.AvailableHeroesUniqueId)
                    {
                        if (!Champions.Any(x => x.HeroID == heroId))
                        {
                            var heroVO = _inventoryBridge.GetPreviewChampion(heroId);
                            // An active rotation event sets the preview's level and stars first;
                            // without one, the server component's rotation data is used. The
                            // fallback values are level 0 and 2 stars.
                            if (Root.Profile.GetActiveMobaChampionRotationEvent() != null)
                            {
                                var timedEventData =
                                    Root.Profile.GetActiveMobaChampionRotationEvent()?.GetChampionByHeroId(heroId);
                                if (timedEventData != null)
                                {
                                    heroVO.Level = timedEventData?.ChampionLevel ?? 0;
                                    heroVO.Star = timedEventData?.ChampionStars ?? 2;
                                }
                            }
                            else if (Stage.World.Server is GameServerComponent gameServer)
                            {
                                ChampionRotationInfo  timedRotationData = gameServer.GetChampionByHeroId(heroId);
                                if (timedRotationData != null)
                                {
                                    heroVO.Level = timedRotationData?.ChampionLevel ?? 0;
                                    heroVO.Star = timedRotationData?.ChampionStars ?? 2;
                                }
                            }
                            heroVO.IsFreeMobaChampion = true;
                            Champions.Add(heroVO);
                        }
                    }

                    // A subscription raises every listed champion, owned or preview, to level 59
                    // and 5 stars.
                    if (Root.Profile.HasAllMobaChampionsSubscription())
                    {
                        foreach (var champ in Champions)
                        {
                            champ.Level = 59;
                            champ.Star = 5;
                        }
                    }

                    // Free rotation champions come first, then each group by stars, highest first.
                    Champions = Champions.OrderBy(x => x.IsFreeMobaChampion ? 0 : 1).ThenByDescending(x => x.Star)
                        .ToList();
                    if (_multiplayerBridge.GameClientComponent.CurrentLobbyType == LobbyType.MobaCustom)
                    {
                        list_loadout.ItemCount = _multiplayerBridge.PlayersUserTeam.Count;
                    }
                }
                else
                {
                    Champions = _inventoryBridge.GetInventory(MobaChampionFilter);
                }
            }
            else
            {
                Champions = _inventoryBridge.GetInventory(CoopChampionFilter);
                // Champions for which IsCoopAvailableChampion returns true sort after the rest.
                // The sort is stable, so inventory order holds within each group.
                Champions = Champions.OrderBy(x => IsCoopAvailableChampion(x) ? 1 : 0).ToList();
                var coopBossEvent = Root.Profile.GetActiveCOOPBossEvent();
                if (coopBossEvent == null)
                {
                    // Without an active event, a default event instance supplies the capacity for
                    // sizing the loadout.
                    coopBossEvent = new TimeLimitedCOOPBossEvent();
                }

                list_loadout.ItemCount = coopBossEvent.GetCapacity(_multiplayerBridge
                    .GameClientComponent.MultiplayerDifficulty);
                // Check if user have a clan to enable the button
                var _clanComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>((Root.Profile).FedId);
                // The guild-members tab appears only for players in a clan who are not under legal
                // restrictions.
                list_filterTabs.ItemCount = _clanComponent != null && _clanComponent.HasClan &&
                                            !Root.Profile.IsUnderLegalRestrictions
                    ? 2
                    : 1; // Friends, Guild Members
                list_filterTabs.SelectedIndex = 0;
            }

            list_champions.MaxSelectableItems = 1;
            list_champions.ItemCount = Champions.Count;
            list_champions.IsMute = true; // Do not want sfx when auto-selecting item
            if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
            {
                // Co-op picks the first champion off cooldown, not used by a bot and at or above
                // the minimum battle rating. When nothing qualifies, or there is no active event
                // (the rating comparison with null is false), index 0 is used.
                int idx = Champions.FindIndex(x => x.CoopNextPossibleUse < Root.Profile.GetServerTime() &&
                                                   BotUniqueIDs?.Contains(x.UniqueID) == false &&
                                                   x.BattleRating >=
                                                   Root.Profile.GetActiveCOOPBossEvent()?.GetMinBR(_multiplayerBridge
                                                       .GameClientComponent.MultiplayerDifficulty));
                list_champions.SelectedIndex = idx > -1 ? idx : 0;
            }
            else
            {
                list_champions.SelectedIndex = 0;
            }

            list_champions.IsMute = false;
        }

        /// <summary>
        /// Only sets the item count for the active filter tab; FriendsItemDataHandler binds the
        /// rows from the social bridge lists.
        /// </summary>
        private void RefreshFriendData()
        {
            if (list_filterTabs.SelectedIndex == 0)
            {
                list_friends.ItemCount = Root.GetBridge<SocialBridge>()?.DebugGetMobaAvailableFriends()?.Count ?? 0;
            }
            else
            {
                list_friends.ItemCount =
                    Root.GetBridge<SocialBridge>()?.DebugGetMobaAvailableGuildMembers()?.Count ?? 0;
            }
        }

        private void OnOnlineStatusChanged(object sender, HolosSessionAlertEventArgs e)
        {
            if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
            {
                RefreshFriendData();
            }
        }

        /// <summary>
        /// Co-op shows the leader panel and strategy button. The owner gets the start button with
        /// Ready to its left at x 1255; others get Ready moved into the start button's spot at x
        /// 1630. MOBA hides all three.
        /// </summary>
        private void RefreshDisplay()
        {
            if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
            {
                btn_ready.Y = 1030;
                btn_ready.AssetBackground.ScaleX = btn_ready.AssetBackground.ScaleY = 0.75f;
                btn_ready.RefreshTextDisplay();
                btn_ready.ResetBounds();
                btn_ready.Textfield.Y = 50;
                mc_leaderHolder.Visible = true;
                btn_coopStrategyInfos.Visible = true;
                if (_multiplayerBridge.CurrentRoom.OwnerId == _multiplayerBridge.CurrentPlayer.FedId)
                {
                    btn_startMatch.Visible = true;
                    btn_ready.X = 1255;
                }
                else
                {
                    btn_startMatch.Visible = false;
                    btn_ready.X = 1630;
                    btn_ready.Y = 1030;
                }
            }
            else
            {
                mc_leaderHolder.Visible = false;
                btn_coopStrategyInfos.Visible = false;
                btn_startMatch.Visible = false;
            }
        }

        /// <summary>
        /// Without a leader, the label is dimmed, the no-trait text is shown and the button is
        /// disabled. With one, the trait text is shown, and the button works only for the room
        /// owner when more than one eligible leader exists.
        /// </summary>
        private void RefreshLeaderSkill()
        {
            var selectedChampion = _multiplayerBridge.PlayersUserTeam?.FirstOrDefault(x => x?.FedId == TeamLeaderId)
                ?.SelectedChampionVo;
            if (selectedChampion == null)
            {
                tf_leaderSkillLabel.Alpha = 0.5f;
                tf_leaderSkillValue.Text = LocalizationManager.FromStringID("menu.common_no_leader_trait");
                btn_leader.AssetBackground.Visible = false;
                btn_leader.MouseEnabled = false;
                return;
            }

            tf_leaderSkillLabel.Alpha = 1f;
            tf_leaderSkillValue.Text = selectedChampion.GetLeaderSkillDescriptionText();
            if (_multiplayerBridge.CurrentRoom.OwnerId == _multiplayerBridge.CurrentPlayer.FedId &&
                TotalLeaders > 1 &&
                _multiplayerBridge.CurrentRoom.OwnerId ==
                _multiplayerBridge.CurrentPlayer.FedId)
            {
                btn_leader.MouseEnabled = true;
                btn_leader.AssetBackground.Visible = true;
            }
            else
            {
                btn_leader.MouseEnabled = false;
                btn_leader.AssetBackground.Visible = false;
                btn_leader.Content.Alpha = 1f;
            }
        }

        /// <summary>
        /// Matches the loadout slots to the server's player list: it clears slots when anyone is
        /// gone, grows custom MOBA lobbies, updates existing players in place and adds new ones. It
        /// then refreshes the duplicate warning or friend availability and marks the loadout as
        /// updated.
        /// </summary>
        private void RefreshLoadout(MobaChampionSelectionLoadoutList loadout, List<PlayerVO> players)
        {
            int activeSlotCount = 0;
            for (int i = 0; i < loadout.Champions.Count; i++)
            {
                if (loadout.Champions[i] != null)
                {
                    activeSlotCount++;
                }
            }

            // Fewer players than filled slots means someone left. Only a human leaver gets an
            // alert; the slots are then cleared and refilled by the loop below.
            if (players.Count < activeSlotCount)
            {
                // remove who left
                PlayerVO playerWhoLeft = loadout.FindWhoLeft(players);
                if (playerWhoLeft != null && !playerWhoLeft.IsBot)
                {
                    Root.GetControl<GenericAlert>().Alert(
                        LocalizationManager.ParseStringID("coop.grouplobby_error_player_left_body",
                            playerWhoLeft.PlayerName),
                        "coop.grouplobby_error_player_left_title");
                }

                loadout.ClearPlayers();
            }

            // Also clears the slots when a slot holds a player no longer in the list, such as a
            // swap where the counts still match.
            for (int i = 0; i < loadout.Champions.Count; i++)
            {
                var check = loadout.GetItem(i) as MobaChampionPortraitItem;
                if (check.PlayerVo != null && players.Any(x => x.FedId == check.PlayerVo?.FedId) == false)
                {
                    loadout.ClearPlayers();
                    break;
                }
            }

            // Custom MOBA lobbies grow the loadout to fit the players and rebuild it from empty.
            if (_multiplayerBridge.GameClientComponent.CurrentLobbyType == LobbyType.MobaCustom &&
                players.Count > list_loadout.ItemCount)
            {
                loadout.ClearPlayers();
                list_loadout.ItemCount = players.Count;
            }

            foreach (PlayerVO player in players)
            {
                bool notFound = true;
                for (int i = 0; i < loadout.Champions.Count; i++)
                {
                    var item = loadout.GetItem(i) as MobaChampionPortraitItem;
                    // If the player appears in the list.
                    if (item.PlayerVo != null && item.PlayerVo.FedId == player.FedId)
                    {
                        // if it didn't match the current data
                        if (item.ChampionVO?.HeroID != player.SelectedChampionVo?.HeroID ||
                            item.ChampionVO?.Star != player.SelectedChampionVo?.Star ||
                            item.ChampionVO?.Level != player.SelectedChampionVo?.Level)
                        {
                            item.ChampionVO = player.SelectedChampionVo;
                        }

                        item.PlayerVo = player;
                        // The leader icon and mark are shown only outside MOBA and only for ready
                        // players; IsLeader also needs the server's leader flag.
                        item.ShowLeaderSkillIcon = _multiplayerBridge.MultiplayerGameMode != GameMode.MOBA &&
                                                   player.IsReadyToPlay;

                        item.IsLeader = item.ShowLeaderSkillIcon && player.IsReadyToPlay && player.IsSelectedLeader;

                        // The connect sound plays only on the change from not ready to ready,
                        // before IsReady is updated.
                        if (!item.IsReady && player.IsReadyToPlay)
                        {
                            // Play "ready to play" sound.
                            Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_online_player_connect");
                        }

                        item.IsReady = player.IsReadyToPlay;

                        notFound = false;
                    }
                }

                // If the player needs to be added in the list.
                if (notFound)
                {
                    // Bots get their champion's minimum stars and a random level from 1 up to, but
                    // not including, MaxLevel (Random.Next excludes the upper bound).
                    if (player.FedId.Contains("BotPlayer"))
                    {
                        var rng = new Random();
                        player.SelectedChampionVo.Star = player.SelectedChampionVo.MinStar;
                        player.SelectedChampionVo.Level = rng.Next(1, player.SelectedChampionVo.MaxLevel);
                    }

                    // In co-op, a new player arriving closes the AddBot transaction that
                    // AddBotCallback opened.
                    if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
                    {
                        Root.GetControl<Throbber>().TransactionEnd("AddBot");
                    }

                    var lobbyItem = loadout.AddPlayer(player);
                    if (lobbyItem != null)
                    {
                        lobbyItem.IsReady = player.IsReadyToPlay;
                    }
                }
            }


            if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                if (list_champions.SelectedIndex >= 0)
                {
                    var item =
                        list_champions.GetItemByDataIndex(list_champions.SelectedIndex) as
                            ChampionPortraitItem;
                    if (item != null && item.ChampionVO != null)
                    {
                        tf_warning.Visible = IsAlreadyInLoadout(item.ChampionVO.HeroIdUnawakened);
                    }
                }
            }
            else if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
            {
                // In co-op, every rendered friend row is re-checked against the new team and
                // pending invites.
                var items = list_friends.GetAllDisplayItems();
                foreach (var t in items)
                {
                    var friendItem = (MobaChampionSelectionPlayerItem) t;
                    var isInTeam = _multiplayerBridge.PlayersUserTeam.Exists(x => x.FedId == friendItem.FriendVO.FedID);
                    friendItem.IsAvailable = !_multiplayerBridge.IsInviteInProgress(friendItem.FriendVO.FedID) &&
                                             !isInTeam;
                }
            }

            _isLoadoutUpdated = true;
        }

        /// <summary>
        /// True when a ready teammate who is not the active player, on the local player's team, has
        /// a champion whose unawakened hero id occurs inside heroId. The check is a substring
        /// match, not an equality test.
        /// </summary>
        private bool IsAlreadyInLoadout(string heroId)
        {
            foreach (MobaChampionPortraitItem item in list_loadout.GetAllItems())
            {
                if (item.PlayerVo != null && !item.PlayerVo.IsActivePlayer &&
                    item.PlayerVo.TeamName == _multiplayerBridge.CurrentPlayer.TeamName && item.IsReady &&
                    item.ChampionVO != null &&
                    heroId.Contains(item.ChampionVO.HeroIdUnawakened))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Starts the launch countdown from the whole seconds left, truncated: 3.7 seconds left
        /// starts at 3. The first number shows at once; the one-second tween then calls
        /// OnPlayCountdownAnimation on each repeat.
        /// </summary>
        private void StartCountdownLoop()
        {
            Root.GetBridge<SoundBridge>().RemoveReverbOverride();
            _countdownValue = (int) _multiplayerBridge.TimeSpanForCurrentLobbyState.TotalSeconds;
            OnPlayCountdownAnimation(null, null);
            // The repeat count is one more than the start value. Any tick after 0 finds
            // _countdownValue at -1 and does nothing.
            TweenMax.To(this, 1000, new
            {
                _repeat = _countdownValue + 1,
                _onRepeat = new TweenDelegate(OnPlayCountdownAnimation),
                _ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone)
            }, TWEEN_TAG_COUNTDOWN_LOOP);
        }

        /// <summary>
        /// Shows the current number with a glow pulse, a zoom-in and a decoration burst, plays the
        /// tick sound, then counts down one. At 0 it adds a hold-then-fade-out sequence instead of
        /// just the zoom.
        /// </summary>
        private void OnPlayCountdownAnimation(ITween tween, object param)
        {
            if (_countdownValue > -1)
            {
                int displayNumber = _countdownValue;
                mc_countdownHolder.Visible = true;
                mc_countdownDecoHolder.Visible = true;
                mc_countdownHolder.Alpha = 1f;
                tf_countdownBg.Alpha = 0;
                mc_countdownHolder.Y = 560;
                mc_countdownHolder.ScaleX = 1.5f;
                mc_countdownHolder.ScaleY = 1.5f;
                mc_countdownDecoHolder.Y = 560;
                mc_countdownDecoHolder.ScaleX = 1.5f;
                mc_countdownDecoHolder.ScaleY = 1.5f;
                mc_countdownDecoHolder.Alpha = 1f;
                string displayer = displayNumber.ToString();
                tf_countdown.Text = displayer;
                tf_countdownBg.Text = displayer;
                tf_countdownDeco.Text = displayer;


                // Kills the previous number's tweens first, so a new tick never fights an
                // animation still running.
                TweenMax.KillAllByTag(TWEEN_TAG_COUNTDOWN);
                if (Root != null)
                {
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_moba_preparing_countdown");
                }

                TweenMax.To(tf_countdownBg, 500,
                    new { _delay = 0, _alpha = 0.6f, _repeat = 1, _yoyo = true }, TWEEN_TAG_COUNTDOWN);

                if (_countdownValue == 0)
                {
                    TweenMax.From(mc_countdownHolder, 500,
                        new { _delay = 0, _x = 0.0f, _scaleX = 6.0f, _scaleY = 5.0f }, TWEEN_TAG_COUNTDOWN);

                    TweenMax.To(mc_countdownHolder, 1000,
                        new
                        {
                            _onComplete = new TweenDelegate(delegate(ITween t, object p)
                                {
                                    mc_countdownHolder.Alpha = 1.0f;
                                    mc_countdownHolder.ScaleX = 1.5f;
                                    mc_countdownHolder.ScaleY = 1.5f;
                                    TweenMax.To(mc_countdownHolder, 500,
                                        new { _alpha = 0.0f, _scaleX = 1.8f, _scaleY = 1.8f }, TWEEN_TAG_COUNTDOWN);
                                }
                            )
                        }, TWEEN_TAG_COUNTDOWN);
                }
                else
                {
                    TweenMax.From(mc_countdownHolder, 500,
                        new { _delay = 0, _x = 0.0f, _scaleX = 6.0f, _scaleY = 5.0f }, TWEEN_TAG_COUNTDOWN);
                }

                TweenMax.To(mc_countdownDecoHolder, 700,
                    new { _delay = 0, _x = 0.0f, _scaleX = 6.0f, _scaleY = 5.0f }, TWEEN_TAG_COUNTDOWN);

                _countdownValue--;
            }
        }

        /// <summary>
        /// Shows the selected champion in model slot 0 with its equipped outfit if it has one, and
        /// sets the room background. The universe VFX is spawned into slot 1 only when its path
        /// differs from the last one.
        /// </summary>
        private async void SpawnCharacter()
        {
            var championVo = Champions.ElementAtOrDefault(list_champions.SelectedIndex);

            if (championVo != null)
            {
                // spawn character
                if (championVo.EquippedOutfit != null)
                {
                    _animationBridge.SpawnCharacterAt(championVo.HeroID, 0,
                        MorphemeMessage.Run, championVo.EquippedOutfit,
                        championVo.Outfit.GetLevel(championVo.Element));
                }
                else
                {
                    _animationBridge.SpawnCharacterAt(championVo.HeroID, 0,
                        MorphemeMessage.Run);
                }

                _animationBridge.SetRoomBackground(championVo.UniverseBackgroundPath,
                    championVo.UniverseOffset);

                var path = championVo.GetUniverseVfxPath();
                if (path != BackgroundVFXPath)
                {
                    BackgroundVFXPath = path;

                    await _animationBridge.SpawnPooledVFXAt(1, path);
                }
            }
        }

        /// <summary>
        /// True in co-op when the champion is on cooldown, used by a bot, or under the event's
        /// minimum battle rating. RefreshData sorts by this value.
        /// </summary>
        private bool IsCoopAvailableChampion(ChampionVO championVO)
        {
            return _multiplayerBridge.MultiplayerGameMode == GameMode.COOP &&
                   (championVO.CoopNextPossibleUse > Root.Profile.GetServerTime() ||
                    BotUniqueIDs?.Contains(championVO.UniqueID) == true ||
                    championVO.BattleRating <
                    Root.Profile.GetActiveCOOPBossEvent()?.GetMinBR(_multiplayerBridge.GameClientComponent
                        .MultiplayerDifficulty));
        }

        /// <summary>
        /// Opens a LobbyUpdate transaction, which RoomInfoCallback ends, and asks the server to
        /// make the chosen player's champion trait the leader trait.
        /// </summary>
        private void ChooseLeaderCallback(string fedId)
        {
            Root.GetControl<Throbber>().TransactionBegin("LobbyUpdate", null, true);
            _multiplayerBridge.GameClientComponent.UsePlayerChampionTrait(fedId);
        }

        private void StrategyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Push(typeof(Coop.CoopStrategyPopUp));
        }

        /// <summary>
        /// Tapping the model replays the Run animation in slot 0.
        /// </summary>
        private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.Target == mc_modelHitzone)
            {
                _animationBridge.PlayAnimationAt(MorphemeMessage.Run, 0);
            }
        }


        /// <summary>
        /// Starts a drag on the model. The stage handlers are removed before being added so a
        /// repeated touch-begin never subscribes them twice.
        /// </summary>
        private void ModelTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.Target == mc_modelHitzone)
            {
                _modelLastPos = touchEvent.StagePos;

                Stage.TouchMove -= StageTouchMoveHandler;
                Stage.TouchEnd -= StageTouchEndHandler;
                Stage.TouchMove += StageTouchMoveHandler;
                Stage.TouchEnd += StageTouchEndHandler;
            }
        }

        /// <summary>
        /// Rotates the model by the horizontal movement since the last event: a move from x 400 to
        /// x 430 rotates by 30.
        /// </summary>
        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            Ixtarex.Engine.Vector2 dragVector = touchEvent.StagePos - _modelLastPos;
            _modelLastPos = touchEvent.StagePos;

            _animationBridge.RotatePositionAt(0, dragVector.X);
        }

        /// <summary>
        /// Ends the drag by detaching the stage handlers; nothing to do when the menu has already
        /// left the stage.
        /// </summary>
        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Stage == null)
            {
                return;
            }

            Stage.TouchMove -= StageTouchMoveHandler;
            Stage.TouchEnd -= StageTouchEndHandler;
        }

        /// <summary>
        /// In co-op, stores a new room owner and re-lays the buttons, so start-match ownership
        /// follows the host change.
        /// </summary>
        private void LobbyRoomChanged(object sender, LobbyRoomInfo e)
        {
            if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP &&
                _multiplayerBridge.CurrentRoom.OwnerId != (string) e.RoomOwner)
            {
                _multiplayerBridge.CurrentRoom.OwnerId = (string) e.RoomOwner;
                RefreshDisplay();
            }
        }
        #endregion
        #endregion
    }
}
