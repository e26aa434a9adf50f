/*
 * Runs the party room menu shared by MOBA and co-op play. It shows a friends or guild list to
 * invite from, the team portrait slots and the battle and ready buttons, and in MOBA it adds
 * bottom tabs for the leaderboard, league rewards and progression. Init builds the display tree
 * once. OnPush sets the game mode from MultiplayerParams, and OnFocusIn loads data once (guarded
 * by IsDataUpToDate) and then either opens the party room as host or marks the player as a guest.
 * Every room update from MultiplayerBridge goes through RefreshLoadout, which matches the team
 * slots, friend availability and button states to the current players. Choosing a tab assigns
 * CurrentTab, whose setter calls DisplayTab, and that method fetches ranking and reward data the
 * first time those lists are shown.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ImageLoader;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Sound;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Arena.Controls;
using UserInterface.Menus.Chat;
using UserInterface.Menus.Chat.Controls;
using UserInterface.Menus.Coop;
using UserInterface.Menus.Leaderboards;
using UserInterface.Menus.Leaderboards.Controls;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.SOLO.Adventure.Controls;
using UserInterface.Utilities;
using UserInterface.Config;
using UserInterface.Components;
using UserInterface.Managers;
using LeagueInfo = Game.ArenaTableComponent.LeagueInfo;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// One class serves both modes: OnPush reads the game mode and then relabels or hides widgets
    /// for co-op. Host or guest status is decided each time by comparing CurrentMobaState as an
    /// integer against the PartyAsGuest and PartyAsHost ranges, so these checks depend on the order
    /// of the MobaStates enum. Per-player data lives in MultiplayerBridge and SocialBridge, while
    /// the fields here hold widgets, cached leaderboard data and the reward-league values computed
    /// in SetMobaRank.
    /// </summary>
    public class MobaLobby : MenuBase
    {
        //! Data for the menus
        public int PVPrank { get; set; }
        /// <summary>
        /// The setter calls DisplayTab on every assignment, even when the value does not change, so
        /// each tab selection reapplies visibility and may start a data request again.
        /// </summary>
        public MobaTab CurrentTab
        {
            get
            {
                return _currentTab;
            }
            private set
            {
                _currentTab = value;
                DisplayTab();
            }
        }
        /// <summary>
        /// Set by SetMobaRank from the stored score and rank. When GetEventInfoByPoints returns
        /// null, LoadLeagueIcon receives null and leaves the icon as it was.
        /// </summary>
        public LeagueInfo League { get; set; }
        public GameMode MultiplayerGameMode { get; set; }
        /// <summary>
        /// Gives outside code the footer tab list built in Init; it is null until Init has run.
        /// </summary>
        public ScrollableListBase ListTabs
        {
            get
            {
                return this.list_tabs;
            }
        }

        //! Information
        private string _hostId;
        /// <summary>
        /// These bridges are fetched once in Init and used by nearly every handler, so the register
        /// methods below only work once Init has run.
        /// </summary>
        private MultiplayerBridge _multiplayerBridge;
        private LeaderboardsBridge _leaderboardBridge;
        private SocialBridge _socialBridge;

        /// <summary>
        /// Maps a footer tab index to a MobaTab. Init fills it with Lobby, Rankings, Rewards and
        /// Progression in that order, and the tab data and select handlers index into it by
        /// ItemIndex, so index 2 means Rewards.
        /// </summary>
        private List<MobaTab> _activeTabs;
        private MobaTab _currentTab;
        /// <summary>
        /// Holds the last successful leaderboard result. RankItemDataHandler and
        /// FindMeButtonTouchEndHandler read Ranks from it by position, so list_rankings.ItemCount
        /// is set from Ranks.Count.
        /// </summary>
        private LeaderboardVO _leaderboardVO;
        /// <summary>
        /// Switched by the find-me button and passed to each leaderboard request. False goes with
        /// the "find me" label and true with the "top 100" label.
        /// </summary>
        public bool AroundMe { get; private set; }

        public int currentRewardLeagueIndex { get; private set; }
        /// <summary>
        /// Stays at -1 until SetMobaRank gets a successful rank response, which then copies PVPrank
        /// into it.
        /// </summary>
        public int CurrenctRewardRank { get; private set; } = -1;
        /// <summary>
        /// A value of -1 matches no row index, so no reward row is marked as the current league
        /// until SetMobaRank computes the real index.
        /// </summary>
        public int CurrentRewardsLeagueIndex { get; private set; } = -1;
        /// <summary>
        /// SetLeagueInfos writes this from the GetMobaScore callback and SetMobaRank reads it; it
        /// is 0 until the first score arrives.
        /// </summary>
        public int RewardsScore { get; private set; }

        //! Main
        private Sprite mc_lobbyHolder;
        /// <summary>
        /// Left-hand panel holding the invite list and the filter tabs; its children are placed
        /// relative to its own origin.
        /// </summary>
        private Sprite mc_playersHolder;
        /// <summary>
        /// Shown only while the Progression tab is active; DisplayTab and OnFocusIn call its Show,
        /// Hide and RefreshData.
        /// </summary>
        private MobaProgression mc_mobaProgression;
        private AssetBase mc_portraitFrame;
        /// <summary>
        /// Invite list; each row count change calls PlayersItemDataHandler to bind a friend or
        /// guild member by index.
        /// </summary>
        private ScrollableListBase list_players;
        /// <summary>
        /// Friends and guild tabs; the selected index decides which social list feeds list_players.
        /// </summary>
        private ListBase list_filterTabs;
        private TextBase tf_vsLabel;
        private TextBase tf_yourTeamLabel;
        /// <summary>
        /// Team portrait slots. InitData sets how many there are, and RefreshLoadout adds, updates
        /// and clears players in them.
        /// </summary>
        private MobaPartyPlayerList list_team;
        /// <summary>
        /// btn_battle acts as "match now" for the host and "ready" for a guest. btn_notReady is
        /// shown only to a guest who is already ready. RefreshLoadout switches the two, and the
        /// three buttons start disabled or hidden according to Init.
        /// </summary>
        private SimpleButton btn_battle;
        private SimpleButton btn_custom;
        private SimpleButton btn_notReady;

        //! Rankings
        private Sprite mc_rankingsHolder;
        private ScrollableListBase list_rankings;
        /// <summary>
        /// Filled by RewardsItemDataHandler, one row per league; SetMobaRank sets its row count.
        /// </summary>
        private ScrollableListBase list_rewards;
        private TextBase tf_desc;
        private Sprite mc_bannerHolder;
        /// <summary>
        /// Loads asynchronously through LoadLeagueIcon, which centres the bitmap horizontally once
        /// it is loaded.
        /// </summary>
        private ImageLoaderBase mc_leagueIcon;
        private TextBase tf_playerName;
        private TextBase tf_playerRankLabel;
        private TextBase tf_playerRank;
        private BitmapBase mc_banner;

        //! Header
        private Sprite mc_titleHolder;
        private TextBase tf_title;
        private Sprite mc_seasonEnd;
        /// <summary>
        /// Counts down to the end of the MOBA season; OnFocusIn and OnFocusRegained arm it and
        /// OnMobaSeasonEnd handles completion.
        /// </summary>
        private TimerText mc_seasonEndTimer;
        private SimpleTooltip mc_tooltip;

        //! Footer
        private Sprite mc_tabsHolder;
        /// <summary>
        /// Footer tabs; selecting one assigns CurrentTab through TabsItemSelectHandler.
        /// </summary>
        private ScrollableListBase list_tabs;
        private SimpleButton btn_findMe;

        //! Subscription
        private AdventureRoundButton btn_buff;

        /// <summary>
        /// ViewId may be changed later in OnPush to a co-op id, so Name keeps the MOBA id while
        /// ViewId changes with the mode.
        /// </summary>
        public MobaLobby()
        {
            Name = ViewId = "menu_mobaLobby";
            TitleStrId = "menu.moba_lobby";
            Mockup = "dh6_multi_partyRoom_02.png";
            ShowMinimizedChat = true;
            Energies = new List<string>();
        }

        /// <summary>
        /// Builds the whole display tree once and reads no mode or room state, so visibility that
        /// depends on the mode is applied later in OnPush, OnFocusIn and RefreshLoadout. Children
        /// draw in the order they are added: the rankings, footer, progression, title and header
        /// holders are added after the lobby holder and draw on top of it.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            //! Build Main
            {
                mc_lobbyHolder = new Sprite();
                mc_lobbyHolder.Name = "mc_lobbyHolder";
                AddChild(mc_lobbyHolder);
                
                // Offset 110 down so the panel starts below the header area; every later child of
                // this holder uses coordinates relative to it.
                mc_playersHolder = new Sprite();
                mc_playersHolder.Name = "mc_playersHolder";
                mc_playersHolder.X = 0;
                mc_playersHolder.Y = 110;
                this.mc_lobbyHolder.AddChild(mc_playersHolder);

                // The dark background is 715 wide and the 3-wide border sits at X 715. The
                // right-hand lobby elements use 725 as their base X, just past the border.
                Sprite bg = Draw.DrawRectangle(0f, 0, 715f, 1042f, 0x202642, null);
                bg.Name = "mc_bg";
                this.mc_playersHolder.AddChild(bg);

                Sprite border = Draw.DrawRectangle(0f, 0, 3f, 1042f, 0x526EA9, null);
                border.Name = "mc_border";
                border.X = 715;
                this.mc_playersHolder.AddChild(border);

                AssetBase mc_separator = new AssetBase(menuMoba.moba_partyRoom_leftFrame_separator);
                mc_separator.Name = "separator";
                mc_separator.Width = 650;
                mc_separator.X = 32;
                mc_separator.Y = 155;
                mc_playersHolder.AddChild(mc_separator);

                // 90 * 8 + 5 gives 725, which puts the centred arrow on the panel's right edge.
                // Mouse input is turned off so it does not catch taps meant for the list.
                BitmapBase icon_arrow = new BitmapBase(menuHeroInventory.tab_frame_selection);
                icon_arrow.Name = "mc_arrow";
                icon_arrow.MouseChildren = false;
                icon_arrow.MouseEnabled = false;
                icon_arrow.Center();
                icon_arrow.X = 90 * 8 + 5;
                icon_arrow.Y = 425;
                mc_playersHolder.AddChild(icon_arrow);

                TextBase tf_playersLabel = new TextBase();
                tf_playersLabel.Name = "tf_playersLabel";
                tf_playersLabel.X = 32;
                tf_playersLabel.Y = 50;
                tf_playersLabel.Width = 512;
                tf_playersLabel.FontName = "BebasNeue";
                tf_playersLabel.FontSize = 50;
                tf_playersLabel.TextColor = 0xEAECF6;
                tf_playersLabel.StringID = "menu.moba_lobby_friends";
                // Right-aligned for Arabic and left-aligned for every other language; tf_title
                // uses the same rule.
                tf_playersLabel.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
                mc_playersHolder.AddChild(tf_playersLabel);

                // Half-transparent and ignores touches, so the glow only decorates the area behind
                // the team portraits.
                Sprite bgGlowHolder = new Sprite();
                bgGlowHolder.Name = "bgGlowHolder";
                bgGlowHolder.MouseChildren = false;
                bgGlowHolder.MouseEnabled = false;
                bgGlowHolder.X = 1314;
                bgGlowHolder.Y = 464;
                bgGlowHolder.Alpha = 0.5f;
                mc_lobbyHolder.AddChild(bgGlowHolder);

                // Each copy is shifted left by its own width and up by half its height, so its
                // right edge is centred vertically on the holder's origin.
                BitmapBase bg_glow_left = new BitmapBase(menuMoba.moba_partyRoom_bgGlow);
                bg_glow_left.Name = "bgGlowLeft";
                bg_glow_left.Bitmap.X = -bg_glow_left.Width;
                bg_glow_left.Bitmap.Y = bg_glow_left.Height * -0.5f;
                bgGlowHolder.AddChildAt(bg_glow_left, 0);

                bg_glow_left = new BitmapBase(menuMoba.moba_partyRoom_bgGlow);
                bg_glow_left.Name = "bgGlowLeft";
                bg_glow_left.Bitmap.X = -bg_glow_left.Width;
                bg_glow_left.Bitmap.Y = bg_glow_left.Height * -0.5f;
                // The second copy is mirrored by a 180-degree Y rotation, so it extends to the
                // right of the origin and the pair forms one symmetric glow.
                bg_glow_left.RotationY = 180;
                bgGlowHolder.AddChildAt(bg_glow_left, 0);

                // Select and touch sounds are turned off on the list because each tab button plays
                // "sfx_ui_tabs" itself, as set in FilterTabButtonCreateHandler.
                list_filterTabs = new ListBase();
                list_filterTabs.Name = "list_filterTabs";
                list_filterTabs.X = 32;
                list_filterTabs.Y = 92;
                list_filterTabs.SfxItemSelect = null;
                list_filterTabs.SfxItemTouchEnd = null;
                list_filterTabs.CreateItemFunction = FilterTabButtonCreateHandler;
                mc_playersHolder.AddChild(list_filterTabs);

                // Scaled to 0.7 and placed at the lobby base X of 725 plus 399.
                this.mc_portraitFrame = new AssetBase(menuMoba.moba_partyRoom_portraitFrame);
                this.mc_portraitFrame.Name = "mc_portraitFrame";
                this.mc_portraitFrame.ScaleX = .7f;
                this.mc_portraitFrame.ScaleY = .7f;
                this.mc_portraitFrame.X = 725 + 399;
                this.mc_portraitFrame.Y = 214;
                this.mc_lobbyHolder.AddChild(mc_portraitFrame);

                list_team = new MobaPartyPlayerList();
                list_team.Name = "list_team";
                list_team.X = 725 + 665;
                list_team.Y = 410;
                mc_lobbyHolder.AddChild(list_team);

                // Its text is set in OnPush: the lobby string in MOBA and the co-op mode string
                // otherwise.
                this.tf_vsLabel = new TextBase();
                this.tf_vsLabel.Name = "tf_vsLabel";
                this.tf_vsLabel.X = 725 + 5;
                this.tf_vsLabel.Y = 220;
                this.tf_vsLabel.Width = 306;
                tf_vsLabel.FontName = "BebasNeue";
                this.tf_vsLabel.FontSize = 100;
                this.tf_vsLabel.TextColor = 0xFFDBBB;
                tf_vsLabel.Filters = new[] { new GlowFilter(Color32.FromARGB(0x99FFDBBB), 36, 28, 3, false) };
                this.tf_vsLabel.MouseEnabled = false;
                mc_lobbyHolder.AddChild(this.tf_vsLabel);

                this.tf_yourTeamLabel = new TextBase();
                this.tf_yourTeamLabel.Name = "tf_yourTeamLabel";
                this.tf_yourTeamLabel.X = 725 - 70;
                this.tf_yourTeamLabel.Y = 295;
                this.tf_yourTeamLabel.Width = 456;
                tf_yourTeamLabel.FontName = "BebasNeue";
                this.tf_yourTeamLabel.FontSize = 50;
                this.tf_yourTeamLabel.TextColor = 0xB579E1;
                this.tf_yourTeamLabel.StringID = "menu.moba_your_team";
                mc_lobbyHolder.AddChild(this.tf_yourTeamLabel);

                // The mask is 727 by 826. OnPush raises its height to 926 in co-op, where the
                // footer tabs are hidden.
                Rectangle maskListPlayers = new Rectangle(0, 0, 727, 826);
                list_players = new ScrollableListBase(ListStrategies.VERTICAL, typeof(MobaLobbyPlayerItem), maskListPlayers, null, 1f, 1, 20f);
                list_players.Name = "list_players";
                list_players.X = 32;
                list_players.Y = 179;
                list_players.SfxItemDeselect = null;
                list_players.SfxItemSelect = null;
                list_players.SfxItemTap = null;
                list_players.AddMask();
                mc_playersHolder.AddChild(list_players);
            }

            //! Build: Rankings
            {
                // DisplayTab shows this holder for both the Rankings and the Rewards tab and hides
                // it for the other tabs.
                mc_rankingsHolder = new Sprite();
                mc_rankingsHolder.Name = "mc_rankingsHolder";
                this.AddChild(mc_rankingsHolder);

                Sprite bannerSeparator = new BitmapBase(menuLeaderboards.leaderboard_separator);
                bannerSeparator.Name = "mc_separator";
                bannerSeparator.MouseChildren = false;
                bannerSeparator.MouseEnabled = false;
                bannerSeparator.X = 48;
                bannerSeparator.Y = 216;
                mc_rankingsHolder.AddChild(bannerSeparator);

                tf_desc = new TextBase();
                tf_desc.Name = "tf_desc";
                tf_desc.X = 48;
                tf_desc.Y = 180;
                tf_desc.Width = 800;
                tf_desc.Align = TextFormatAlign.Left;
                tf_desc.Text = "DESCRIPTION";
                tf_desc.TextColor = 0xEAECF6;
                tf_desc.FontName = "BebasNeue";
                tf_desc.FontSize = 50;
                tf_desc.Filters = TextColors.LightBlueShadowLarge;

                // The banner is centred on this holder, so the name, rank and icon offsets below
                // are measured from the banner's centre.
                mc_bannerHolder = new Sprite();
                mc_bannerHolder.Name = "mc_bannerHolder";
                mc_bannerHolder.X = 1700;
                mc_bannerHolder.Y = 635;
                mc_rankingsHolder.AddChild(mc_bannerHolder);

                mc_banner = new BitmapBase(menuLeaderboards.leaderboard_banner);
                mc_banner.Name = "mc_banner";
                mc_banner.Center();
                mc_bannerHolder.AddChild(mc_banner);

                tf_playerRankLabel = new TextBase();
                tf_playerRankLabel.Name = "tf_playerRankLabel";
                tf_playerRankLabel.StringID = "menu.arena_rank";
                tf_playerRankLabel.X = -150;
                tf_playerRankLabel.Y = -70;
                tf_playerRankLabel.FontName = "Roboto";
                tf_playerRankLabel.FontSize = 30;
                tf_playerRankLabel.TextColor = 0x9698F4;
                mc_bannerHolder.AddChild(tf_playerRankLabel);

                tf_playerName = new TextBase();
                tf_playerName.Name = "tf_playerName";
                tf_playerName.X = -150;
                tf_playerName.Y = -200;
                tf_playerName.Text = "";
                tf_playerName.TextColor = 0x9698F4;
                tf_playerName.FontName = "BebasNeue";
                tf_playerName.FontSize = 60;
                mc_bannerHolder.AddChild(tf_playerName);

                // A 500-wide field starting at -250 keeps the large rank number centred under the
                // banner.
                tf_playerRank = new TextBase();
                tf_playerRank.Name = "tf_playerRank";
                tf_playerRank.Width = 500;
                tf_playerRank.X = -250;
                tf_playerRank.Y = 50;
                tf_playerRank.Text = "";
                tf_playerRank.FontName = "BebasNeue";
                tf_playerRank.FontSize = 235;
                tf_playerRank.Filters = new[] { new GlowFilter(Color32.FromARGB(0xAA9D54B1), 52, 36, 2, false) };
                mc_bannerHolder.AddChild(tf_playerRank);

                // Loaded without scaling and then shrunk to 0.85. Its horizontal centring happens
                // in LoadLeagueIcon after each load, because the width is unknown until then.
                mc_leagueIcon = new ImageLoaderBase();
                mc_leagueIcon.Name = "mc_leagueIcon";
                mc_leagueIcon.X = 3;
                mc_leagueIcon.Y = -482;
                mc_leagueIcon.ScaleMode = ScaleModes.NO_SCALE_OR_CROP;
                mc_leagueIcon.ScaleX = mc_leagueIcon.ScaleY = 0.85f;
                mc_bannerHolder.AddChild(mc_leagueIcon);

                // Both lists use listRankMask as their scroll mask and layoutMask for layout. Each
                // one also gets its own outer clip through AddMask, larger than the scroll mask
                // and starting at negative offsets.
                Rectangle listRankMask = new Rectangle(-3f, -3f, 1295, 878);
                Rectangle layoutMask = new Rectangle(0f, 0f, 1295, 805);
                Rectangle bgMask = new Rectangle(-40, -28, 1330, 875);
                list_rankings = new ScrollableListBase(ListStrategies.VERTICAL, typeof(RankItem), listRankMask, layoutMask, 1f, 1, 23f);
                list_rankings.Name = "list_rankings";
                list_rankings.X = 48;
                list_rankings.Y = 248;
                list_rankings.AddMask(bgMask);
                mc_rankingsHolder.AddChild(list_rankings);

                Rectangle layoutMask2 = new Rectangle(-50f, -28f, 1430, 875);
                list_rewards = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ArenaLeagueItem), listRankMask, layoutMask, 1f, 1, 22f);
                list_rewards.Name = "list_rewards";
                list_rewards.X = 49;
                list_rewards.Y = 269;
                list_rewards.AddMask(layoutMask2);
                mc_rankingsHolder.AddChild(list_rewards);
            }

            //! Build Footer
            {
                mc_tabsHolder = new Sprite();
                mc_tabsHolder.Name = "mc_tabsHolder";
                AddChild(mc_tabsHolder);

                //Background
                Sprite bg_bottom = new BitmapBase(commonMisc.bottom_frame);
                bg_bottom.Name = "mc_bottom";
                bg_bottom.MouseChildren = false;
                bg_bottom.MouseEnabled = false;
                // Anchored 108 above the bottom of Global.Master, so it follows the screen's
                // bottom edge instead of using a fixed Y.
                bg_bottom.Y = Global.Master.Bottom - 108;
                mc_tabsHolder.AddChild(bg_bottom);

                //! List: Tabs 
                Rectangle listTabsMask = new Rectangle(0, 0, 2048, 144);
                // A horizontal list whose scroll and layout masks are both 2048 by 144; tapping a
                // tab plays "sfx_ui_tabs".
                list_tabs = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(UserInterface.Controls.CommonButtons.CommonTabButton), listTabsMask, listTabsMask, 1f, 1, 0f);
                list_tabs.Name = "list_tabs";
                list_tabs.Y = 1018;
                list_tabs.SfxItemTap = "sfx_ui_tabs";
                mc_tabsHolder.AddChild(list_tabs);
            }

            //! Build: Progression
            {
                // Starts hidden; DisplayTab shows it only when the Progression tab is chosen.
                mc_mobaProgression = new MobaProgression();
                mc_mobaProgression.Name = "mc_mobaProgression";
                mc_mobaProgression.Visible = false;
                this.AddChild(mc_mobaProgression);
            }

            //! Buff button
            {
                // Starts hidden. OnFocusIn decides whether it is visible, and which label and
                // background it has, from the current boosts and whether the shop offers a
                // subscription.
                btn_buff = new AdventureRoundButton(menuWorldMap_v2.mobaPremiumButton);
                btn_buff.Name = "btn_buff";
                btn_buff.X = 1900;
                btn_buff.Y = 920;

                btn_buff.Textfield.X = -125;
                btn_buff.Textfield.Y = 72;
                btn_buff.Textfield.Width = 250;
                btn_buff.Textfield.FontSize = 25;
                btn_buff.Textfield.TextColor = 0xCADEFE;
                btn_buff.Textfield.AntiSpillType = AntiSpillType.Vertical;
                
                btn_buff.LabelID = "menu.moba_champion_select_subscription_active";

                btn_buff.AssetRedDot.X = 50;
                btn_buff.AssetRedDot.Y = -48;
                btn_buff.AssetRedDot.ScaleX = 0.95f;
                btn_buff.AssetRedDot.ScaleY = 0.95f;
                // The red dot is set to the New icon type whenever the button is shown.
                btn_buff.AssetRedDot.SetType(NewsIconType.New);

                btn_buff.mc_labelBackground.Height = 55;
                btn_buff.mc_labelBackground.Y = 48;

                btn_buff.ScaleX = 1f;
                btn_buff.ScaleY = 1f;
                btn_buff.Visible = false;
                mc_lobbyHolder.AddChild(btn_buff);
            }

            //! User Interactions
            {
                // Hidden at first; OnFocusIn and RefreshLoadout show it only to a MOBA host.
                btn_custom = new SimpleButton(commonButton.btn_large);
                btn_custom.Name = "btn_custom";
                btn_custom.X = 725 + 235;
                btn_custom.Y = 885;
                btn_custom.LabelID = "menu.moba_btn_create_custom_lobby";
                btn_custom.Textfield.Filters = TextColors.BasicShadow;
                btn_custom.Visible = false;
                mc_lobbyHolder.AddChild(btn_custom);

                // Defaults to the host "match now" label; OnPush changes it to "ready" when the
                // player joins as a guest.
                btn_battle = new SimpleButton(commonButton.btn_large_orange, false, 0.74f);
                btn_battle.Name = "btn_battle";
                btn_battle.X = 725 + 375;
                btn_battle.Y = 885;
                btn_battle.ScaleX = 1f;
                btn_battle.ScaleY = 1f;
                btn_battle.LabelID = "menu.common_btn_match_now";
                btn_battle.Textfield.FontSize = 57;
                btn_battle.Textfield.Filters = TextColors.BasicShadow;
                btn_battle.Textfield.Y = 64;
                mc_lobbyHolder.AddChild(btn_battle);

                // Hidden at first; RefreshLoadout shows it to a guest whose lobby-ready flag is
                // set.
                btn_notReady = new SimpleButton(commonButton.btn_large_grey);
                btn_notReady.Name = "btn_notReady";
                btn_notReady.X = 725 + 410;
                btn_notReady.Y = 888;
                btn_notReady.ScaleX = 1f;
                btn_notReady.ScaleY = 1f;
                btn_notReady.LabelID = "coop.grouplobby_btn_not_ready";
                btn_notReady.Textfield.FontSize = 57;
                btn_notReady.Textfield.Filters = TextColors.BasicShadow;
                btn_notReady.Visible = false;
                mc_lobbyHolder.AddChild(btn_notReady);
            }

            //! Build Title
            {
                mc_titleHolder = new Sprite();
                mc_titleHolder.Name = "mc_titleHolder";
                this.AddChild(mc_titleHolder);

                // DisplayTab sets its text to "menu.arena_title_" followed by the tab name.
                tf_title = new TextBase();
                tf_title.Name = "tf_title";
                tf_title.X = 48;
                tf_title.Y = 188;
                tf_title.Width = 1290;
                tf_title.FontName = "BebasNeue";
                tf_title.FontSize = 50;
                tf_title.TextColor = 0xEAECF6;
                tf_title.Filters = new[] { new GlowFilter(Ixtarex.Engine.Color32.Cyan, 20, 20, 1, false) };
                tf_title.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
                tf_title.MouseEnabled = false;
                mc_titleHolder.AddChild(tf_title);

                // Added to the menu itself and not to the title holder, so the season timer stays
                // visible on every tab until OnPush hides it in co-op.
                mc_seasonEnd = new Sprite();
                mc_seasonEnd.Name = "mc_seasonEnd";
                mc_seasonEnd.MouseChildren = false;
                mc_seasonEnd.MouseEnabled = false;
                mc_seasonEnd.X = 1310;
                mc_seasonEnd.Y = 1100;
                AddChild(mc_seasonEnd);

                // Counts down, which is what IsRewinding selects here. The localised "season ends
                // in" prefix is wrapped in a font tag so it takes a different colour from the
                // time.
                mc_seasonEndTimer = new TimerText();
                mc_seasonEndTimer.Name = "mc_seasonEndTimer";
                mc_seasonEndTimer.IsRewinding = true;
                mc_seasonEndTimer.Textfield.Width = 500;
                mc_seasonEndTimer.Textfield.FontName = "BebasNeue";
                mc_seasonEndTimer.Textfield.FontSize = 40;
                mc_seasonEndTimer.Textfield.Align = TextFormatAlign.Left;
                mc_seasonEndTimer.Textfield.TextColor = 0xEAECF6;
                mc_seasonEndTimer.Textfield.X = 15;
                // Moved up by half its height so the text is vertically centred on mc_seasonEnd's
                // Y.
                mc_seasonEndTimer.Textfield.Y = -0.5f * mc_seasonEndTimer.Textfield.Height;
                mc_seasonEndTimer.Prefix = "<font color='#8892c8'>" + LocalizationManager.FromStringID("menu.arena_season_end_in") + "</font> ";
                mc_seasonEndTimer.Visible = false;
                mc_seasonEnd.AddChild(mc_seasonEndTimer);
            }

            //! Build: Header
            {
                // Hidden at first; DisplayTab shows it only on the Rankings tab.
                this.btn_findMe = new SimpleButton(commonButton.btn_large, true);
                this.btn_findMe.Name = "btn_findMe";
                btn_findMe.Textfield.Filters = TextColors.BasicShadow;
                btn_findMe.LabelID = "menu.rankings_btn_find_me";
                btn_findMe.ScaleX = btn_findMe.ScaleY = 0.8f;
                btn_findMe.X = 1187;
                btn_findMe.Y = 175;
                btn_findMe.Visible = false;
                AddChild(btn_findMe);
            }

            //! Bridges
            {
                _multiplayerBridge = Root.GetBridge<MultiplayerBridge>();
                _leaderboardBridge = Root.GetBridge<LeaderboardsBridge>();
                _socialBridge = Root.GetBridge<SocialBridge>();
            }

            //! MiniMinimized Chat
            {
                // The tooltip is built only when minimized chat is on, chat is unlocked and the
                // profile has no legal restrictions; DisplayTab uses the same test before showing
                // the chat.
                if (ShowMinimizedChat && Root.Profile.IsChatUnlocked() && !TrackingBridgeRef.Profile.IsUnderLegalRestrictions)
                {
                    mc_tooltip = new SimpleTooltip(800, 550, 95, false, true);
                    mc_tooltip.Name = "mc_tooltip";
                    mc_tooltip.AutoSize = true;
                    AddChild(mc_tooltip);

                    mc_tooltip.TitleAsset.StringID = "coop.grouplobby_lfg_hint_title";
                    mc_tooltip.BodyTextAsset.StringID = "coop.grouplobby_lfg_hint_body";

                    mc_tooltip.ScaleX = mc_tooltip.ScaleY = 0.8f;
                    mc_tooltip.X = 1520;
                    mc_tooltip.Y = 300;
                    mc_tooltip.Show();

                    // Moves the tooltip left when it runs past the master's right edge. For
                    // example, a right edge of 2060 against a master right of 2048 moves it 2060 -
                    // 2048 - 5 = 7 to the left.
                    Rectangle tooltipBounds = mc_tooltip.GetBounds(this);
                    if (tooltipBounds.Right > Global.Master.Right)
                    {
                        mc_tooltip.X -= tooltipBounds.Right - Global.Master.Right - 5;
                    }
                }
            }

            // Must be filled before OnFocusIn sets list_tabs.ItemCount, because the tab handlers
            // index into this list.
            this._activeTabs = new List<MobaTab>() { MobaTab.Lobby, MobaTab.Rankings, MobaTab.Rewards, MobaTab.Progression };
        }

        /// <summary>
        /// StartMatchmaking is subscribed here, at base level, instead of in the focused set, so it
        /// keeps firing while another menu covers this one. StartMatchmacking removes it on the
        /// custom-lobby path.
        /// </summary>
        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();

            _multiplayerBridge.StartMatchmaking += OnStartMatchmaking;
        }

        protected override void UnregisterBaseListeners()
        {
            base.UnregisterBaseListeners();

            _multiplayerBridge.StartMatchmaking -= OnStartMatchmaking;
        }

        /// <summary>
        /// Touch and list handlers are attached only while the menu has focus, and RefreshLoadout
        /// runs from the bridge's OnGroupRoomUpdated callback.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            //! UI Interactions
            btn_battle.TouchEnd += BattleTouchEndHandler;
            btn_notReady.TouchEnd += NotReadyTouchEndHandler;
            btn_custom.TouchEnd += CustomTouchEndHandler;
            list_players.ItemData += PlayersItemDataHandler;
            list_players.ItemTap += PlayersItemTapHandler;
            list_team.ItemTouchEnd += TeamItemTouchEndHandler;
            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectionHandler;
            list_filterTabs.ItemSelect += FilterTabButtonSelectHandler;
            list_filterTabs.ItemDeselect += FilterTabButtonDeselectHandler;

            //! Rankings
            list_rankings.ItemData += RankItemDataHandler;
            list_rankings.ItemTap += RankItemTapHandler;
            list_rewards.ItemData += RewardsItemDataHandler;
            btn_findMe.TouchEnd += FindMeButtonTouchEndHandler;

            btn_buff.TouchEnd += BuffTouchEndHandler;

            //! Listeners
            _multiplayerBridge.OnGroupRoomUpdated = OnGroupRoomUpdated;
            // OnGroupRoomUpdated above is assigned, not added, so this menu replaces any other
            // handler and clearing it on focus out leaves the slot empty. Online status changes
            // refresh the invite list count.
            this.Stage.World.GetGlobalComponent<GameHolosSessionsComponent>().OnlineStatusChanged += OnOnlineStatusChanged;
        }

        /// <summary>
        /// Detaches exactly the handlers attached in RegisterFocusedListeners, in the same order.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            //! UI Interactions
            btn_battle.TouchEnd -= BattleTouchEndHandler;
            btn_notReady.TouchEnd -= NotReadyTouchEndHandler;
            btn_custom.TouchEnd -= CustomTouchEndHandler;
            list_players.ItemData -= PlayersItemDataHandler;
            list_players.ItemTap -= PlayersItemTapHandler;
            list_team.ItemTouchEnd -= TeamItemTouchEndHandler;
            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectionHandler;
            list_filterTabs.ItemSelect -= FilterTabButtonSelectHandler;
            list_filterTabs.ItemDeselect -= FilterTabButtonDeselectHandler;

            //! Rankings
            list_rankings.ItemData -= RankItemDataHandler;
            list_rankings.ItemTap -= RankItemTapHandler;
            list_rewards.ItemData -= RewardsItemDataHandler;
            btn_findMe.TouchEnd -= FindMeButtonTouchEndHandler;

            btn_buff.TouchEnd -= BuffTouchEndHandler;

            //! Listeners
            _multiplayerBridge.OnGroupRoomUpdated = null;
            this.Stage.World.GetGlobalComponent<GameHolosSessionsComponent>().OnlineStatusChanged -= OnOnlineStatusChanged;
        }

        /// <summary>
        /// e.Param carries MultiplayerParams when the menu is pushed; the mode, lobby type and, for
        /// co-op, the difficulty are copied into the bridge and its GameClientComponent for later
        /// requests to use.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            if (e.Param != null)
            {
                _multiplayerBridge.MultiplayerGameMode = (e.Param as MultiplayerParams).MultiplayerGameMode;
                _multiplayerBridge.GameClientComponent.CurrentGameMode = _multiplayerBridge.MultiplayerGameMode;
                _multiplayerBridge.GameClientComponent.CurrentLobbyType = (e.Param as MultiplayerParams).MultiplayerLobbyType;
            
                if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
                {
                    this.ViewId = "menu_coopLobby";
                }
            }

            // base.OnPush runs only outside the guest range. A guest's battle button becomes
            // "ready", and in co-op the view id names the guest variant.
            if (_multiplayerBridge.CurrentMobaState >= MobaStates.PartyAsGuestStart && _multiplayerBridge.CurrentMobaState <= MobaStates.PartyAsGuestEnd)
            {
                this.btn_battle.LabelID = "coop.grouplobby_btn_ready";
                if (_multiplayerBridge.MultiplayerGameMode == GameMode.COOP)
                {
                    this.ViewId = "menu_coopLobbyGuest";
                }
            }
            else
            {
                base.OnPush(sender, e);
            }

            // Outside MOBA the footer tabs and season timer are hidden, co-op labels replace the
            // MOBA ones, and the player list mask grows to 926 to fill the space left by the
            // footer. This branch reads e.Param without checking it.
            if (_multiplayerBridge.MultiplayerGameMode != GameMode.MOBA)
            {
                _multiplayerBridge.GameClientComponent.MultiplayerDifficulty =  (e.Param as MultiplayerParams).MultiplayerDifficulty;
                mc_tabsHolder.Visible = false;
                mc_seasonEnd.Visible = false;
                tf_title.StringID = "coop.grouplobby_mode_coop";
                tf_vsLabel.StringID = "coop.grouplobby_mode_coop";
                TitleStrId = "coop.grouplobby_title";
                list_players.ListMask.Height = 926;
            }
            else
            {
                tf_vsLabel.StringID = "menu.moba_lobby";
            }

            // The party room VFX plays through MinimizedChat; OnPop calls ReleaseVFX, and
            // RefreshLoadout shows the holder only while a slot is empty.
            Root.GetControl<MinimizedChat>().PlayVFX("3d/VFX/menus/multiplayer/vfx_menus_multi_partyroom.bdae");
        }

        /// <summary>
        /// The heavy setup runs only while IsDataUpToDate is false, and it sets that flag at the
        /// end, so later focus returns only refresh the progression panel and reconnect the
        /// FreemiumBar callbacks.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate)
            {
                var localClanComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
                // Four tabs are shown and the first (Lobby) is selected. The filter tabs show
                // guild members only when the player has a clan and no legal restrictions: 2 tabs,
                // otherwise 1.
                this.list_tabs.ItemCount = this._activeTabs.Count;
                this.list_tabs.SelectedIndex = 0;
                this.list_filterTabs.ItemCount = (localClanComponent.HasClan && !Root.Profile.IsUnderLegalRestrictions) ? 2 : 1;
                this.list_filterTabs.SelectedIndex = 0;

                // Runs before the host and guest branch, so list_team has its slot count before
                // EnterPartyRoomRequest calls back into RefreshLoadout.
                this.InitData();

                if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
                {
                    Root.GetBridge<GameplayBridge>().ClearUnlockable(LevelType.Moba, "");
                }

                // Outside the guest range the player owns the room: kicks are enabled, entering
                // the room is requested, and the custom-lobby button is shown only in MOBA.
                if ((int)_multiplayerBridge.CurrentMobaState < (int)MobaStates.PartyAsGuestStart || (int)_multiplayerBridge.CurrentMobaState > (int)MobaStates.PartyAsGuestEnd)
                {
                    list_team.IsRoomOwner = true;
                    list_team.OnPlayerKicked = OnPlayerKickedHandler;

                    this._multiplayerBridge.EnterPartyRoomRequest(OnPartyRoomEntered);
                    this.btn_custom.Visible = _multiplayerBridge.MultiplayerGameMode == GameMode.MOBA;
                }
                else
                {
                    //! Update availability
                    for (int i = 0; i < this.list_players.ItemCount; ++i)
                    {
                        // As a guest, every friend row that is already loaded is marked
                        // unavailable, since a guest sends no invites from here.
                        var item = this.list_players.GetItemByDataIndex(i) as MobaLobbyPlayerItem;

                        if (item != null && item.FriendVO != null)
                        {
                            item.IsAvailable = false;
                        }
                    }
                    this.btn_custom.Visible = false;
                }

                if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
                {
                    // The timer starts only when the remaining season time has positive
                    // Milliseconds, and stays hidden otherwise.
                    var time = Root.GetBridge<GameplayBridge>().GetModeRemainedSeasonTimer(LevelType.Moba);
                    if (time.Milliseconds > 0)
                    {
                        mc_seasonEndTimer.Timer = time;
                        mc_seasonEndTimer.ResumeTimer();
                        // This handler is added again on each full data load. OnFocusRegained
                        // removes it before adding, and OnPop and OnMobaSeasonEnd remove it.
                        mc_seasonEndTimer.TimerComplete += OnMobaSeasonEnd;
                    }
                    mc_seasonEndTimer.Visible = time.Milliseconds > 0;

                    // Chat follows the lobby mode, MOBA or Coop; OnPop sets it back to Default.
                    Root.GetBridge<UserInterface.Bridges.Chat.ChatBridge>().ChatGameMode = ChatGameMode.MOBA;
                }
                else
                {
                    Root.GetBridge<UserInterface.Bridges.Chat.ChatBridge>().ChatGameMode = ChatGameMode.Coop;
                }

                // Keeps only boosts whose stat type is AllMobaChampionsAvailable.
                // BuffTouchEndHandler repeats the same filter.
                List<PlayerBoost> playerBoost = Root.GetBridge<PlayerProfileBridge>().GetAllBoost();
                List<PlayerBoost> buffList = new List<PlayerBoost>();
                foreach (var boost in playerBoost)
                {
                    switch (((PlayerStatBoostModifier)boost).Type)
                    {
                        case global::Game.PlayerStats.Type.AllMobaChampionsAvailable:
                            buffList.Add(boost);
                            break;
                    }
                }

                // The buff button is visible only in MOBA when the CRM component exists and the
                // shop has a subscription item. CRM may be null, which hides the button.
                var crmComponent = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
                btn_buff.Visible = (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA && crmComponent != null && crmComponent.IsThereASubscriptionItemInTheShop());

                // With no matching boost, the button shows the inactive label and the "off"
                // background, and its visibility is cached under "MobaPremium".
                if (buffList.Count == 0)
                {
                    btn_buff.LabelID = "menu.moba_champion_select_subscription_inactive";
                    btn_buff.AssetBackground.Img = menuWorldMap_v2.mobaPremiumButton_off;
                    Root.SetCachedData("MobaPremium",btn_buff.Visible);
                }
                else if (!Root.Profile.IsSubscriptionPopUpShowed)
                {
                    // With an active boost, the boost popup opens once per profile: the flag is
                    // set right after opening it, so later focus-ins skip this step.
                    BuffTouchEndHandler(null, null);
                    Root.Profile.SetSubscriptionPopUpShowed(true);
                }

                IsDataUpToDate = true;
            }
            else 
            {
                // Once the data is loaded, coming back while on Progression hides the chat and
                // refreshes that panel, which DisplayTab would otherwise do only on a tab change.
                if (_currentTab == MobaTab.Progression)
                {
                    Root.GetControl<MinimizedChat>().Hide();
                    mc_mobaProgression.RefreshData(false);
                }
            }

            // Back and home from FreemiumBar are sent to this menu while it has focus; OnFocusOut
            // clears both.
            Root.GetControl<FreemiumBar>().OnBackPressed = OnBackPressed;
            Root.GetControl<FreemiumBar>().OnHomePressed = OnHomePressed;
        }

        /// <summary>
        /// Rearms the season timer when focus comes back from a covering menu, removing the
        /// completion handler first so it is attached only once.
        /// </summary>
        public override void OnFocusRegained()
        {
            base.OnFocusRegained();

            if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                var time = Root.GetBridge<GameplayBridge>().GetModeRemainedSeasonTimer(LevelType.Moba);
                if (time.Milliseconds > 0)
                {
                    mc_seasonEndTimer.TimerComplete -= OnMobaSeasonEnd;
                    mc_seasonEndTimer.Timer = time;
                    mc_seasonEndTimer.ResumeTimer();
                    mc_seasonEndTimer.TimerComplete += OnMobaSeasonEnd;
                }
                mc_seasonEndTimer.Visible = time.Milliseconds > 0;
            }
        }

        /// <summary>
        /// In the metagame environment home loads the HUB and nothing else happens. Otherwise
        /// leaving with anyone else in the team needs confirmation.
        /// </summary>
        private void OnHomePressed()
        {
            if (Root == null)
            {
                return;
            }
            
            if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
            {
                Root.GetBridge<GameplayBridge>().LoadHUB();
                return;
            }

            // Counts filled team slots. More than one means other players are present, so leaving
            // the group asks for confirmation with "home" as the param.
            var availableSlots = this.list_team.Champions.FindAll(x => x != null);
            if (availableSlots.Count > 1)
            {
                Root.GetControl<GenericAlert>().Alert("coop.grouplobby_leave_group_confirmation_body", "coop.grouplobby_leave_group_confirmation_title", "menu.common_btn_ok", "menu.common_btn_cancel", OnleaveGroupConfirmHandler, true, false, null, "home", true, true, false, false);
            }
            else
            {
                // Alone in the room, the mode is reset to None and the stack goes back to the root
                // menu without asking.
                Root.GetBridge<MultiplayerBridge>().MultiplayerGameMode = GameMode.None;
                this.MenuStack.PopAllAbove(Root.RootClass);
            }
        }

        /// <summary>
        /// Same rules as OnHomePressed, but the confirmation carries "back" and the solo path pops
        /// only this menu.
        /// </summary>
        private void OnBackPressed()
        {
            if (Root == null)
            {
                return;
            }
            
            if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
            {
                Root.GetBridge<GameplayBridge>().LoadHUB();
                return;
            }

            var availableSlots = this.list_team.Champions.FindAll(x => x != null);
            if (availableSlots.Count > 1)
            {
                Root.GetControl<GenericAlert>().Alert("coop.grouplobby_leave_group_confirmation_body", "coop.grouplobby_leave_group_confirmation_title", "menu.common_btn_ok", "menu.common_btn_cancel", OnleaveGroupConfirmHandler, true, false, null, "back", true, true, false, false);
            }
            else
            {
                Root.GetBridge<MultiplayerBridge>().MultiplayerGameMode = GameMode.None;
                Root.MenuStack.Pop();
            }
        }

        /// <summary>
        /// Shared by the home, back and shop confirmations. The alert's Params string says which
        /// exit to take, and a cancel or a null answer does nothing.
        /// </summary>
        private void OnleaveGroupConfirmHandler(object sender, PopUpAnswer args)
        {
            if (Root == null)
            {
                return;
            }
            
            if (args != null && args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                Root.GetBridge<MultiplayerBridge>().MultiplayerGameMode = GameMode.None;
                if ((string)(args.Params) == "back")
                {
                    Root.MenuStack.Pop();
                }
                else if ((string)(args.Params) == "shop")
                {
                    // The team room is exited only before the queue starts. The shop redirect itself
                    // happens in every case.
                    if ((int)_multiplayerBridge.CurrentMobaState < (int)MobaStates.QueueStart)
                    {
                        _multiplayerBridge.ExitGroupPlayTeamRoom();
                    }
                    RedirectionManager.Redirect(Root, RedirectionType.Shop, null, null, null, null, null, null, "menu.shop_tab_subscriptions", "AutoRenew");
                }
                else
                {
                    // Any other param, which here is "home", returns to the root menu.
                    this.MenuStack.PopAllAbove(Root.RootClass);
                }
            }
        }

        /// <summary>
        /// Clears the FreemiumBar callbacks set in OnFocusIn so back and home on a covering menu do
        /// not reach this lobby.
        /// </summary>
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);

            Root.GetControl<FreemiumBar>().OnBackPressed = null;
            Root.GetControl<FreemiumBar>().OnHomePressed = null;
        }

        /// <summary>
        /// Removes the timer handler, leaves the team room when the player was still before the
        /// queue, and restores the default chat mode and VFX.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            if (mc_seasonEndTimer != null)
            {
                mc_seasonEndTimer.TimerComplete -= OnMobaSeasonEnd;
            }
            // The team room is left only while the player is not queued yet (a search pops the lobby and goes on).
            if ((int)_multiplayerBridge.CurrentMobaState < (int)MobaStates.QueueStart)
            {
                _multiplayerBridge.ExitGroupPlayTeamRoom();
            }
            
            Root.GetBridge<ChatBridge>().ChatGameMode = ChatGameMode.Default;
            Root.GetControl<MinimizedChat>().ReleaseVFX();
        }

        /// <summary>
        /// Opens the boost popup when a champion-unlock boost is active. Otherwise it sends the
        /// player to the subscriptions shop tab if one is offered, or shows the popup with an
        /// expired placeholder. OnFocusIn also calls it with null arguments.
        /// </summary>
        private void BuffTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            List<PlayerBoost> buffList = Root.GetBridge<PlayerProfileBridge>().GetAllBoost();
            List<PlayerBoost> buffList2 = new List<PlayerBoost>();
            foreach (var boost in buffList)
            {
                switch (((PlayerStatBoostModifier)boost).Type)
                {
                    case global::Game.PlayerStats.Type.AllMobaChampionsAvailable:
                        buffList2.Add(boost);
                            break;
                }
            }
            // Any active AllMobaChampionsAvailable boosts are passed to ActiveBuffPopUp as they
            // are.
            if (buffList2.Count > 0)
            {
                this.MenuStack.Push(typeof(ActiveBuffPopUp),new ActiveBuffPopUpParam()
                    {
                        PlayerBoosts = buffList2
                    });
            }
            else
            {
                var crmComponent = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
                if (crmComponent != null && crmComponent.IsThereASubscriptionItemInTheShop())
                {
                    // Going to the shop leaves the lobby, so with other players present a
                    // confirmation carrying "shop" comes first, and OnleaveGroupConfirmHandler
                    // completes the redirect.
                    var availableSlots = this.list_team.Champions.FindAll(x => x != null);
                    if (availableSlots.Count > 1)
                    {
                        Root.GetControl<GenericAlert>().Alert("coop.grouplobby_leave_group_confirmation_body", "coop.grouplobby_leave_group_confirmation_title", "menu.common_btn_ok", "menu.common_btn_cancel", OnleaveGroupConfirmHandler, true, false, null, "shop", true, true, false, false);
                    }
                    else
                    {
                        // Alone, the mode is reset to None and the shop opens straight away on its
                        // subscriptions tab.
                        Root.GetBridge<MultiplayerBridge>().MultiplayerGameMode = GameMode.None;
                        RedirectionManager.Redirect(Root, RedirectionType.Shop, null, null, null, null, null, null, "menu.shop_tab_subscriptions", "AutoRenew");
                    }
                }
                else
                {
                    // With no subscription item in the shop, a boost is built whose Expiration is
                    // one hour before the server time, so the popup receives an entry that has
                    // already expired.
                    PlayerStatBoostModifier buff = new PlayerStatBoostModifier();
                    buff.Type = global::Game.PlayerStats.Type.AllMobaChampionsAvailable;
                    buff.Expiration = GameApplication.Instance.World.GetWorldServerTime().AddHours(-1);
                    buffList2.Add(buff);

                    this.MenuStack.Push(typeof(ActiveBuffPopUp), new ActiveBuffPopUpParam()
                    {
                        PlayerBoosts = buffList2
                    });
                    // The popup is looked up again on the stack after the push so it can be given
                    // the "subscription inactive" title.
                    this.MenuStack.GetMenuByType<ActiveBuffPopUp>().SetTitle("menu.moba_champion_select_popup_subscription_inactive_title");
                }
            }
        }

        /// <summary>
        /// Switches the bridge to MOBA with the MobaCustom lobby type and requests a queue without
        /// a callback. The "CustomMobaMatch" throbber opened here blocks input until that
        /// transaction ends.
        /// </summary>
        private void CustomTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("CustomMobaMatch", null, true);

            var multiplayerBridge = Root.GetBridge<MultiplayerBridge>();
            //! Set up match
            multiplayerBridge.MultiplayerGameMode = multiplayerBridge.GameClientComponent.CurrentGameMode = GameMode.MOBA;
            multiplayerBridge.GameClientComponent.CurrentLobbyType = LobbyType.MobaCustom;
            multiplayerBridge.GetQueueRequest(null);
        }

        /// <summary>
        /// Scrolls to the player's own row when the ranks are loaded, the player's rank is below 96
        /// and the list shows the top ranks. Otherwise it toggles between top and around-me and
        /// fetches again. For example, a first rank of 1 and an own rank of 20 scroll to index 19.
        /// </summary>
        private void FindMeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_leaderboardVO?.Ranks?.Count > 0 && _leaderboardVO?.Rank?.Rank < 96 && !AroundMe)
            {
                var startingRank = this._leaderboardVO.Ranks[0].Rank;
                // A rank of 1 or lower scrolls to index 0 instead of subtracting.
                var rank = this._leaderboardVO.Rank.Rank > 1 ? this._leaderboardVO.Rank.Rank - startingRank : 0;
                this.list_rankings.DisplayList(rank);
            }
            else
            {
                // Each toggle swaps the label and starts a new request with the new AroundMe
                // value; RankingDataCallback ends the throbber.
                AroundMe = !AroundMe;
                this.btn_findMe.LabelID = AroundMe ? "menu.rankings_btn_top_100" : "menu.rankings_btn_find_me";
                Root.GetControl<Throbber>().TransactionBegin("GetMobaRankings", null, true);
                Root.GetBridge<LeaderboardsBridge>().GetOnlineLeaderboardRequest<TimeLimitedMobaEvent>(RankingDataCallback, AroundMe);
            }
        }

        /// <summary>
        /// Runs once when the season countdown ends: it detaches itself, blocks input with a
        /// throbber and schedules OnDelayForReset after 2500 through Tween.DelayedCall.
        /// </summary>
        private void OnMobaSeasonEnd(object sender, object param)
        {
            mc_seasonEndTimer.TimerComplete -= OnMobaSeasonEnd;
            
            if (Root == null)
            {
                return;
            }
            Root.GetControl<Throbber>().TransactionBegin("DelayForReset", null, true);
            Tween.DelayedCall(2500, OnDelayForReset);
        }

        /// <summary>
        /// Ends the reset throbber and returns to the mode's entry menu, MobaModeSelection or
        /// CoopMain, only if that menu is on the stack; otherwise the stack is left alone.
        /// </summary>
        private void OnDelayForReset(object param)
        {
            Root.GetControl<Throbber>().TransactionEnd("DelayForReset");

            if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                if (MenuStack.GetMenuByType<MobaModeSelection>() != null)
                {
                    this.MenuStack.PopAllAbove(typeof(MobaModeSelection));
                }
            }
            else
            {
                if (MenuStack.GetMenuByType<CoopMain>() != null)
                {
                    this.MenuStack.PopAllAbove(typeof(CoopMain));
                }
            }
        }

        /// <summary>
        /// Called by InviteFriend when an invitation gets an answer; it stops the invite throbber
        /// on every list_players row whose friend FedID matches the reply.
        /// </summary>
        private void OnInvitationAnswered(GroupPlayRoomInviteAnswerEventArgs response)
        {
            if (response?.FedId != null)
            {
                for (int i = 0; i < this.list_players.ItemCount; ++i)
                {
                    var item = this.list_players.GetItemByDataIndex(i) as MobaLobbyPlayerItem;

                    if (item != null && item.FriendVO != null && item.BtnInvite.ShowThrobber && item.FriendVO.FedID == response.FedId)
                    {
                        item.BtnInvite.ShowThrobber = false;
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Connected to list_team.OnPlayerKicked only when this player owns the room, so only the
        /// owner's kicks reach the bridge.
        /// </summary>
        private void OnPlayerKickedHandler(PlayerVO playerVo)
        {
            this._multiplayerBridge.KickFriend(playerVo.FedId);
        }

        #region Filter_tabs

        /// <summary>
        /// Builds each filter tab button, placed by index with a 36 + 130 = 166 step: tab 0 sits at
        /// X 0 and tab 1 at X 166. Index 0 is labelled friends and index 1 guild members.
        /// </summary>
        private DisplayObject FilterTabButtonCreateHandler(int itemIndex, params object[] args)
        {
            CommonTabButton item = new CommonTabButton(menuMoba.moba_partyRoom_tab_off, menuMoba.moba_partyRoom_tab_on);
            item.Name = "item_" + itemIndex;
            item.X = (36  + 130) * itemIndex;
            item.AssetBackground.X = 0;
            item.AssetBackground.Y = 0;
            item.AssetSelected.X = 0;
            item.AssetSelected.Y = 0;
            item.Textfield.X = 0;
            item.Textfield.Width = item.AssetBackground.Width;
            item.Textfield.FontSize = 35;
            item.SfxTouchEnd = "sfx_ui_tabs";
            // The hit area is the background's bounds, so taps on text spilling past the
            // background do not select the tab.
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

        private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as CommonTabButton).IsSelected = true;
            // Selecting either filter tab starts a friend refresh. RefreshCallback then resets
            // list_players.ItemCount for the newly selected index.
            this.OnRefreshMobaAvailablePlayers(null, null);
        }

        private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as CommonTabButton).IsSelected = false;
        }
        #endregion

        #region List_team
        /// <summary>
        /// Both the room-entered callback and the room-updated callback redraw the team from
        /// PlayersUserTeam. OnGroupRoomUpdated does not use the room VO it receives.
        /// </summary>
        private void OnPartyRoomEntered()
        {
            this.RefreshLoadout(this.list_team, this._multiplayerBridge.PlayersUserTeam);
        }

        private void OnGroupRoomUpdated(MobaRoomVO roomVo)
        {
            this.RefreshLoadout(this.list_team, this._multiplayerBridge.PlayersUserTeam);
        }

        /// <summary>
        /// Brings the team slots in line with the player list. It reports and clears on departures,
        /// updates or adds each player, promotes this player to leader when needed, updates friend
        /// availability, and then sets the button states and layout.
        /// </summary>
        private void RefreshLoadout(MobaPartyPlayerList loadout, List<PlayerVO> players)
        {
            int playerCount = 0;
            for (int i = 0; i < loadout.Champions.Count; ++i)
            {
                if (loadout.Champions[i] != null)
                {
                    ++playerCount;
                }
            }
            // Fewer players than filled slots means someone left: the leaver is named in an alert
            // when found, and the slots are cleared before the loop below matches players against
            // them.
            if (players.Count < playerCount)
            {
                var playerLeft = loadout.FindWhoLeft(players);
                if (playerLeft != null)
                {
                    Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.grouplobby_error_player_left_body", playerLeft.PlayerName), "coop.grouplobby_error_player_left_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, true);
                }
                loadout.ClearPlayers();
            }
            // A player whose FedId already sits in a slot is updated in place; any player not
            // found in a slot is treated as new and added.
            foreach (var player in players)
            {
                bool isNewPlayer = true;
                for (int i = 0; i < loadout.ItemCount; ++i)
                {
                    var item = loadout.GetItem(i) as GroupLobbyChampionPortraitItem;

                    if (item.PlayerVo != null && item.PlayerVo.FedId == player.FedId)
                    {
                        // The champion is reassigned only when the hero id changes, while the
                        // player VO is replaced on every pass.
                        if (item.ChampionVO?.HeroID != player.PlayerChampionVo?.HeroID)
                        {
                            item.ChampionVO = player.PlayerChampionVo;
                        }
                        item.PlayerVo = player;
                        // The host's portrait never shows the ready mark; other players show their
                        // own lobby-ready flag.
                        item.IsLobbyReady = !player.IsHost && player.IsLobbyReady;

                        isNewPlayer = false;
                    }
                }

                // _hostId follows whichever player currently has IsHost set.
                if (player.IsHost && this._hostId != player.FedId)
                {
                    this._hostId = player.FedId;
                }

                if (isNewPlayer)
                {
                    // The local player's Elo score is copied onto its VO before it is added. A
                    // remote player has its chat invite button hidden instead, so it cannot be
                    // invited again.
                    if (player.IsActivePlayer)
                    {
                        player.MobaScore = this._socialBridge.Profile.MobaSection.EloScore;
                    }
                    else
                    {
                        //NOTE find chat item and remove the invite button to avoid spam 
                        var chatMenu = this.MenuStack.GetMenuByType<UserInterface.Menus.Chat.Chat>();
                        // Runs only when the Chat menu is on the stack; rows sent by the joining
                        // player have their invite button hidden.
                        if (chatMenu != null)
                        {
                            foreach (ChatItem chatItem in chatMenu.ChatItems.GetAllDisplayItems())
                            {
                                if (chatItem.ItemVO != null && chatItem.ItemVO.SenderFedId == player.FedId)
                                {
                                    if (chatItem.InviteButton.Visible)
                                    {
                                        chatItem.InviteButton.Visible = false;
                                    }
                                }
                            }
                        }
                    }

                    // Every new player is added to a slot and the connect sound plays, as long as
                    // Root still exists.
                    loadout.AddPlayer(player);
                    
                    if (Root != null)
                    {
                        Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_online_player_connect");
                    }
                }
                
                // When this player is now host and active but does not yet own the list while
                // still in the guest range, the leader has left. The player takes ownership and
                // kick rights, the buttons switch to host mode, the state becomes PartyAsHostRun
                // and an alert explains the change.
                if (player.IsHost && player.IsActivePlayer && !list_team.IsRoomOwner)
                {
                    if ((int)this._multiplayerBridge.CurrentMobaState >= (int)MobaStates.PartyAsGuestStart && (int)this._multiplayerBridge.CurrentMobaState <= (int)MobaStates.PartyAsGuestEnd)
                    {
                        list_team.IsRoomOwner = true;
                        list_team.OnPlayerKicked = OnPlayerKickedHandler;
                        //! Update the battleButton
                        this.btn_battle.LabelID = "menu.common_btn_match_now";
                        this.btn_battle.MouseEnabled = true;
                        this.btn_battle.Visible = true;
                        this.btn_notReady.Visible = false;

                        //! Popup saying the admin left so we are now leaders
                        this._multiplayerBridge.CurrentMobaState = MobaStates.PartyAsHostRun;
                        Root.GetControl<GenericAlert>().Alert("coop.grouplobby_leader_left_body_new_leader", "coop.grouplobby_leader_left_title");
                    }
                }

            }

            // A friend row is available only when no invite to that friend is in progress and the
            // friend is not in the team.
            for (int i = 0; i < this.list_players.ItemCount; ++i)
            {
                var item = this.list_players.GetItemByDataIndex(i) as MobaLobbyPlayerItem;

                if (item != null && item.FriendVO != null)
                {
                    bool isIngame = false;
                    foreach (var player in players)
                    {
                        if (item.FriendVO.FedID == player.FedId)
                        {
                            isIngame = true;
                            break;
                        }
                    }

                    //! Update availability
                    item.IsAvailable = (!this._multiplayerBridge.IsInviteInProgress(item.FriendVO.FedID) && !isIngame);
                }
            }

            // True only when every team slot has a PlayerVo, which means the room is full; it
            // decides whether the VFX holder is shown at the end.
            bool everyoneReady = true;
            for (int i = 0; i < loadout.ItemCount; ++i)
            {
                var item = loadout.GetItem(i) as GroupLobbyChampionPortraitItem;
                everyoneReady = everyoneReady && item.PlayerVo != null;
            }

            // For a non-host player, battle shows while not ready and not-ready shows while ready.
            if (this._multiplayerBridge.CurrentPlayer != null && this._multiplayerBridge.CurrentPlayer != null && !this._multiplayerBridge.CurrentPlayer.IsHost)
            {
                this.btn_battle.Visible = !this._multiplayerBridge.CurrentPlayer.IsLobbyReady;
                this.btn_notReady.Visible = this._multiplayerBridge.CurrentPlayer.IsLobbyReady;

                // The ready toggles disable both buttons until a room update arrives; this block
                // turns them back on once that update has been applied.
                if (!this.btn_battle.MouseEnabled)
                {
                    this.btn_battle.Visible = !this._multiplayerBridge.CurrentPlayer.IsLobbyReady;
                    this.btn_notReady.Visible = !this.btn_battle.Visible;

                    this.btn_battle.MouseEnabled = true;
                    this.btn_notReady.MouseEnabled = true;
                }
            }

            // In MOBA a guest's battle button sits at the default spot at full scale, while a
            // host's moves right, shrinks to 0.8 and is joined by the custom-lobby button.
            if (this._multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                if ((int)this._multiplayerBridge.CurrentMobaState >= (int)MobaStates.PartyAsGuestStart && (int)this._multiplayerBridge.CurrentMobaState <= (int)MobaStates.PartyAsGuestEnd)
                {
                    this.btn_battle.X = 725 + 375;
                    this.btn_battle.ScaleX = 1;
                    this.btn_battle.ScaleY = 1;
                }
                else if ((int)this._multiplayerBridge.CurrentMobaState >= (int)MobaStates.PartyAsHostStart && (int)this._multiplayerBridge.CurrentMobaState <= (int)MobaStates.PartyAsHostEnd)
                {
                    this.btn_battle.X = 725 + 635;
                    this.btn_battle.ScaleX = 0.8f;
                    this.btn_battle.ScaleY = 0.8f;
                    this.btn_custom.Visible = true;
                }
            }

            // The party VFX shows only while at least one slot is empty.
            Root.GetControl<MinimizedChat>().VFXHolder.Visible = !everyoneReady;
        }
        #endregion

        #region Interactions_with_buttons
        /// <summary>
        /// MultiplayerBridge raises StartMatchmaking; this menu answers by queueing just as a
        /// confirmed button press would.
        /// </summary>
        private void OnStartMatchmaking(object sender, EventArgs e)
        {
            StartMatchmacking();
        }

        /// <summary>
        /// For a guest in either mode the button toggles the ready flag. A MOBA host gets a
        /// confirmation before queueing, and a co-op host queues at once.
        /// </summary>
        private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                if (((int)_multiplayerBridge.CurrentMobaState >= (int)MobaStates.PartyAsGuestStart && 
                     (int)_multiplayerBridge.CurrentMobaState <= (int)MobaStates.PartyAsGuestEnd))
                {
                    // Sends true when the local active player is not ready yet and false when it
                    // is. Both buttons are then disabled until RefreshLoadout turns them back on.
                    _multiplayerBridge.SetLobbyReady(!this._multiplayerBridge.PlayersUserTeam.Exists(x => x.IsLobbyReady && x.IsActivePlayer));

                    this.btn_battle.MouseEnabled = false;
                    this.btn_notReady.MouseEnabled = false;
                }
                else
                {
                    bool isEveryoneReady = true;
                    // Each player counts when ready or when it is the local active player, so the
                    // host's own flag is ignored. Two ready guests give the plain confirmation,
                    // while one unready guest gives the not-all-ready alert, which can still be
                    // confirmed.
                    this._multiplayerBridge.PlayersUserTeam.ForEach(x => isEveryoneReady = isEveryoneReady && (x.IsLobbyReady || x.IsActivePlayer));
                    if (isEveryoneReady)
                    {
                        Root.GetControl<GenericAlert>().Alert("menu.moba_popup_matcher_confirmation_body", "menu.moba_popup_matcher_confirmation_title", "menu.common_btn_ok", "menu.common_btn_cancel", OnMatchQueueConfirmHandler, true);
                    }
                    else
                    {
                        Root.GetControl<GenericAlert>().Alert("coop.grouplobby_match_not_all_ready_body", "coop.grouplobby_match_not_all_ready_title", "menu.common_btn_ok", "menu.common_btn_cancel", OnMatchQueueConfirmHandler, true);
                    }
                }
            }
            else
            {
                if (((int)_multiplayerBridge.CurrentMobaState >= (int)MobaStates.PartyAsGuestStart && 
                     (int)_multiplayerBridge.CurrentMobaState <= (int)MobaStates.PartyAsGuestEnd))
                {
                    _multiplayerBridge.SetLobbyReady(!this._multiplayerBridge.PlayersUserTeam.Exists(x => x.IsLobbyReady && x.IsActivePlayer));

                    this.btn_battle.MouseEnabled = false;
                    this.btn_notReady.MouseEnabled = false;
                }
                else
                {
                    StartMatchmacking();
                }
            }
        }

        /// <summary>
        /// Sends the same toggle as the guest path of the battle button and disables both buttons
        /// until the next room update.
        /// </summary>
        private void NotReadyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            _multiplayerBridge.SetLobbyReady(!this._multiplayerBridge.PlayersUserTeam.Exists(x => x.IsLobbyReady && x.IsActivePlayer));

            this.btn_battle.MouseEnabled = false;
            this.btn_notReady.MouseEnabled = false;
        }

        /// <summary>
        /// Reached from both MOBA confirmation alerts; only Confirm starts matchmaking.
        /// </summary>
        private void OnMatchQueueConfirmHandler(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                StartMatchmacking();
            }
        }

        /// <summary>
        /// Clears any open alerts, then queues. A custom lobby stays on this menu with a throbber
        /// and stops listening to StartMatchmaking, while a normal queue returns the stack to the
        /// root menu.
        /// </summary>
        private void StartMatchmacking()
        {
            if (Root == null)
            {
                return;
            }
            
            // Flush clears pending alerts, such as the confirmation that led here, before the
            // queue request.
            Root.GetControl<GenericAlert>().Flush();
            if (this._multiplayerBridge.GameClientComponent.CurrentLobbyType == LobbyType.MobaCustom)
            {
                Root.GetControl<Throbber>().TransactionBegin("CustomMobaMatch", null, true);
                this._multiplayerBridge?.GetQueueRequest(OnMatchQueued);
                //NOTE disable the event bubble up when the MobaLobby is used after update of queue
                this._multiplayerBridge.StartMatchmaking -= OnStartMatchmaking;
            }
            else
            {
                // Once the queue is requested for a normal lobby the lobby is popped. OnPop then
                // sees a state past QueueStart and does not leave the team room.
                this._multiplayerBridge?.GetQueueRequest(OnMatchQueued);
                MenuStack?.PopAllAbove(Root.RootClass);
            }
        }

        private void OnMatchQueued()
        {
        }
        #endregion

        #region List_players data
        /// <summary>
        /// Binds each invite row to a friend or guild member at the row's index, based on the
        /// selected filter tab. An index past the end of the bridge list binds null and leaves
        /// availability as it was.
        /// </summary>
        private void PlayersItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (e.DisplayItem as MobaLobbyPlayerItem);

            switch (this.list_filterTabs.SelectedIndex)
            {
                case 0:
                    item.FriendVO = this._socialBridge?.MobaAvailableFriends.Count > e.ItemIndex ? this._socialBridge.MobaAvailableFriends[e.ItemIndex] : null;
                    break;
                case 1:
                    item.FriendVO = this._socialBridge?.MobaAvailableGuildMembers.Count > e.ItemIndex ? this._socialBridge.MobaAvailableGuildMembers[e.ItemIndex] : null;
                    break;
            }

            // A row is marked in game when its FedID matches a team slot's player, and
            // availability then follows the same rule as in RefreshLoadout.
            bool ingame = false;
            if (item.FriendVO != null)
            {
                for (int i = 0; i < this.list_team.ItemCount; ++i)
                {
                    var player = this.list_team.GetItem(i) as GroupLobbyChampionPortraitItem;

                    if (player != null && player.PlayerVo != null && player.PlayerVo.FedId == item.FriendVO.FedID)
                    {
                        ingame = true;
                        break;
                    }
                }

                //! Update availability
                item.IsAvailable = (!this._multiplayerBridge.IsInviteInProgress(item.FriendVO.FedID) && !ingame);
            }
        }

        /// <summary>
        /// Tapping a friend either explains why they cannot be invited or asks for confirmation.
        /// The team scan sets isIngame and everyoneReady, which here means every slot is filled.
        /// </summary>
        private void PlayersItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (e.DisplayItem as MobaLobbyPlayerItem);
            if (item != null && item.FriendVO != null)
            {
                bool isIngame = false;
                bool everyoneReady = true;
                for (int i = 0; i < this.list_team.ItemCount; ++i)
                {
                    var player = this.list_team.GetItem(i) as GroupLobbyChampionPortraitItem;
                    everyoneReady = everyoneReady && player.PlayerVo != null;

                    if (player.PlayerVo != null && player.PlayerVo.FedId == item.FriendVO.FedID)
                    {
                        isIngame = true;
                        break;
                    }
                }

                // Checked in order: already in the team, then room full, and only then the invite
                // confirmation. The scan stops at the first match, so the full-room result is
                // meaningful only when the friend was not found.
                if (isIngame)
                {
                    Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_already_joined_body",LocalizationManager.ApplyFontAsLengthEncode(item.FriendVO.Name)), "coop.invite_declined_already_joined_title");
                }
                else if (everyoneReady)
                {
                    Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_room_full_body", LocalizationManager.ApplyFontAsLengthEncode(item.FriendVO.Name)), "coop.invite_declined_room_full_title");
                }
                else
                {
                    string text = LocalizationManager.ParseStringID("coop.grouplobby_invite_confirm_body", item.FriendVO.Name);
                    // The tapped row itself is passed as the alert's Params so that
                    // OnInvitationConfirm can reach its friend and invite button.
                    Root.GetControl<GenericAlert>().Alert(text, "coop.grouplobby_invite_confirm_title", "menu.common_btn_ok", "menu.common_btn_cancel", OnInvitationConfirm, true, false, null, item, true, true, false, false);
                }
            }
        }

        /// <summary>
        /// On Confirm the invite is sent by friend Id, and the row's invite throbber runs until
        /// OnInvitationAnswered clears it for that FedID.
        /// </summary>
        private void OnInvitationConfirm(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                var item = args.Params as MobaLobbyPlayerItem;

                this._multiplayerBridge.InviteFriend(item.FriendVO.Id, OnInvitationAnswered);
                item.BtnInvite.ShowThrobber = true;
            }
        }
        #endregion

        #region Team_data

        /// <summary>
        /// Tapping a filled team portrait asks the bridge to kick that player by FedId; an empty
        /// slot is ignored.
        /// </summary>
        private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (e.DisplayItem as MobaChampionPortraitItem);
            if (item != null && item.PlayerVo != null)
            {
                this._multiplayerBridge.KickFriend(item.PlayerVo.FedId);
            }
        }

        #endregion

        #region Tabs
        /// <summary>
        /// Labels each footer tab and marks the currently selected one. Indexes 1 and 2 use fixed
        /// leaderboard and rewards string ids, and the rest are built from the tab name: index 0
        /// gives "menu.moba_lobby" and index 3 gives "menu.moba_progression".
        /// </summary>
        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (e.DisplayItem as CommonTabButton);
            if (item == null)
            {
                return;
            }

            item.IsSelected = this.list_tabs.SelectedIndex == e.ItemIndex;

            switch (e.ItemIndex)
            {
                case 1:
                    item.LabelID = "menu.moba_rankings_tab_0"; //Leaderboard
                    break;
                case 2:
                    item.LabelID = "menu.moba_rankings_tab_1"; //Rewards
                    break;
                default:
                    item.LabelID = "menu.moba_" + this._activeTabs[e.ItemIndex].ToString().ToLower();
                    break;
            }
        }

        /// <summary>
        /// Marks the tab selected and assigns CurrentTab, whose setter runs DisplayTab.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (e.DisplayItem as CommonTabButton);
            if (item == null)
            {
                return;
            }
            item.IsSelected = true;

            this.CurrentTab = this._activeTabs[e.ItemIndex];
        }

        private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (e.DisplayItem as CommonTabButton);
            if (item != null)
            {
                item.IsSelected = false;
            }
        }
        #endregion

        #region Rankings
        /// <summary>
        /// Binds the rank entry at the row index from the cached leaderboard and highlights the row
        /// when the entry is the player's own.
        /// </summary>
        private void RankItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (e.DisplayItem as RankItem);
            if (item == null)
            {
                return;
            }

            item.ItemVO = this._leaderboardVO.Ranks[e.ItemIndex];
            item.IsPlayer = item.ItemVO.IsSelf;
            item.RefreshDisplay();
        }

        /// <summary>
        /// Opens the profile of the player on the tapped rank row.
        /// </summary>
        private void RankItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (e.DisplayItem as RankItem);

            Root?.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(item.ItemVO.Id);
        }
        #endregion

        #region Rewards
        /// <summary>
        /// Asks the bridge for the MOBA league at each row index and highlights the row matching
        /// CurrentRewardsLeagueIndex.
        /// </summary>
        private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = (e.DisplayItem as ArenaLeagueItem);
            var vo = _multiplayerBridge.GetLeagueItemByIndex(e.ItemIndex, PlayerProfileComponent.EventType.Moba, true);

            item.ArenaLeagueVO = vo;
            item.IsCurrentLeague = CurrentRewardsLeagueIndex == e.ItemIndex;
            item.RefreshDisplay();
        }

        #endregion

        #region On_screen_data_init
        /// <summary>
        /// Its tween-callback signature lets it be called directly with nulls, as the filter tab
        /// select handler does. It blocks input while friends are refreshed.
        /// </summary>
        private void OnRefreshMobaAvailablePlayers(ITween tween, object param)
        {
            Root.GetControl<Throbber>().TransactionBegin("RefreshMobaFriends", null, true);
            this._socialBridge.RefreshFriends(RefreshCallback);
        }

        /// <summary>
        /// Ends the refresh throbber and recounts the invite list, unless the menu has lost its
        /// Root.
        /// </summary>
        private void RefreshCallback(UserInterfaceRequestResponse obj)
        {
            if (Root == null)
            {
                return;
            }
            
            Root.GetControl<Throbber>().TransactionEnd("RefreshMobaFriends");
            RefreshContactList();
        }

        /// <summary>
        /// Sets list_players.ItemCount from the social bridge's friend or guild count for the
        /// selected filter tab, or 0 when the bridge returns null. Each change makes the list call
        /// PlayersItemDataHandler again.
        /// </summary>
        private void RefreshContactList()
        {
            var socialBridge = Root.GetBridge<SocialBridge>();
            switch (list_filterTabs.SelectedIndex)
            {
                case 0:
                    list_players.ItemCount = socialBridge.DebugGetMobaAvailableFriends()?.Count ?? 0;
                    break;
                case 1:
                    list_players.ItemCount = socialBridge.DebugGetMobaAvailableGuildMembers()?.Count ?? 0;
                    break;
            }
        }

        private void OnOnlineStatusChanged(object sender, HolosSessionAlertEventArgs e)
        {
            RefreshContactList();
        }

        /// <summary>
        /// Shows the widgets of the current tab and hides the others. The first visit to Rankings
        /// or Rewards, with an empty list, starts its requests, and Progression takes over from the
        /// minimized chat.
        /// </summary>
        private void DisplayTab()
        {
            this.mc_lobbyHolder.Visible = this._currentTab == MobaTab.Lobby;
            this.list_rankings.Visible = this._currentTab == MobaTab.Rankings;
            this.btn_findMe.Visible = this._currentTab == MobaTab.Rankings;
            this.list_rewards.Visible = this._currentTab == MobaTab.Rewards;

            this.mc_rankingsHolder.Visible = this._currentTab == MobaTab.Rankings || this._currentTab == MobaTab.Rewards;
            this.mc_titleHolder.Visible = this._currentTab == MobaTab.Rankings || this._currentTab == MobaTab.Rewards;

            // The leaderboard request ends "GetMobaRankings" in RankingDataCallback. The score and
            // rank requests are made here as well, so the banner is ready before the Rewards tab
            // is opened.
            if (this._currentTab == MobaTab.Rankings && this.list_rankings.ItemCount == 0)
            {
                Root.GetControl<Throbber>().TransactionBegin("GetMobaRankings", null, true);
                Root.GetBridge<LeaderboardsBridge>().GetOnlineLeaderboardRequest<TimeLimitedMobaEvent>(RankingDataCallback, AroundMe);
                this._multiplayerBridge.GetMobaScore(SetLeagueInfos);
                this._multiplayerBridge.GetMobaRank(SetMobaRank);
            }

            // The description comes from the cached leaderboard or is empty. SetMobaRank ends the
            // "GetMobaRewards" throbber and sets the reward row count.
            if (this._currentTab == MobaTab.Rewards && this.list_rewards.ItemCount == 0)
            {
                Root.GetControl<Throbber>().TransactionBegin("GetMobaRewards", null, true);
                this.tf_desc.StringID = this._leaderboardBridge?.GetOnlineLeaderboard<TimeLimitedMobaEvent>()?.Description ?? "";
                this._multiplayerBridge.GetMobaScore(SetLeagueInfos);
                this._multiplayerBridge.GetMobaRank(SetMobaRank);
            }

            // Progression hides the chat and refreshes the panel. Any other tab hides the panel
            // and brings the chat back only under the same conditions Init uses for the tooltip.
            if (_currentTab == MobaTab.Progression)
            {
                Root.GetControl<MinimizedChat>().Hide();
                mc_mobaProgression.RefreshData(false);
                mc_mobaProgression.Show();
                mc_mobaProgression.CheckUnclaimedReward();
            }
            else
            {
                mc_mobaProgression.Hide();
                if (ShowMinimizedChat && Root.Profile.IsChatUnlocked() && !TrackingBridgeRef.Profile.IsUnderLegalRestrictions)
                {
                    Root.GetControl<MinimizedChat>().Show();
                }
            }

            // The tab name is used as written, so the Rankings tab gives
            // "menu.arena_title_Rankings".
            this.tf_title.StringID = "menu.arena_title_" + this._currentTab.ToString();
        }

        /// <summary>
        /// Sets the number of team slots for the mode and puts the player's name on the rankings
        /// banner. It stops early when the bridge or its client component is missing.
        /// </summary>
        private void InitData()
        {   
            if (_multiplayerBridge == null || _multiplayerBridge.GameClientComponent == null)
            {
                return;
            }

            if(_multiplayerBridge.MultiplayerGameMode == GameMode.MOBA)
            {
                this.list_team.ItemCount = 5;
            }
            else
            {
                // In co-op the slot count is the active boss event's capacity for the chosen
                // difficulty, looked up by its string name, or 0 when any step is missing.
                this.list_team.ItemCount = Root.Profile.GetActiveCOOPBossEvent()?.DifficultyCapacity?.GetValueOrDefault(_multiplayerBridge.GameClientComponent.MultiplayerDifficulty.ToString()) ?? 0;
            }

            var playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
            tf_playerName.Text = LocalizationManager.ApplyFontAsLengthEncode(playerProfileBridge?.GetPlayerName() ?? "");
        }

        /// <summary>
        /// Stores the score for SetMobaRank. The two requests are started together, and SetMobaRank
        /// uses whatever value this has stored when the rank arrives.
        /// </summary>
        private void SetLeagueInfos(int score)
        {
            RewardsScore = score;
        }

        /// <summary>
        /// Turns the rank response into the banner text, the current league and its icon, the
        /// current league index and the number of reward rows. A failed request falls back to rank
        /// -1.
        /// </summary>
        private void SetMobaRank(PlayerProfileComponent.ArenaRankResult obj)
        {
            Root?.GetControl<Throbber>().TransactionEnd("GetMobaRewards");

            var arenaTableComponent = Stage?.World?.GetGlobalComponent<ArenaTableComponent>();
            if (arenaTableComponent == null || Root == null)
            {
                return;
            }

            if (obj.Status == PlayerProfileComponent.ArenaRankResult.RequestStatus.Success)
            {
                this.PVPrank = obj.Rank;
                // A rank of zero or below shows as "-".
                tf_playerRank.Text = obj.Rank > 0 ? obj.Rank.ToString() : "-";

                CurrenctRewardRank = PVPrank;
                League = _multiplayerBridge?.GetEventInfoByPoints(this.RewardsScore, PVPrank, PlayerProfileComponent.EventType.Moba);
                LoadLeagueIcon(League?.LeagueImagePath);

                // The league index is computed with the same rank and score as League, so the
                // highlighted reward row matches the icon shown.
                CurrentRewardsLeagueIndex = arenaTableComponent.GetLeagueIndex(Root.Profile, PlayerProfileComponent.EventType.Moba, PVPrank, RewardsScore);
                this.list_rewards.ItemCount = _multiplayerBridge.GetLeagueCount(PlayerProfileComponent.EventType.Moba);
            }
            else
            {
                // On failure the league is worked out from the score alone, with -1 as the rank,
                // and the reward list is still filled.
                tf_playerRank.Text = "-";
                League = _multiplayerBridge?.GetEventInfoByPoints(RewardsScore, -1, PlayerProfileComponent.EventType.Moba);
                LoadLeagueIcon(League?.LeagueImagePath);
 
                CurrentRewardsLeagueIndex = arenaTableComponent.GetLeagueIndex(Root.Profile, PlayerProfileComponent.EventType.Moba, -1, RewardsScore);
                this.list_rewards.ItemCount = _multiplayerBridge.GetLeagueCount(PlayerProfileComponent.EventType.Moba);
            }
        }

        /// <summary>
        /// Loads the league image asynchronously, then centres it by moving the bitmap left by half
        /// its width: a 300-wide image ends at X -150. A null path leaves the icon unchanged.
        /// </summary>
        private async void LoadLeagueIcon(string image)
        {
            if (image == null)
            {
                return;
            }
            await this.mc_leagueIcon.Load(image);
            this.mc_leagueIcon.Bitmap.X = this.mc_leagueIcon.Bitmap.Width * -0.5f;
        }

        /// <summary>
        /// Ends the ranking throbber, shows a timeout alert or an unknown-error alert on failure,
        /// and on success caches the leaderboard, sets the row count and enables find-me only when
        /// the player is ranked.
        /// </summary>
        private void RankingDataCallback(LeaderboardsComponent.UILeaderboardRequestResponse obj, LeaderboardVO vo)
        {
            if (Root == null)
            {
                return;
            }
            
            Root.GetControl<Throbber>().TransactionEnd("GetMobaRankings");

            if (obj.Status == LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Timeout)
            {
                Root.TimeoutAlert();
                return;
            }

            if (obj.Status == LeaderboardsComponent.UILeaderboardRequestResponse.RequestStatus.Success)
            {
                this._leaderboardVO = Root.GetBridge<LeaderboardsBridge>().GetOnlineLeaderboard<TimeLimitedMobaEvent>();
                this.list_rankings.ItemCount = this._leaderboardVO?.Ranks?.Count ?? 0;
                this.btn_findMe.MouseEnabled = this._leaderboardVO?.Rank?.IsRanked ?? false;

                // In around-me mode the list scrolls to the own rank minus the first rank minus 1.
                // For example, a first rank of 41 and an own rank of 50 give index 8, used only
                // when it is below the row count.
                if (AroundMe && list_rankings.ItemCount > 0)
                {
                    var startingRank = this._leaderboardVO.Ranks[0].Rank;
                    var rank = this._leaderboardVO.Rank.Rank - startingRank - 1;
                    if (rank < list_rankings.ItemCount)
                    {
                        this.list_rankings.DisplayList(rank);
                    }
                }
            }
            else
            {
                Root.UnknownAlert();
            }
        }
        #endregion
    }
}
