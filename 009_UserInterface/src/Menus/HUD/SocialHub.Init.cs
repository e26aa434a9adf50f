/*
 * Builds the full-screen social hub HUD once: after the base setup, it caches the bridges it
 * needs, then creates, names, places, anchors and adds each panel, button, list and text field.
 * Children are added in a set order, and that order is their stacking order. Several positions are
 * taken from controls made earlier: the guidance column from the left frame's width, the chat
 * button from the guidance column, the leaderboard title from the chat button, and the feed height
 * from the solo button. Reordering the blocks can therefore move things. At the end it registers
 * tutorial targets, adds a Windows-only centre button with keyboard hints, looks up world
 * components and creates the empty lookup dictionaries.
 */
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Game;
using Game.Data;
using Game.KeyMapping;
using Ixtarex.Aspects;
using Newtonsoft.Json;
using UserInterface.Assets;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.ChinaSpecifics;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Tutorial;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Components;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Main.Controls;
using UserInterface.Utilities;
using UserInterface.Managers;


using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using Loca = UserInterface.Managers.LocalizationManager;


namespace UserInterface.Menus.HUD
{
    public partial class SocialHub : MenuBase, IFastAccess
    {
        #region Init

        /// <summary>
        /// Runs once per menu instance; every field it assigns is used by the class's other
        /// members.
        /// </summary>
        protected override void Init()
        {
            // Base setup comes first; the code below reads inherited members such as Root and
            // Stage.
            base.Init();

            
            // Marks the hub as a full-screen menu.
            IsFullScreen = true;
            
            
            // Each bridge is fetched from Root once and cached in a field, so later code reads the
            // field instead of repeating the lookup.
            _shopBridge = Root.GetBridge<ShopBridge>();
            _challengeBridge = Root.GetBridge<ChallengeBridge>();
            _gachaBridge = Root.GetBridge<GachaBridge>();
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _inboxBridge = Root.GetBridge<InboxBridge>();
            _questBridge = Root.GetBridge<QuestBridge>();
            _tutorialBridge = Root.GetBridge<TutorialBridge>();
            _chatBridge = Root.GetBridge<ChatBridge>();
            _chinaSpecificsBridge = Root.GetBridge<ChinaSpecificsBridge>();

            // Added first, so the debug text layer sits beneath every child added after it.
            mc_debugTextHolder = new Sprite();
            mc_debugTextHolder.Name = "mc_debugTextHolder";
            AddChild(mc_debugTextHolder);
            
            btn_move = new HUDJoystickButton(null);
            btn_move.Name = "btn_move";
            // The joystick's touch area is sized from the master stage. For a 2048x1536 stage:
            // Width = (int)675.84 = 675, Height = 1166, X = -202.5, Y = -874.5. The negative
            // offsets stretch the area left of and above the button's origin.
            Rectangle moveBounds = new Rectangle();
            moveBounds.Width = (int)(Global.Master.Width * 0.33f);
            moveBounds.Height = (int)(Global.Master.Height - 370);
            moveBounds.X = moveBounds.Width * -0.3f;
            moveBounds.Y = moveBounds.Height * -0.75f;
            btn_move.AnchorBounds = moveBounds;
            btn_move.X = 280;
            btn_move.Anchor(Control.VAnchorType.Top, 60);
            // SingleView multitouch applies to the joystick and, in the Windows block below, to
            // the jump and debug buttons.
            btn_move.Multitouch = InteractiveObject.MultitouchMode.SingleView;
            AddChild(btn_move);
            // Recomputes the joystick layout now that its bounds, X and anchor are all set.
            btn_move.UpdateLayout();

            leftFrame = new BitmapBase(menuSocialHub.socialHub_frame_socialBar);
            leftFrame.Name = "mc_leftFrame";
            // The frame is decoration only, so it neither takes nor blocks taps.
            leftFrame.MouseChildren = leftFrame.MouseEnabled = false;
            leftFrame.X = 0;
            leftFrame.Y = 100;
            AddChild(leftFrame);

            list_tabs = new ListBase();
            list_tabs.Name = "list_tabs";
            list_tabs.X = 17;
            list_tabs.Y = 142;
            // The tab list borrows the frame's local bounds as its anchor area, so the frame has
            // to exist before this line.
            list_tabs.AnchorBounds = leftFrame.LocalBounds;
            // Tab buttons are built by TabBtnCreateItemHandler whenever the list creates an item.
            list_tabs.CreateItemFunction = TabBtnCreateItemHandler;
            AddChild(list_tabs);
            
            // guidance background
            mc_guidanceHolder = new Sprite();
            mc_guidanceHolder.Name = "mc_guidanceHolder";
            // The guidance column starts 19 px right of the left frame, so changing the frame art
            // moves the whole column. The chat button below is placed from this X in turn.
            mc_guidanceHolder.X = leftFrame.Width + 19;
            mc_guidanceHolder.Y = 130;
            

            AddChild(mc_guidanceHolder);

            mc_guidanceBgSource = new AssetBase(menuSocialHub.socialHub_frame_missions_02);
            mc_guidanceBgCanvas = new Sprite();
            mc_guidanceBgCanvas.Name = "mc_guidanceBg";
            // The bitmap is drawn as a fill over a rectangle exactly the size of the source asset.
            // The identity matrix keeps the bitmap unscaled and unshifted.
            mc_guidanceBgCanvas.Graphics.BeginBitmapFill(mc_guidanceBgSource.BitmapData, Matrix.Identity);
            mc_guidanceBgCanvas.Graphics.DrawRect(0, 0, mc_guidanceBgSource.Width, mc_guidanceBgSource.Height);
            mc_guidanceBgCanvas.Graphics.EndFill();
            mc_guidanceHolder.AddChild(mc_guidanceBgCanvas);

            // guidance button list
            list_guidanceTabs = new ScrollableListBase(ListStrategies.Horizontal_LCR, typeof(CommonTabButton), new Rectangle(0, 0, 512, 256) ,new Rectangle(0,0,512,256),1,1,0,23, false, 0.1f, 0.1f,0.75f,20);
            list_guidanceTabs.Name = "list_guidanceTabs";
            list_guidanceTabs.X = 11;
            list_guidanceTabs.Y = 226;
            list_guidanceTabs.SfxItemTap = "sfx_ui_tabs";
            // Scrolling is switched off and the list is locked, so the guidance tabs stay fixed in
            // place. Items come from GuidanceTabCreateHandler.
            list_guidanceTabs.IsScrollable = false;
            list_guidanceTabs.IsLocked = true;
            list_guidanceTabs.CreateItemFunction = GuidanceTabCreateHandler;
            mc_guidanceHolder.AddChild(list_guidanceTabs);

            // guidance roadmap
            btn_roadmap = new SocialHubRoadmapButton();
            btn_roadmap.Name = "btn_roadmap";
            mc_guidanceHolder.AddChild(btn_roadmap);

            // guidance challenge
            btn_challenge = new SocialHubChallengeButton();
            btn_challenge.Name = "btn_challenge";
            btn_challenge.Description = "*";
            mc_guidanceHolder.AddChild(btn_challenge);

            // chat
            mc_chatFrame = Draw.DrawRectangleWithOutline(0, 0, 895, 124, 0x991C1F26);
            mc_chatFrame.Name = "mc_chatFrame";
            mc_chatFrame.X = 638;
            mc_chatFrame.Y = 130;
            mc_chatFrame.MouseChildren = mc_chatFrame.MouseEnabled = false;
            mc_chatFrame.Alpha = 0;
            this.AddChild(mc_chatFrame);

            mc_chatHolder = new Sprite();
            mc_chatHolder.Name = "mc_chatHolder";
            mc_chatHolder.X = 662;
            mc_chatHolder.Y = 152;
            // The chat holder, with its message and username fields, starts hidden.
            mc_chatHolder.Visible = false;
            this.AddChild(mc_chatHolder);
            

            tf_chat = new TextBase();
            tf_chat.Name = "tf_chat";
            tf_chat.FontName = "Roboto";
            tf_chat.FontSize = 25;
            // Chat text is right-aligned only when the current language is Modern Standard Arabic;
            // every other language is left-aligned.
            tf_chat.Align = (Loca.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode) ? TextFormatAlign.Right : TextFormatAlign.Left;
            tf_chat.TextColor = 0xEAECF6;
            tf_chat.IsUpperCase = false;
            tf_chat.Width = 680;
            tf_chat.Height = 120;
            // This position is relative to mc_chatHolder, not to the hub.
            tf_chat.X = 1224;
            tf_chat.Y = -22;
            tf_chat.Multiline = false;
            tf_chat.AntiSpillType = AntiSpillType.None;
            mc_chatHolder.AddChild(tf_chat);

            tf_username = new TextBase();
            tf_username.Name = "tf_username";
            tf_username.FontName = "BebasNeue";
            tf_username.FontSize = 35;
            tf_username.Align = TextFormatAlign.Left;
            tf_username.TextColor = 0xEAECF6;
            tf_username.IsUpperCase = false;
            tf_username.Width = 200;
            tf_username.X = 85;
            tf_username.Y = 39;
            mc_chatHolder.AddChild(tf_username);

            mc_leaderBoardTitleHolder = new Sprite();
            mc_leaderBoardTitleHolder.Name = "mc_leaderBoardTitleHolder";
            mc_leaderBoardTitleHolder.Visible = false;
            this.AddChild(mc_leaderBoardTitleHolder);

            var mc_leaderBoardTitleBackground = new BitmapBase(menuSocialHub.socialHub_frame_hall);
            mc_leaderBoardTitleBackground.Name = "leaderBoardTitleBackground";
            // Input is switched off on the holder itself, so the background and the title text
            // inside it both ignore taps.
            mc_leaderBoardTitleHolder.MouseChildren = mc_leaderBoardTitleHolder.MouseEnabled = false;
            mc_leaderBoardTitleHolder.AddChild(mc_leaderBoardTitleBackground);
            // The title starts both invisible (Visible false) and transparent (Alpha 0).
            mc_leaderBoardTitleHolder.Alpha = 0;

            tf_leaderBoardName = new TextBase();
            tf_leaderBoardName.Name = "tf_leaderBoardName";
            tf_leaderBoardName.FontName = "BebasNeue";
            tf_leaderBoardName.FontSize = 50;
            tf_leaderBoardName.Align = TextFormatAlign.Center;
            tf_leaderBoardName.TextColor = 0xEAECF6;
            tf_leaderBoardName.IsUpperCase = true;
            tf_leaderBoardName.Width = 722;
            tf_leaderBoardName.StringID = "menu.arena_hub_leaderboard_title";
            tf_leaderBoardName.X = 0;
            tf_leaderBoardName.Y = 37;
            mc_leaderBoardTitleHolder.AddChild(tf_leaderBoardName);

            btn_chat = new RedDotVFXButton(menuSocialHub.socialHub_icon_chat_02, true);
            btn_chat.Name = "btn_chat";
            // Horizontal position chains from the guidance holder: leftFrame.Width + 19 + 531.
            btn_chat.X = mc_guidanceHolder.X+531;
            btn_chat.AssetRedDot.X = 50;
            btn_chat.AssetRedDot.Y = -48;
            btn_chat.AssetRedDot.ScaleX = btn_chat.AssetRedDot.ScaleY = 0.95f;
            // The chat button's red dot uses the New icon type.
            btn_chat.AssetRedDot.SetType(NewsIconType.New);
            btn_chat.Anchor(VAnchorType.Bottom, 129);
            AddChild(btn_chat);

            // The title is placed from btn_chat's coordinates after its Anchor call, so it follows
            // whatever Y that anchor produced.
            mc_leaderBoardTitleHolder.X = btn_chat.X + 30;
            mc_leaderBoardTitleHolder.Y = btn_chat.Y + 60;
            
            btn_promo = new SocialHubPromoButton();
            btn_promo.Name = "btn_promo";
            AddChild(btn_promo);
            btn_promo.X = Global.Master.Width - 487;
            // The promo button is created hidden. It also serves as the reference index for
            // inserting the live-ops feeds.
            btn_promo.Hide();
            btn_promo.Anchor(VAnchorType.Bottom, 124);

            // bottom
            btn_mission = new SocialHubRoundButton(menuSocialHub.socialHub_btn_activityJournal);
            btn_mission.Name = "btn_mission";
            // Arabic labels sit 10 px higher (60 instead of 70); the same switch is repeated for
            // each round button.
            btn_mission.Textfield.Y = Loca.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? 60 : 70;
            btn_mission.Textfield.FontSize = 37;
            btn_mission.Textfield.TextColor = 0xCADEFE;
            btn_mission.LabelID = "menu.main_btn_missions";
            btn_mission.AssetRedDot.X = 50;
            btn_mission.AssetRedDot.Y = -48;
            btn_mission.AssetRedDot.ScaleX = btn_mission.AssetRedDot.ScaleY = 0.95f;
            btn_mission.AssetRedDot.SetType(NewsIconType.New);
            btn_mission.mc_labelBackground.Height = 37;
            btn_mission.mc_labelBackground.Y = 53;
            AddChild(btn_mission);
            // The four top buttons sit symmetrically around the stage centre at offsets -279, -92,
            // +92 and +279. On a 2048-wide stage that gives X = 745, 932, 1116 and 1303.
            btn_mission.X = Global.Master.Width * 0.5f - 279;
            btn_mission.SfxTouchEnd = "sfx_ui_tap_missions";
            // Top margin is 14 px, or 39 px on iPhone X devices; the other three buttons use the
            // same rule.
            btn_mission.Anchor(VAnchorType.Top,14 + (Root.IsDeviceIphoneX ? 25 : 0));

            btn_champions = new SocialHubRoundButton(menuSocialHub.socialHub_btn_champions);
            btn_champions.Name = "btn_champions";
            btn_champions.Textfield.Y = Loca.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? 60 : 70;
            btn_champions.Textfield.FontSize = 37;
            btn_champions.Textfield.TextColor = 0xCADEFE;
            btn_champions.LabelID = "menu.champions_title";
            btn_champions.AssetRedDot.X = 50;
            btn_champions.AssetRedDot.Y = -48;
            // Unlike its siblings, the champions red dot is scaled to 0.85 and uses the Upgrade
            // icon type.
            btn_champions.AssetRedDot.ScaleX = btn_champions.AssetRedDot.ScaleY = 0.85f;
            btn_champions.AssetRedDot.SetType(NewsIconType.Upgrade);
            btn_champions.mc_labelBackground.Height = 37;
            btn_champions.mc_labelBackground.Y = 53;
            btn_champions.SfxTouchEnd = "sfx_ui_tap_champions";
            AddChild(btn_champions);
            btn_champions.X = Global.Master.Width * 0.5f - 92; 
            btn_champions.Anchor(VAnchorType.Top,14 + (Root.IsDeviceIphoneX ? 25 : 0));

            btn_summons = new SocialHubRoundButton(menuSocialHub.socialHub_btn_gacha);
            btn_summons.Name = "btn_summons";
            btn_summons.Textfield.Y = Loca.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? 60 : 70;
            btn_summons.Textfield.FontSize = 37;
            btn_summons.Textfield.TextColor = 0xCADEFE;
            btn_summons.LabelID = "menu.main_btn_summon";
            btn_summons.AssetRedDot.X = 50;
            btn_summons.AssetRedDot.Y = -48;
            btn_summons.AssetRedDot.ScaleX = btn_summons.AssetRedDot.ScaleY = 0.95f;
            btn_summons.AssetRedDot.SetType(NewsIconType.New);
            btn_summons.mc_labelBackground.Height = 37;
            btn_summons.mc_labelBackground.Y = 53;
            btn_summons.SfxTouchEnd = "sfx_ui_tap_summons";
            AddChild(btn_summons);
            btn_summons.X = Global.Master.Width * 0.5f + 92;
            btn_summons.Anchor(VAnchorType.Top,14 + (Root.IsDeviceIphoneX ? 25 : 0));

            btn_shop = new SocialHubRoundButton(menuSocialHub.socialHub_btn_shop);
            btn_shop.Name = "btn_shop";
            btn_shop.Textfield.Y = Loca.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? 60 : 70;
            btn_shop.Textfield.FontSize = 37;
            btn_shop.Textfield.TextColor = 0xCADEFE;
            btn_shop.LabelID = "menu.shop_title";
            btn_shop.AssetRedDot.X = 50;
            btn_shop.AssetRedDot.Y = -48;
            btn_shop.AssetRedDot.ScaleX = btn_shop.AssetRedDot.ScaleY = 0.95f;
            btn_shop.AssetRedDot.SetType(NewsIconType.New);
            btn_shop.mc_labelBackground.Height = 37;
            btn_shop.mc_labelBackground.Y = 53;
            btn_shop.SfxTouchEnd = "sfx_ui_tap_shop";
            AddChild(btn_shop);
            btn_shop.X = Global.Master.Width * 0.5f + 279;
            btn_shop.Anchor(VAnchorType.Top,14 + (Root.IsDeviceIphoneX ? 25 : 0));

            // pve & pvp
            var _soloBackground = new BitmapBase(menuSocialHub.socialHub_frame_soloPvp);
            _soloBackground.Name = "_soloBackground";        
            _soloBackground.X = 1444;
            _soloBackground.Anchor(VAnchorType.Top, 0);
            this.AddChild(_soloBackground); 


            btn_solo = new SocialHubRoundButton(menuSocialHub.socialHub_btn_solo);
            btn_solo.Name = "btn_solo";
            // The solo and multi buttons use larger labels, and their Arabic Y offset is 83
            // instead of 93.
            btn_solo.Textfield.Y = Loca.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? 83 : 93;
            btn_solo.Textfield.FontSize = 46;
            btn_solo.Textfield.TextColor = 0xCADEFE;           
            btn_solo.LabelID = "menu.main_btn_solo";
            btn_solo.AssetRedDot.X = 64;
            btn_solo.AssetRedDot.Y = -64;
            btn_solo.mc_labelBackground.Height = 44;
            btn_solo.mc_labelBackground.Y = 72;
            btn_solo.SfxTouchEnd = "sfx_ui_tap_adventure";
            this.AddChild(btn_solo); 
            btn_solo.X = 1917;
            btn_solo.Anchor(VAnchorType.Top, 30);

            btn_moba = new SocialHubRoundButton(menuSocialHub.socialHub_btn_multi);
            btn_moba.Name = "btn_moba";
            btn_moba.Textfield.Y = Loca.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? 83 : 93;
            btn_moba.Textfield.FontSize = 46;
            btn_moba.Textfield.TextColor = 0xCADEFE;
            btn_moba.LabelID = "menu.main_btn_multi";
            btn_moba.AssetRedDot.X = 64;
            btn_moba.AssetRedDot.Y = -64;
            btn_moba.mc_labelBackground.Height = 44;
            btn_moba.mc_labelBackground.Y = 72;
            btn_moba.SfxTouchEnd = "sfx_ui_tap_battlefield";
            this.AddChild(btn_moba);
            btn_moba.X = 1685;
            btn_moba.Anchor(VAnchorType.Top, 30);

            // live ops feed
            float feedHeight = btn_solo.Y - 390;
            Rectangle rect = new Rectangle(0, 20, 300, feedHeight);
            Rectangle camera = new Rectangle(0, 20, 300, feedHeight - 100);
            Rectangle maskRect = new Rectangle(-30, -20, 330, feedHeight - 40);

            // The two feed columns share the same item type, spacing and rectangles; they differ
            // only in X (1804 and 1570).
            list_liveOpsFeed_0 = new ScrollableListBase(ListStrategies.Vertical_UC, typeof(SocialHubLiveOpsFeedItem), rect, camera, 1, 1, 40);
            list_liveOpsFeed_0.Name = "list_liveOpsFeed_0";
            list_liveOpsFeed_0.AnchorBounds = rect;
            list_liveOpsFeed_0.X = 1804;
            list_liveOpsFeed_0.Anchor(VAnchorType.Bottom, 400);
            list_liveOpsFeed_0.AddMask(maskRect);
            // AddChildAt inserts at promo's current index and pushes promo up one. Feed 0 lands at
            // index i with promo at i+1. Feed 1 is then inserted at i+1, so the stack runs feed 0,
            // feed 1, promo, and both feeds stay beneath the promo button.
            AddChildAt(list_liveOpsFeed_0, base.GetChildIndex(btn_promo));

            list_liveOpsFeed_1 = new ScrollableListBase(ListStrategies.Vertical_UC, typeof(SocialHubLiveOpsFeedItem), rect, camera, 1, 1, 40);
            list_liveOpsFeed_1.Name = "list_liveOpsFeed_1";
            list_liveOpsFeed_1.AnchorBounds = rect;
            list_liveOpsFeed_1.X = 1570;
            list_liveOpsFeed_1.Anchor(VAnchorType.Bottom, 400);
            list_liveOpsFeed_1.AddMask(maskRect);
            AddChildAt(list_liveOpsFeed_1, base.GetChildIndex(btn_promo));

            // ads holder
            mc_adsHolder = new Sprite();
            mc_adsHolder.Name = "mc_adsHolder";
            AddChild(mc_adsHolder);

            // Both boost panels occupy the same spot. Only the incentivized boost is visible at
            // start; the replacement is created hidden.
            mc_incentivizedBoost = new SocialHubIncentivizedBoost();
            mc_incentivizedBoost.Name = "mc_incentivizedBoost";
            mc_incentivizedBoost.X = 1561;
            mc_incentivizedBoost.Anchor(VAnchorType.Bottom, 410);
            mc_adsHolder.AddChild(mc_incentivizedBoost);

            mc_adsReplacementBoost = new SocialHubAdsReplacementBoost();
            mc_adsReplacementBoost.Name = "mc_adsReplacementBoost";
            mc_adsReplacementBoost.X = 1561;
            mc_adsReplacementBoost.Visible = false;
            mc_adsReplacementBoost.Anchor(VAnchorType.Bottom, 410);
            mc_adsHolder.AddChild(mc_adsReplacementBoost);

            // Cheat button for testing
            btn_cheat = new SimpleButton(commonButton.btn_large_blue, true);
            btn_cheat.Name = "btn_cheat";
            btn_cheat.Textfield.Filters = TextColors.BasicShadow;
            btn_cheat.Label = "Cheat";
            btn_cheat.ScaleX = 0.5f;
            btn_cheat.ScaleY = 0.5f;
            btn_cheat.Anchor(VAnchorType.Top,250);
            btn_cheat.X = 1512;
            AddChild(btn_cheat);

            // Same style and row as btn_cheat, 200 px further left.
            btn_jump = new SimpleButton(commonButton.btn_large_blue, true);
            btn_jump.Name = "btn_jump";
            btn_jump.Textfield.Filters = TextColors.BasicShadow;
            btn_jump.Label = "Cheat(don't use)";
            btn_jump.ScaleX = 0.5f;
            btn_jump.ScaleY = 0.5f;
            btn_jump.Anchor(VAnchorType.Top, 250);
            btn_jump.Multitouch = InteractiveObject.MultitouchMode.SingleView;
            btn_jump.X = 1312; 
            AddChild(btn_jump);

            // btn_main is configured here but this method never adds it to the display list.
            btn_main = new PlaceholderButton(200, 100, 0xD36300, 50, false);
            btn_main.Name = "btn_main";
            btn_main.X = Global.Master.Width - btn_main.Width - 200;
            btn_main.Anchor(VAnchorType.Bottom, 600);
            btn_main.Label = "Other Main";

            // A 150x100 placeholder; unlike btn_main, it is added to the hub.
            btn_debug = new PlaceholderButton(150, 100, 0xD36300, 50, false);
            btn_debug.Name = "btn_debug";
            btn_debug.Label = "Debug";
            btn_debug.Multitouch = InteractiveObject.MultitouchMode.SingleView;

            btn_debug.X = 1468;
            btn_debug.Anchor(VAnchorType.Bottom, 600);
            AddChild(btn_debug);

            btn_register = new SimpleButton(menuSocialHub.socialHub_icon_registration, false);
            btn_register.Name = "btn_register";
            btn_register.Textfield.Filters = TextColors.BasicShadow;
            btn_register.LabelID = "menu.realinfo_enter";
            btn_register.ScaleX = btn_register.ScaleY = 2f;
            // The register icon's bottom offset is the left frame's height plus 30 px, so it
            // follows the frame art's size.
            btn_register.Anchor(VAnchorType.Bottom, leftFrame.LocalBounds.Height + 30);
            btn_register.X = 0;
            AddChild(btn_register);
            
            // change status and create few guidances
            _controlModeManager = Stage.World.GetGlobalComponent<ControlModeManager>();
            // Relies on a scene child named "UI" that carries a HudGamepadComponent; the chained
            // call has no null check on the child.
            _gamepadComponent = this.Stage.World.SceneComponents.GetChildByName ("UI", false).GetComponent<HudGamepadComponent>();

            // FirstOrDefault leaves the field null when no SocialHUBRoomComponent exists in the
            // root's components.
            socialHubRoomComponent = Stage.World.Root.AllComponents.OfType<SocialHUBRoomComponent>().FirstOrDefault();
            
            GameDeltaDNAComponent = GameApplication.Instance.World.GetGlobalComponent<GameDeltaDNA>();
            
            _debugTextByID = new Dictionary<string, TextBase>();
            
            // Tutorial steps find these controls by key string. Several keys differ from the
            // button names: "main_btn_gacha" maps to btn_summons, and "main_btn_challenge" maps to
            // btn_mission. Renaming a key breaks that lookup. All offsets are zero.
            TutorialBridgeRef.RegisterTarget("main_btn_shop", btn_shop, 0.0f, 0.0f);
            TutorialBridgeRef.RegisterTarget("main_btn_champions", btn_champions, 0.0f, 0.0f);
            TutorialBridgeRef.RegisterTarget("main_btn_gacha", btn_summons, 0.0f, 0.0f);
            TutorialBridgeRef.RegisterTarget("main_btn_solo", btn_solo, 0.0f, 0.0f);
            TutorialBridgeRef.RegisterTarget("main_btn_challenge", btn_mission, 0.0f, 0.0f);
            TutorialBridgeRef.RegisterTarget("main_list_tabs", list_tabs, 0.0f, 0.0f);
            TutorialBridgeRef.RegisterTarget("main_guidance_list_tabs", list_guidanceTabs, 0.0f, 0.0f);

            // Everything in this block runs only on the Windows platform.
            if (PlatformId.Win == GameApplication.Instance.PlatformId)
            {
                // goto center
                _BtnCenterBackground = new BitmapBase(menuSocialHub.socialHub_frame_goto_center);
                _BtnCenterBackground.Name = "_BtnCenterBackground";
                AddChild(_BtnCenterBackground); 
                _BtnCenterBackground.X = 0;
                _BtnCenterBackground.Anchor(VAnchorType.Top, 0);
                
                btn_goToCenter = new SocialHubRoundButton(menuSocialHub.socialHub_btn_center);
                btn_goToCenter.Name = "btn_goToCenter";
                btn_goToCenter.LabelID = "windows.GO_TO_CENTER";
                btn_goToCenter.Textfield.Y = 83;
                btn_goToCenter.Textfield.FontSize = 76;
                btn_goToCenter.Textfield.TextColor = 0xCADEFE;          
                btn_goToCenter.mc_labelBackground.Height = 44;
                btn_goToCenter.mc_labelBackground.Y = 72;
                AddChild(btn_goToCenter); 
                btn_goToCenter.X = 50;
                btn_goToCenter.Anchor(VAnchorType.Top, 25);

                //keyboard
                SetKeyboardHintButtuon(btn_mission, KeyMapHelper.GetKeyName(KBFUNC.MISSIONS), false);
                SetKeyboardHintButtuon(btn_champions, KeyMapHelper.GetKeyName(KBFUNC.CHAMPIONS), false);
                SetKeyboardHintButtuon(btn_summons, KeyMapHelper.GetKeyName(KBFUNC.SUMMON), false);
                SetKeyboardHintButtuon(btn_shop, KeyMapHelper.GetKeyName(KBFUNC.SHOP), false);
                SetKeyboardHintButtuon(btn_solo, KeyMapHelper.GetKeyName(KBFUNC.ADVENTURE), false);
                SetKeyboardHintButtuon(btn_moba, KeyMapHelper.GetKeyName(KBFUNC.BATTLE_FIELD), false);

                // Press and release listeners are registered for the same hint key, giving one
                // handler for key down and one for key up.
                Stage.World.GetGlobalComponent<GameInputManagerComponent>().AddKeyPressListener(OnKeyPressShowHint, KeyMapHelper.GetKey(KBFUNC.HINT));
                Stage.World.GetGlobalComponent<GameInputManagerComponent>().AddKeyReleaseListener(OnKeyReleaseShowHint, KeyMapHelper.GetKey(KBFUNC.HINT));

                // The same 0.6 scale goes to both the centre backdrop and its button, with
                // different anchoring directions passed for each.
                float fixScale = 0.60f;
                WindowsReadjustControl(_BtnCenterBackground, fixScale, MenuBase.VDirection.Bottom, MenuBase.HDirection.Left, MenuBase.VDirection.Default, MenuBase.HDirection.Default);
                WindowsReadjustControl(btn_goToCenter, fixScale, MenuBase.VDirection.Top, MenuBase.HDirection.Right, MenuBase.VDirection.Default, MenuBase.HDirection.Left);     

                // In gamepad mode the touch joystick is hidden; this check happens only on
                // Windows.
                if (ControlModeManager.IsGamePadMode())
                {
                    btn_move.Visible = false;
                }
                // Sets a static flag on the Chat menu class to true.
                UserInterface.Menus.Chat.Chat.IsFocusInSocialHub = true;

            }
            
            // HudComponent comes from the same "UI" scene child used for the gamepad component
            // above.
            this.hudComponent = this.Stage.World.SceneComponents.GetChildByName("UI", false).GetComponent<HudComponent>();
            notificationComponent = this.Stage.World.GetGlobalComponent<GameNotificationComponent>();

            // These lookups start empty. All are keyed by object except the collect-position map,
            // which is keyed by the TextBase it positions.
            _waitingTimerByID = new Dictionary<object, TextBase>();
            _collectTextByID = new Dictionary<object, TextBase>();
            _collectTweenByID = new Dictionary<object, TweenMax>();
            _collectPositionByID = new Dictionary<TextBase, Vector2>();
            _podiumNameById = new Dictionary<object, Sprite>();

        }

        #endregion Init
    }
}
