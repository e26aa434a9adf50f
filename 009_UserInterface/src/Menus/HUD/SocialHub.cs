/*
 * Holds the state of a menu screen derived from MenuBase that also implements IFastAccess: tab
 * index constants, references to shop, challenge, gacha, inventory, inbox, quest, tutorial, chat
 * and China-specifics bridges, display objects, input flags and per-item lookup tables. The
 * constructor records that the application reached the social-hub stage, then sets the menu's
 * name, mockup image, freemium bar, freemium display, background and view id. Only the
 * pending-menu list, the feed image dictionary and the ticker reference get values at
 * construction; every other field keeps its default of null, false, zero or -1.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Fonts;
using Ixtarex.Engine.Morpheme;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Events;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Formats;
using Ixtarex.OnlinePlatform.Data;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.ChinaSpecifics;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Main.Controls;
using UserInterface.Utilities;
using Localization = Ixtarex.Engine.Localization;

namespace UserInterface.Menus.HUD
{
    public partial class SocialHub : MenuBase, IFastAccess
    {
        #region CONST
        /// <summary>
        /// Seven tab indices, numbered 0 to 6 in the order news, inbox, social, leaderboard, guild,
        /// quest, friends; no two share a value.
        /// </summary>
        private const int TAB_IDX_NEWS = 0;
        private const int TAB_IDX_INBOX = 1;
        private const int TAB_IDX_SOCIAL = 2;
        private const int TAB_IDX_LEADERBOARD = 3;
        private const int TAB_IDX_GUILD = 4;
        private const int TAB_IDX_QUEST = 5;
        private const int TAB_IDX_FRIENDS = 6;

        public string TransitionID { get; set; }
        public List<int> LiveOpsFeedIndexes { get; set; }

        /// <summary>
        /// These three getters only read the private fields, so callers can use the two feed lists
        /// and the promo button but cannot replace them.
        /// </summary>
        public ScrollableListBase ListLiveOpsFeed_0 { get { return list_liveOpsFeed_0; } }
        public ScrollableListBase ListLiveOpsFeed_1 { get { return list_liveOpsFeed_1; } }
        public SocialHubPromoButton BtnPromo { get { return btn_promo; } }
        /// <summary>
        /// Starts as an empty dictionary keyed by string, so reads and adds work right after
        /// construction; the public setter can still replace it, or set it to null.
        /// </summary>
        public Dictionary<string, LiveOpsFeedImage> LiveOpsFeedImages { get; set; } = new Dictionary<string, LiveOpsFeedImage>();

        private TweenMax tween_chat;
        protected TweenMax _fadeTween;
        private ShopBridge _shopBridge;
        private ChallengeItemVO _currentChallengeVO;
        private ChallengeBridge _challengeBridge;
        private ChallengeItemVO _unclaimedChallengeVO;
        private GachaBridge _gachaBridge;
        private InventoryBridge _inventoryBridge;
        private InboxBridge _inboxBridge;
        private QuestBridge _questBridge;
        private TutorialBridge _tutorialBridge;
        private ChatBridge _chatBridge;
        private ChinaSpecificsBridge _chinaSpecificsBridge;

        /// <summary>
        /// Starts at -1 rather than 0, so it cannot match a touch whose ID is 0 before a real ID is
        /// stored.
        /// </summary>
        protected int _touchMoveTouchID = -1;
        protected ControlModeManager _controlModeManager;
        protected HudGamepadComponent _gamepadComponent;
        protected SocialHUBRoomComponent socialHubRoomComponent;

        protected GameDeltaDNA GameDeltaDNAComponent;
        #endregion

        #region INTERNAL PROPERTIES
        /// <summary>
        /// Defaults to false, so a new hub does not start in a transition.
        /// </summary>
        protected bool _isInTransition;

        /// <summary>
        /// These five dictionaries have no initializer and the constructor does not create them, so
        /// each stays null until something assigns it. Four are keyed by object; the position table
        /// is keyed by TextBase.
        /// </summary>
        private Dictionary<object, TextBase> _waitingTimerByID;
        private Dictionary<object, TextBase> _collectTextByID;
        private Dictionary<object, TweenMax> _collectTweenByID;
        private Dictionary<TextBase, Vector2> _collectPositionByID;
        private Dictionary<object, Sprite> _podiumNameById;
        /// <summary>
        /// Unlike the dictionaries above, this list is created in the constructor, so it is empty
        /// but never null once construction ends.
        /// </summary>
        private List<Type> _pendingMenus;

        #endregion

        #region EXTERNAL DEPENDENCIES
        private HudComponent hudComponent;
        private GameNotificationComponent notificationComponent;

        #endregion
        #region FLASH COMPONENTS

        protected Sprite mc_fade;
        private SimpleButton btn_cheat;
        private SimpleButton btn_jump;
        private PlaceholderButton btn_main;
        protected PlaceholderButton btn_debug;
        private BitmapBase leftFrame;
        private ListBase list_tabs;
        private SocialHubRoundButton btn_champions;
        private SocialHubRoundButton btn_summons;
        private SocialHubRoundButton btn_mission;
        private SocialHubRoundButton btn_shop;
        private SocialHubRoundButton btn_solo;
        private SocialHubRoundButton btn_moba;
        private Sprite mc_guidanceHolder;
        private ScrollableListBase list_guidanceTabs;
        private Sprite mc_guidanceBgCanvas;
        private AssetBase mc_guidanceBgSource;
        private SocialHubChallengeButton btn_challenge;
        private SocialHubRoadmapButton btn_roadmap;
        private SocialHubPromoButton btn_promo;
        // The engine's shared ticker: Update runs on it while the hub has the focus.
        private Ticker ticker = Ticker.Instance;
        private ScrollableListBase list_liveOpsFeed_0;
        private ScrollableListBase list_liveOpsFeed_1;
        private Sprite mc_adsHolder;
        private SocialHubIncentivizedBoost mc_incentivizedBoost;
        private SocialHubAdsReplacementBoost mc_adsReplacementBoost;
        private RedDotVFXButton btn_chat;
        private Sprite mc_chatHolder;
        private TextBase tf_chat;
        private TextBase tf_username;
        private Sprite mc_chatFrame;
        protected Sprite mc_debugTextHolder;
        protected HUDJoystickButton btn_move;
        private TextBase tf_leaderBoardName;
        private Sprite mc_leaderBoardTitleHolder;
        private SimpleButton btn_register;
        private SocialHubRoundButton btn_goToCenter;
        private BitmapBase _BtnCenterBackground;

        /// <summary>
        /// These four input flags all start false.
        /// </summary>
        private bool isRightClick = false;
        private bool isGotoCenterPress;
        private bool isHintKeyPress;
        private bool _debugIsJumping = false;

        /// <summary>
        /// The three tab arrays and the red-dot type array have no initializer, so they are null
        /// until assigned.
        /// </summary>
        private string[] tabIconUriArr;

        private string[] tabLabelArr;

        private int[] tabIndexArr;

        private NewsIconType[] redDotTypes;
        #endregion

        #region CTOR
        public SocialHub()
        {
            // This runs first in the constructor, so the application stage is marked even before
            // any menu property is set. It happens on every construction, including when a second
            // hub is built.
            Ixtarex.Engine.GameOptionManager.MarkApplicationReachedToStage(GameOptionManager.ApplicationStages.SOCIAL_HUB);

            // Name and ViewId differ: the menu is named "menu_socialHub" but its view id is
            // "menu_main".
            Name = "menu_socialHub";
            Mockup = "dh6_social_hub.png";
            // ShowFreemiumBar goes with FreemiumDisplayType.SocialHub, and the background is set
            // to the SocialHub type as well.
            ShowFreemiumBar = true;
            FreemiumDisplayType = FreemiumDisplayType.SocialHub;
            BackgroundType = BackgroundType.SocialHub;

            ViewId = "menu_main";
            // This is the only collection the constructor allocates.
            _pendingMenus = new List<Type>();
        }
        #endregion

        #region IMPLEMENTATION OF FLASH ENTITY

        #endregion

        #region PUBLIC METHODS

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Starts false, so no right-button press is recorded when the hub is created.
        /// </summary>
        bool mRightPressState = false;

        private MainCharacterControlsComponent _mainCharacterControls;

        private TweenLite tick_update;

        /// <summary>
        /// A Rectangle field with no initializer, so it holds the default value until assigned.
        /// </summary>
        Rectangle btn_chatHitRect;

        protected Dictionary<string, TextBase> _debugTextByID;

        /// <summary>
        /// Both last-joystick vectors start at Vector2.Zero, so before any input they read as no
        /// movement from either the keys or the gamepad's left stick.
        /// </summary>
        private Vector2 m_lastJoystickVecByKey = Vector2.Zero;
        private Vector2 m_lastLeftJoystickVecByGamepad = Vector2.Zero;

        private SocialHubUserButton btn_user;
        #endregion
        #region INTERNAL METHODS

        #endregion

    }
}
