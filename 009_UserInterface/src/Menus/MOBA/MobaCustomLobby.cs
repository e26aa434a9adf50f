/*
 * Builds and runs the screen for a custom MOBA lobby: a friends or guild-members contact list with
 * invites, two five-slot team lists, a one-line chat preview, bot and ready controls and a PvP
 * buff button. Init creates the whole display tree once. RegisterFocusedListeners and
 * UnregisterFocusedListeners attach and detach every handler while the menu has focus. Each
 * OnFocusIn asks the multiplayer bridge for room info, and RoomInfoCallback then rebuilds both
 * team lists, marks which contacts can still be invited and toggles the host-only controls. Lobby
 * player events only raise the needLoadoutsRefresh flag, which the next RoomInfoCallback uses to
 * force a full rebuild of the team lists and then clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Chat;
using UserInterface.Menus.Chat.Controls;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.SOLO.Adventure.Controls;
using UserInterface.Utilities;
using TouchEventArgs = Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// Host-only actions (bots, kick, switch, launch) are shown or enabled from _isCurrentHost,
    /// which tracks what the bridge last reported for the current player.
    /// </summary>
    public class MobaCustomLobby : MenuBase, IFastAccess
    {
        /// <summary>
        /// Width of the contact list's scroll rectangle, in the same units as the X and Y values
        /// below.
        /// </summary>
        private const int ListWidth = 727;
        /// <summary>
        /// Left inset shared by the label, filter tabs, separators, contact list and chat frame
        /// inside mc_playersHolder, so they line up on one edge.
        /// </summary>
        private const int ListMargin = 32;
        /// <summary>
        /// Fetched at the end of Init and used by every lobby action, so Init must run before any
        /// focused listener is registered.
        /// </summary>
        private MultiplayerBridge _multiplayerBridge;

        // GRAPHICS
        [Bind("mc_lobbyHolder")]
        private Sprite mc_lobbyHolder;

        [Bind("mc_playersHolder")]
        private Sprite mc_playersHolder;

        [Bind("mc_chatFrameHolder")]
        private Sprite mc_chatFrameHolder;

        [Bind("list_players")]
        private ScrollableListBase list_players;

        [Bind("list_teamBlue")]
        private MobaCustomPartyPlayerList list_teamBlue;

        [Bind("list_teamRed")]
        private MobaCustomPartyPlayerList list_teamRed;

        [Bind("list_filterTabs")]
        private ListBase list_filterTabs;

        [Bind("btn_battle")]
        private SimpleButton btn_battle;

        [Bind("btn_notReady")]
        private SimpleButton btn_notReady;

        [Bind("btn_addBotTeamA")]
        private SimpleButton btn_addBotTeamA;

        [Bind("btn_addBotTeamB")]
        private SimpleButton btn_addBotTeamB;

        [Bind("btn_chat")]
        private SimpleButton btn_chat;

        public SimpleButton BtnChat => btn_chat;

        [Bind("tf_chat")]
        private TextBase tf_chat;

        [Bind("mc_subMenu")]
        private MobaCustomLobbySubMenu mc_subMenu;

        [Bind("list_tabs")]
        private ScrollableListBase list_tabs;

        [Bind("mc_vs")]
        private Sprite mc_vs;

        [Bind("vfx_vs")]
        private VFXBase vfx_vs;

        [Bind("btn_buff")]
        private AdventureRoundButton btn_buff;

        [Bind("btn_debug")]
        private PlaceholderButton btn_debug;

        // DATA
        private bool needLoadoutsRefresh = false;
        /// <summary>
        /// Last host state applied to the UI. It starts false, which matches the host-only buttons
        /// being created hidden in Init.
        /// </summary>
        private bool _isCurrentHost;


        public MobaCustomLobby() : base()
        {
            Name = "menu_mobaCustomLobby";
            TitleStrId = "menu.moba_lobby";
        }

        /// <summary>
        /// Builds every child once, in draw order: background, lobby area, contact list, chat
        /// frame, teams, VS effect, buttons, submenu, bottom frame, tabs and debug button. Later
        /// children draw over earlier ones, so the submenu comes after the teams and buttons it
        /// covers.
        /// </summary>
        protected override void Init()
        {
            base.Init();


            // UI ELEMENTS
            // background

            AssetBase background = new AssetBase(
                Assets.menuSlabs.multi_moba)
            {
                Name = "mc_background",
                Alpha = 0.1f,
                ScaleX = 2.5f,
                ScaleY = 2.5f,
                X = 650,
                Y = -500
            };
            // Faint, enlarged backdrop pushed partly off screen; it is added first so everything
            // else draws on top of it.
            AddChild(background);

            // BUILD

            // LOBBY AREA
            mc_lobbyHolder = new Sprite { Name = "mc_lobbyHolder" };
            // mc_lobbyHolder is the parent of both the left contact column and the team area, and
            // it is the space that TeamItemTapHandler measures slot bounds in.
            AddChild(mc_lobbyHolder);

            // Left column holding the contact list and chat frame, shifted down 110 units; every Y
            // inside it is relative to this offset.
            mc_playersHolder = new Sprite
            {
                Name = "mc_playersHolder",
                X = 0,
                Y = 110
            };
            mc_lobbyHolder.AddChild(mc_playersHolder);

            // Dark panel 715 wide, with a 3-wide border placed at X = 715 directly on its right
            // edge.
            Sprite bg =  Draw.DrawRectangle(0, 0, 715, 1042, 0x202642);
            bg.Name = "mc_bg";
            mc_playersHolder.AddChild( bg);
            
            Sprite border = Draw.DrawRectangle(0, 0, 3, 1042, 0x526EA9);
            border.Name = "mc_border";
            border.X = 715;
            mc_playersHolder.AddChild(border);

            AssetBase separator = new AssetBase(Assets.menuMoba.moba_partyRoom_leftFrame_separator)
            {
                Name = "separator",
                Width = 650,
                X = ListMargin,
                Y = 155,
            };
            mc_playersHolder.AddChild(separator);

            // Selection arrow at X = 725, just past the 715 panel and its 3-wide border. Mouse
            // input is disabled so it never intercepts taps.
            BitmapBase arrow = new BitmapBase(Assets.menuHeroInventory.tab_frame_selection)
            {
                Name = "mc_arrow",
                MouseChildren = false,
                MouseEnabled = false
            };
            arrow.Center();
            arrow.X = 725;
            arrow.Y = 425;
            mc_playersHolder.AddChild(arrow);
            
            // Right-aligned when the current language code matches Modern Standard Arabic, and
            // left-aligned for every other language.
            TextBase playersLabel = new TextBase
            {
                Name = "tf_playersLabel",
                X = ListMargin,
                Y = 50,
                Width = 512,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xEAECF6,
                StringID = "menu.moba_lobby_friends",
                Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT
            };
            mc_playersHolder.AddChild(playersLabel);

            // Friends and guild-member tabs. Their buttons come from FilterTabButtonCreateHandler,
            // and the selected index decides which contact source RefreshContactList and
            // PlayersItemDataHandler read.
            list_filterTabs = new ListBase
            {
                Name = "list_filterTabs",
                X = ListMargin,
                Y = 92,
                SfxItemSelect = null,
                SfxItemTouchEnd = null,
                CreateItemFunction = FilterTabButtonCreateHandler
            };
            mc_playersHolder.AddChild(list_filterTabs);

            // Scroll area 727 wide and 580 tall, used as the visible viewport of the contact list.
            Rectangle r_scroll = new Rectangle(0f, 0f, ListWidth, 580f);
            // Rows are MobaLobbyPlayerItem instances filled on demand through the ItemData event
            // (PlayersItemDataHandler). The item, select and tap sounds are cleared.
            list_players = new ScrollableListBase(ListStrategies.ASYNC, typeof(MobaLobbyPlayerItem), r_scroll, null, 1f, 1, 20f, 0f, false, 0.1f, 0.1f, 0.75f, 20f)
            {
                Name = "list_players",
                X = ListMargin,
                Y = 179,
                SfxItemDeselect = null,
                SfxItemSelect = null,
                SfxItemTap = null
            };
            // Mask starts 18 units above the list's origin and is 625 tall, so it is larger than
            // the 580 viewport.
            list_players.AddMask(new Rectangle(0, -18, 727, 625));
            mc_playersHolder.AddChild(list_players);

            separator = new AssetBase(Assets.menuMoba.moba_partyRoom_leftFrame_separator)
            {
                Name = "separator",
                Width = 650,
                X = ListMargin,
                Y = 785,
            };
            mc_playersHolder.AddChild(separator);

            // CHAT
            mc_chatFrameHolder = new Sprite
            {
                Name = "mc_chatFrameHolder",
                X = ListMargin,
                Y = 803,
                ScaleX = 0.95f,
                ScaleY = 0.95f
            };
            // Chat preview at Y = 803, below the second separator at 785, scaled to 95%. Its
            // visibility is decided again on every OnFocusIn.
            mc_playersHolder.AddChild(mc_chatFrameHolder);

            AssetBase chatBox = new AssetBase(Assets.menuMoba.moba_chatFrame) { Name = "mc_chatFrame" };
            mc_chatFrameHolder.AddChild(chatBox);

            // Single-line preview that truncates on overflow. OnChatHandler shortens the message
            // further, to a 300-unit width, before adding the sender prefix.
            tf_chat = new TextBase
            {
                Name = "tf_chat",
                FontName = "Roboto",
                FontSize = 25,
                TextColor = 0xEAECF6,
                IsUpperCase = false,
                Width = 350,
                X = 120,
                Y = 60,
                Multiline = false,
                Align = TextFormatAlign.LEFT,
                AntiSpillType = AntiSpillType.TRUNCATE
            };
            mc_chatFrameHolder.AddChild(tf_chat);

            btn_chat = new SimpleButton(Assets.menuSocialHub.socialHub_icon_chat_02)
            {
                Name = "btn_chat"
            };
            mc_chatFrameHolder.AddChild(btn_chat);

            // TEAMS
            list_teamBlue = new MobaCustomPartyPlayerList
            {
                Name = "list_teamBlue",
                X = 860,
                Y = 230
            };
            // Blue team list, filled by RefreshLoadout from the bridge's user-team players.
            mc_lobbyHolder.AddChild(list_teamBlue);

            // Red team list, filled from the bridge's opponent players. IsOpponent is set only on
            // this list.
            list_teamRed = new MobaCustomPartyPlayerList
            {
                Name = "list_teamRed",
                X = 1950,
                Y = 230,
                IsOpponent = true
            };
            mc_lobbyHolder.AddChild(list_teamRed);

            // VS
            mc_vs = new Sprite
            {
                Name = "mc_vs",
                X = 1250,
                Y = 250
            };
            // VS group sits between the two team lists. The VFX inside it is placed relative to
            // the group.
            mc_lobbyHolder.AddChild(mc_vs);

            vfx_vs = new VFXBase("3d/VFX/menus/teamselection/vfx_menus_teamselect_vs_ashes.bdae")
            {
                Name = "vfx_vs",
                UniformScale = 130f,
                X = 120,
                Y = 250,
            };
            mc_vs.AddChild(vfx_vs);

            // The effect is loaded right after it is parented, during Init, rather than on focus.
            vfx_vs.LoadVFX();

            AssetBase vsImage = new AssetBase(Assets.menuTeamSelection.icon_vs) { Name = "mc_image", ScaleX = 0.6f, ScaleY = 0.6f };
            mc_vs.AddChild(vsImage);

            // BUTTONS
            btn_battle = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f)
            {
                Name = "btn_battle",
                X = 1120,
                Y = 880,
                LabelID = "menu.common_btn_match_now",
                Visible = false
            };
            // Label is given a shadow and moved to Y = 64 inside the scaled-down orange button.
            // The button stays hidden until SetAsHost(true).
            btn_battle.Textfield.Filters = TextColors.BasicShadow;
            btn_battle.Textfield.Y = 64;

            mc_lobbyHolder.AddChild(btn_battle);

            // Grey not-ready button, created hidden. No code here ever makes it visible.
            btn_notReady = new SimpleButton(Assets.commonButton.btn_large_grey)
            {
                Name = "btn_notReady",
                X = 1135,
                Y = 888,
                ScaleX = 1f,
                ScaleY = 1f,
                LabelID = "coop.grouplobby_btn_not_ready",
                Visible = false
            };
            btn_notReady.Textfield.Filters = TextColors.BasicShadow;
            mc_lobbyHolder.AddChild(btn_notReady);

            // Buff button, hidden until OnFocusIn finds at least one PvP boost. Its label and red
            // dot are positioned through nested initializers.
            btn_buff = new AdventureRoundButton(Assets.menuWorldMap_v2.mobaPremiumButton)
            {
                Name = "btn_buff",
                X = 1750,
                Y = 920,
                Textfield =
                {
                    X = -125,
                    Y = 72,
                    Width = 250,
                    FontSize = 25,
                    TextColor = 0xCADEFE,
                    AntiSpillType = AntiSpillType.TRUNCATE
                },
                LabelID = "menu.moba_champion_select_subscription_active",
                AssetRedDot =
                {
                    X = 50,
                    Y = -48,
                    ScaleX = 0.95f,
                    ScaleY = 0.95f
                },
                Visible = false,
            };
            // The red dot always shows the New icon type, and the label background is resized to
            // 55 and placed at Y = 48 beneath the round icon.
            btn_buff.AssetRedDot.SetType(NewsIconType.New);
            btn_buff.mc_labelBackground.Height = 55;
            btn_buff.mc_labelBackground.Y = 48;
            btn_buff.ScaleX = 1f;
            btn_buff.ScaleY = 1f;
            mc_lobbyHolder.AddChild(btn_buff);

            // Add-bot buttons for team A (blue, X = 778) and team B (red, X = 1903), each with a
            // 65% background and a bot icon inset by 8. SetAsHost shows them only to the host.
            btn_addBotTeamA = new SimpleButton(Assets.commonButton.btn_square_small)
            {
                Name = "btn_teamAI",
                X = 778,
                Y = 860,
            };
            btn_addBotTeamA.AssetBackground.ScaleX = 0.65f;
            btn_addBotTeamA.AssetBackground.ScaleY = 0.65f;
            btn_addBotTeamA.Visible = false;
            mc_lobbyHolder.AddChild(btn_addBotTeamA);

            AssetBase addBotIconA = new AssetBase(Assets.menuMoba.moba_icon_IA)
            {
                Name = "icon",
                X = 8,
                Y = 8
            };
            btn_addBotTeamA.Content.AddChild(addBotIconA);

            btn_addBotTeamB = new SimpleButton(Assets.commonButton.btn_square_small)
            {
                Name = "btn_opponentAI",
                X = 1903,
                Y = 860,
            };
            btn_addBotTeamB.AssetBackground.ScaleX = 0.65f;
            btn_addBotTeamB.AssetBackground.ScaleY = 0.65f;
            btn_addBotTeamB.Visible = false;
            mc_lobbyHolder.AddChild(btn_addBotTeamB);

            AssetBase addBotIconB = new AssetBase(Assets.menuMoba.moba_icon_IA)
            {
                Name = "icon",
                X = 8,
                Y = 8
            };
            btn_addBotTeamB.Content.AddChild(addBotIconB);

            // SUBMENU OVER LOBBY
            mc_subMenu = new MobaCustomLobbySubMenu()
            {
                Name = "mc_subMenu"
            };
            
            // The submenu's touch blocker is stretched over the whole stage. TeamItemTapHandler
            // later moves it by minus the submenu's position, so the blocker stays over the screen
            // wherever the submenu opens.
            PositionUtilities.SetFullScreen(mc_subMenu.TouchBlocker, Stage, 0, 0, 0, 0);
            mc_subMenu.Visible = false;
            mc_lobbyHolder.AddChild(mc_subMenu);

            // Bottom frame placed 108 units above the master bottom edge; it ignores input.
            Sprite bottomFrame = new BitmapBase(Assets.commonMisc.bottom_frame)
            {
                Name = "mc_bottom",
                MouseChildren = false,
                MouseEnabled = false,
                Y = Global.Master.Bottom - 108
            };
            AddChild(bottomFrame);
            
            // BUILD TABS
            Rectangle rectangle = new Rectangle(0, 0, 2048, 144);
            // The top tab strip reuses one 2048 by 144 rectangle for both rectangle arguments. The
            // braces that follow only group the property assignments.
            list_tabs = new ScrollableListBase(ListStrategies.SYNC, typeof(CommonTabButton),
                rectangle, rectangle);
            {
                list_tabs.Name = "list_tabs";
                list_tabs.Y = 1018;
                list_tabs.SfxItemTap = "sfx_ui_tabs";
            }
            AddChild(list_tabs);
            
            
            // Cheat-only button, hidden by default. Its visibility is taken from the profile's
            // ShowCheatMenus flag here and again in OnPush.
            btn_debug = new PlaceholderButton(150, 100, 0xD36300, 50, false)
            {
                Name = "btn_debug",
                Label = "Debug",
                Multitouch = Ixtarex.Engine.UI.Flash.Display.InteractiveObject.MultitouchMode.SYNC_TOUCHES_ONLY,
                X = 1500f,
                Y = 150f,
                Visible = false
            };
            AddChild(btn_debug);
            
            // Root is null-checked only for the debug visibility. The bridge lookup on the next
            // line dereferences Root without a check.
            if (Root?.Profile != null)
                btn_debug.Visible = Root.Profile.ShowCheatMenus;

            _multiplayerBridge = Root.GetBridge<MultiplayerBridge>();
        }

        /// <summary>
        /// Adds nothing beyond the base registration. Every lobby listener is attached only while
        /// the menu is focused.
        /// </summary>
        protected override void RegisterBaseListeners()
        {
            base.RegisterBaseListeners();
        }

        protected override void UnregisterBaseListeners()
        {
            base.UnregisterBaseListeners();
        }
        
        /// <summary>
        /// Each += below has a matching -= in UnregisterFocusedListeners. If one were missing, the
        /// handler would be attached once more on every focus and would then run several times per
        /// event.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            
            // Battle and not-ready share the same ready-toggle logic for guests. Battle also
            // launches the game for the host (see BattleTouchEndHandler).
            btn_battle.TouchEnd += BattleTouchEndHandler;
            btn_notReady.TouchEnd += NotReadyTouchEndHandler;

            list_teamBlue.ItemTap += TeamItemTapHandler;
            list_teamRed.ItemTap += TeamItemTapHandler;

            btn_debug.TouchEnd += DebugTouchEndHandler;

            btn_addBotTeamA.TouchEnd += AddBotTeamATouchEndHandler;
            btn_addBotTeamB.TouchEnd += AddBotTeamBTouchEndHandler;

            btn_chat.TouchEnd += ChatTouchEndHandler;

            btn_buff.TouchEnd += BuffTouchEndHandler;

            // SUB MENU LISTENERS
            mc_subMenu.TouchBlocker.TouchEnd += BlockerTouchEndHandler;
            mc_subMenu.KickButton.TouchEnd += KickButtonTouchEndHandler;
            mc_subMenu.SwitchButton.TouchEnd += SwitchButtonTouchEndHandler;

            // LIST LISTENERS
            list_players.ItemData += PlayersItemDataHandler;
            list_players.ItemTap += PlayersItemTapHandler;

            list_filterTabs.ItemSelect += FilterTabButtonSelectHandler;
            list_filterTabs.ItemDeselect += FilterTabButtonDeselectHandler;

            // TABS LISTENERS
            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectionHandler;

            // CHAT LISTENER

            Root.GetBridge<ChatBridge>().ChatMessageReceived += OnChatHandler;

            // MULTIPLAYER BRIDGE LISTENERS
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerAdded += OnLobbyPlayerAddedOrChanged;
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerChanged += OnLobbyPlayerAddedOrChanged;
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerRemoved += OnLobbyPlayerRemoved;

            // A change in online status only recounts the contact list from the social bridge's
            // current data; it does not fetch friends again.
            GameHolosSessionsComponent component = this.Stage.World.GetGlobalComponent<GameHolosSessionsComponent>();
            component.OnlineStatusChanged += OnOnlineStatusChanged;
        }

        /// <summary>
        /// Recounts the contact list whenever the holos session reports an online status change.
        /// </summary>
        void OnOnlineStatusChanged(object sender, Ixtarex.Engine.HolosSessionAlertEventArgs e)
        {
            RefreshContactList();
        }

        /// <summary>
        /// Sets only ItemCount. The rows are then filled lazily by PlayersItemDataHandler from the
        /// bridge's MobaAvailableFriends or MobaAvailableGuildMembers. For example, 4 available
        /// friends on tab 0 gives 4 rows.
        /// </summary>
        private void RefreshContactList()
        {
            SocialBridge socialBridge = Root.GetBridge<SocialBridge>();
            // Index 0 is friends and 1 is guild members. Any other selection leaves the count
            // untouched. A null list counts as 0 rows.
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

        /// <summary>
        /// Handles a player leaving. The team lists are not rebuilt here; the raised flag makes the
        /// next RoomInfoCallback clear and refill them.
        /// </summary>
        private void OnLobbyPlayerRemoved(object sender, Ixtarex.OnlinePlatform.Credential e)
        {
            needLoadoutsRefresh = true;

            // The credential's string form is looked up in the blue list first, and in the red
            // list only if the blue list has no match.
            PlayerVO playerVO = list_teamBlue.FindWhoLeft(e.ToString());
            if (playerVO == null)
            {
                playerVO = list_teamRed.FindWhoLeft(e.ToString());
            }

            // The alert is shown only when one of the lists identifies the player, so an unknown
            // credential leaves the UI silent apart from the flag.
            if (playerVO != null)
            {
                Root.GetControl<GenericAlert>().Alert(
                    LocalizationManager.ParseStringID("coop.grouplobby_error_player_left_body", playerVO.PlayerName),
                    "coop.grouplobby_error_player_left_title", "menu.common_btn_ok", "menu.common_btn_cancel"
                );
            }
        }

        /// <summary>
        /// Joins and changes only mark the team lists as stale. The visible change waits for the
        /// next RoomInfoCallback.
        /// </summary>
        private void OnLobbyPlayerAddedOrChanged(object sender, LobbyPlayerInfo e)
        {
            needLoadoutsRefresh = true;
        }

        /// <summary>
        /// Mirrors RegisterFocusedListeners handler for handler, so leaving focus detaches
        /// everything, including the chat, lobby and online-status events.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            
            btn_battle.TouchEnd -= BattleTouchEndHandler;
            btn_notReady.TouchEnd -= NotReadyTouchEndHandler;

            list_teamBlue.ItemTap -= TeamItemTapHandler;
            list_teamRed.ItemTap -= TeamItemTapHandler;

            btn_debug.TouchEnd -= DebugTouchEndHandler;

            btn_addBotTeamA.TouchEnd -= AddBotTeamATouchEndHandler;
            btn_addBotTeamB.TouchEnd -= AddBotTeamBTouchEndHandler;

            btn_chat.TouchEnd -= ChatTouchEndHandler;

            btn_buff.TouchEnd -= BuffTouchEndHandler;

            // SUB MENU LISTENERS
            mc_subMenu.TouchBlocker.TouchEnd -= BlockerTouchEndHandler;
            mc_subMenu.KickButton.TouchEnd -= KickButtonTouchEndHandler;
            mc_subMenu.SwitchButton.TouchEnd -= SwitchButtonTouchEndHandler;

            // LIST LISTENERS
            list_players.ItemData -= PlayersItemDataHandler;
            list_players.ItemTap -= PlayersItemTapHandler;

            list_filterTabs.ItemSelect -= FilterTabButtonSelectHandler;
            list_filterTabs.ItemDeselect -= FilterTabButtonDeselectHandler;

            // TABS LISTENERS
            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectionHandler;

            // CHAT LISTENER
            Root.GetBridge<ChatBridge>().ChatMessageReceived -= OnChatHandler;

            // MULTIPLAYER BRIDGE LISTENERS
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerAdded -= OnLobbyPlayerAddedOrChanged;
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerRemoved -= OnLobbyPlayerRemoved;
            _multiplayerBridge.GameMatchmakingComponent.LobbyPlayerChanged -= OnLobbyPlayerAddedOrChanged;

            GameHolosSessionsComponent component = this.Stage.World.GetGlobalComponent<GameHolosSessionsComponent>();
            component.OnlineStatusChanged -= OnOnlineStatusChanged;
        }

        /// <summary>
        /// Refreshes the debug button and, when a parameter is passed, copies its game mode and
        /// lobby type into the multiplayer bridge before the lobby is used.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            btn_debug.Visible = Root.Profile.ShowCheatMenus;

            // The parameter is read as MultiplayerParams. The game mode is stored both on the
            // bridge and on its game client component.
            if (e.Param != null)
            {
                this._multiplayerBridge.MultiplayerGameMode = (e.Param as MultiplayerParams).MultiplayerGameMode;
                this._multiplayerBridge.GameClientComponent.CurrentGameMode = this._multiplayerBridge.MultiplayerGameMode;
                this._multiplayerBridge.GameClientComponent.CurrentLobbyType = (e.Param as MultiplayerParams).MultiplayerLobbyType;
            }

        }

        /// <summary>
        /// Leaving the lobby cancels any queue request, then quits the multiplayer lobby through
        /// the client component when it exists, and only then runs the base pop.
        /// </summary>
        protected override void OnPop(object sender, EventArgs e)
        {
            this._multiplayerBridge.CancelQueueRequest();
            this._multiplayerBridge.GameClientComponent?.QuitMultiplayerLobby(true);
            base.OnPop(sender, e);
        }

        /// <summary>
        /// Runs on every focus. One-time setup is guarded by IsDataUpToDate, while the chat
        /// visibility, the FreemiumBar callbacks and the room-info request are redone on each
        /// focus.
        /// </summary>
        protected override void OnFocusIn(object sender , EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // First focus only: releases the minimized chat's VFX, builds one top tab, five slots
            // per team and the filter tabs, applies the host state and checks for PvP boosts.
            if (!IsDataUpToDate)
            {
                Root.GetControl<MinimizedChat>().ReleaseVFX();
                list_tabs.ItemCount = 1;
                list_tabs.SelectedIndex = 0;
                // Each team always has 5 slots. RefreshLoadout fills them and TeamItemTapHandler
                // treats an empty slot as free space.
                list_teamBlue.ItemCount = 5;
                list_teamRed.ItemCount = 5;
                GameClanComponent clanComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
                // The guild-members tab appears only when the user has a clan and is not under
                // legal restrictions; otherwise just the friends tab exists (count 1).
                list_filterTabs.ItemCount = (clanComponent.HasClan && !Root.Profile.IsUnderLegalRestrictions) ? 2 : 1;
                list_filterTabs.SelectedIndex = 0;
                // With no current player yet, the user is assumed to be host. Since _isCurrentHost
                // starts false, this shows the bot and battle buttons right away.
                SetAsHost(_multiplayerBridge.CurrentPlayer?.IsHost ?? true);
                
                // The buff button is shown if any boost has the PvP type. It is never hidden again
                // here, even if the boosts later expire.
                List<PlayerBoost> allBoosts = Root.GetBridge<PlayerProfileBridge>().GetAllBoost();
                List<PlayerBoost> mobaBoosts = new List<PlayerBoost>();
                foreach (PlayerStatBoostModifier boost in allBoosts)
                {
                    if (boost.Type == PlayerStats.Type.PvpBoost)
                    {
                        mobaBoosts.Add(boost);
                    }
                }
                if (mobaBoosts.Count > 0)
                {
                    btn_buff.Visible = true;
                }

                IsDataUpToDate = true;
            }

            // The chat frame is visible only when chat is unlocked and the profile is not under
            // legal restrictions. This is rechecked on every focus.
            mc_chatFrameHolder.Visible = Root.Profile.IsChatUnlocked() &&
                                         !TrackingBridgeRef.Profile.IsUnderLegalRestrictions;

            // FreemiumBar back and home presses are routed to this lobby while it has focus.
            Root.GetControl<FreemiumBar>().OnBackPressed = OnBackPressed;
            Root.GetControl<FreemiumBar>().OnHomePressed = OnHomePressed;

            // Asks for the room state and opens the "LobbyUpdate" throbber transaction.
            // RoomInfoCallback ends that transaction and refreshes the teams.
            _multiplayerBridge.GetRoomInfoRequest(RoomInfoCallback, false);
            Root.GetControl<Throbber>().TransactionBegin("LobbyUpdate", null, true);
        }

        /// <summary>
        /// Applies host-only visibility only when the host state actually changes. For example,
        /// SetAsHost(false) on a fresh menu changes nothing, because the buttons are already
        /// hidden.
        /// </summary>
        private void SetAsHost(bool isHost)
        {
            // The comparison makes repeated calls with the same value cheap. It also lets
            // RoomInfoCallback detect a newly gained host role before this method updates
            // _isCurrentHost.
            if (_isCurrentHost != isHost)
            {
                btn_addBotTeamA.Visible = isHost;
                btn_addBotTeamB.Visible = isHost;
                btn_battle.Visible = isHost;

                _isCurrentHost = isHost;
            }
        }

        public override void OnFocusRegained()
        {
            base.OnFocusRegained();
        }

        /// <summary>
        /// Home: in the metagame environment this loads the hub. Otherwise it quits the lobby and
        /// pops every menu above the root class.
        /// </summary>
        private void OnHomePressed()
        {
            if (Root == null)
                return;

            if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
            {
                Root.GetBridge<GameplayBridge>().LoadHUB();
            }
            else
            {
                _multiplayerBridge.GameClientComponent.QuitMultiplayerLobby(true);
                MenuStack.PopAllAbove(Root.RootClass);
            }
        }

        /// <summary>
        /// Back: same environment split as home, except that outside the metagame it quits the
        /// lobby and redirects to the Moba entry point instead of popping menus.
        /// </summary>
        private void OnBackPressed()
        {
            if (Root == null)
                return;

            if (Root.Environment == RootManager.EnvironmentTypes.Metagame)
            {
                Root.GetBridge<GameplayBridge>().LoadHUB();
            }
            else
            {
                _multiplayerBridge.GameClientComponent.QuitMultiplayerLobby(true);
                RedirectionManager.Redirect(this.Root, RedirectionType.Moba);
            }
        }

        #region Buff
        /// <summary>
        /// Three outcomes. With active PvP boosts it shows them. With none and a subscription item
        /// in the shop it leaves the lobby for the shop's subscriptions tab. Otherwise it shows the
        /// buff popup with a placeholder boost and an inactive title.
        /// </summary>
        void BuffTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The boost list is rebuilt on every tap rather than reusing the check done in
            // OnFocusIn, so it reflects boosts gained or lost since then.
            List<PlayerBoost> allBoosts = Root.GetBridge<PlayerProfileBridge>().GetAllBoost();
            List<PlayerBoost> mobaBoosts = new List<PlayerBoost>();
            foreach (PlayerStatBoostModifier boost in allBoosts)
            {
                if (boost.Type == PlayerStats.Type.PvpBoost)
                {
                    mobaBoosts.Add(boost);
                }
            }

            //Premium buff list
            if (mobaBoosts.Count > 0)
            {
                MenuStack.Push(typeof(ActiveBuffPopUp), new ActiveBuffPopUpParam { PlayerBoosts = mobaBoosts });
            }
            else
            {
                // A missing CRM or CRM user component counts as no subscription item in the shop.
                GameCrmComponent cRMComponent = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
                bool popUpHasSubscription = cRMComponent != null ? cRMComponent.IsThereASubscriptionItemInTheShop() : false;
                // The lobby is quit before the redirect, so moving to the shop also leaves the
                // custom match.
                if(popUpHasSubscription)
                {
                    this._multiplayerBridge.GameClientComponent.QuitMultiplayerLobby(true);
                    RedirectionManager.Redirect(this.Root, RedirectionType.Shop, null, null, null, null, null, null,"menu.shop_tab_subscriptions", "AutoRenew");
                }
                else
                {
                    //Not subscribed but does not have previous boost(was never sub). Show PopupSubscribe
                    PlayerStatBoostModifier boost = new PlayerStatBoostModifier();
                    boost.Type = PlayerStats.Type.PvpBoost;
                    // Expiration is set 3600 seconds before the current world server time, so the
                    // placeholder boost is already expired when the popup shows it.
                    boost.Expiration = GameApplication.Instance.World.GetWorldServerTime().AddSeconds(-3600);
                    mobaBoosts.Add(boost);

                    // The popup is pushed first and then fetched from the stack by type, so its
                    // title can be overridden with the inactive-subscription string.
                    MenuStack.Push(typeof(ActiveBuffPopUp), new ActiveBuffPopUpParam { PlayerBoosts = mobaBoosts });
                    ActiveBuffPopUp activeBuffPopUpMenu = MenuStack.GetMenuByType<ActiveBuffPopUp>();
                    activeBuffPopUpMenu.SetTitle("menu.moba_champion_select_popup_subscription_inactive_title");
                }
            }
        }
        #endregion

        #region Chat

        /// <summary>
        /// Shows the latest message from the active chat tab as a single line: "Sender: message",
        /// with the message shortened to fit.
        /// </summary>
        private void OnChatHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab)
        {
            // Returns without touching the preview when there is no Root, when the chat profile is
            // legally restricted, when the message comes from an inactive tab, or when chat is
            // locked.
            if (Root == null)
                return;

            if (Root.GetBridge<ChatBridge>().Profile.IsUnderLegalRestrictions)
            {
                return;
            }

            if (tab != Root.GetBridge<ChatBridge>().GetActiveTab())
                return;

            if (!Root.Profile.IsChatUnlocked())
                return;

            string senderName = message.OriginalSenderName;
            string text = message.OriginalMessage;

            // The encoded message is assigned first so that the text field can measure its width
            // and line count.
            tf_chat.Text = LocalizationManager.ApplyFontAsLengthEncode(text);
            string content = tf_chat.Text;
            // Swapping the LatinTitle face for LatinRegular applies only when no shortening
            // happens. The loop below replaces content with newly encoded plain text.
            content = content.Replace("face='LatinTitle'", "face='LatinRegular'");
            string type = "...";
            bool check = false;
            // Drops the last 3 plain characters per pass while the width is over 300 or the text
            // wraps, for at most 50 passes (150 characters). For example, a message that fits at
            // 34 characters loses 3, 6, then 9 characters on three passes, starting from 43.
            for (int i = 0; (tf_chat.TextWidth > 300 || tf_chat.NumLines > 1) && i < 50; i++)
            {
                string oldContent = tf_chat.PlainText;
                content = oldContent.Substring(0, oldContent.Length - 3);
                content = LocalizationManager.ApplyFontAsLengthEncode(content);
                tf_chat.Text = content;
                check = true;
            }

            // A trailing "..." is added only when at least one pass of shortening ran.
            if (check)
            {
                content = content + type;
            }

            // The sender is wrapped in a font tag coloured A1BFFE, followed by a colon. The prefix
            // is added after the width check, so it is not counted against the 300-unit limit.
            senderName = LocalizationManager.ApplyFontAsLengthEncode(string.Format("<Font color='#{0}'> {1}: </Font>", 0xA1BFFE.ToString("X6"), senderName));

            tf_chat.Text = senderName + content;
        }

        /// <summary>
        /// Opens the full chat menu on top of the lobby.
        /// </summary>
        void ChatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(Chat.Chat), null);
        }

        #endregion

        #region Bot Management

        /// <summary>
        /// Team B is "Enemy" on the client side. A bot is requested only if the team has room, and
        /// the throbber then waits for the next room update.
        /// </summary>
        void AddBotTeamBTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_multiplayerBridge.GameClientComponent.CanAddPlayerToTeam("Enemy"))
            {
                Root.GetControl<Throbber>().TransactionBegin("LobbyUpdate", null, true);
                this._multiplayerBridge.GameClientComponent.AddBotToCustomMoba("Enemy");
            }
        }

        /// <summary>
        /// Team A is "Player" on the client side. The same room check and throbber flow as for team
        /// B apply.
        /// </summary>
        void AddBotTeamATouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_multiplayerBridge.GameClientComponent.CanAddPlayerToTeam("Player"))
            {
                Root.GetControl<Throbber>().TransactionBegin("LobbyUpdate", null, true);
                this._multiplayerBridge.GameClientComponent.AddBotToCustomMoba("Player");
            }
        }

        #endregion


        #region List Tabs

        /// <summary>
        /// Labels the top tabs by index. OnFocusIn creates one tab, so case 0 is the label used
        /// here; cases 1 and 2 label further tabs if the count grows.
        /// </summary>
        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton t = e.DisplayItem as CommonTabButton;
            if (t == null) return;

            t.IsSelected = this.list_tabs.SelectedIndex == e.ItemIndex;

            switch (e.ItemIndex)
            {
                case 0:
                    {
                        t.LabelID = "menu.moba_lobby";
                        break;
                    }

                case 1:
                    {
                        t.LabelID = "menu.moba_rankings_tab_0";
                        break;
                    }

                case 2:
                    {
                        t.LabelID = "menu.moba_rankings_tab_1";
                        break;
                    }
            }
        }

        /// <summary>
        /// Keeps the visual selection state in step with the list's selection;
        /// TabsItemDeselectionHandler clears it again.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton t = e.DisplayItem as CommonTabButton;
            if (t == null) return;

            t.IsSelected = true;
        }

        private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton t = e.DisplayItem as CommonTabButton;
            if (t != null)
                t.IsSelected = false;
        }
        #endregion


        #region Contact list data
        /// <summary>
        /// Fills one contact row from the list chosen by the filter tab. An index past the end of
        /// that list gives a null friend and leaves the row unchecked.
        /// </summary>
        private void PlayersItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            MobaLobbyPlayerItem playerItem = e.DisplayItem as MobaLobbyPlayerItem;
            SocialBridge socialBridge = Root.GetBridge<SocialBridge>();
            // Reads the non-debug MobaAvailableFriends and MobaAvailableGuildMembers lists, while
            // RefreshContactList sizes the list from the Debug getters.
            switch (this.list_filterTabs.SelectedIndex)
            {
                case 0:
                    playerItem.FriendVO = e.ItemIndex < socialBridge.MobaAvailableFriends.Count
                        ? socialBridge.MobaAvailableFriends[e.ItemIndex]
                        : null;
                    break;

                case 1:
                    playerItem.FriendVO = e.ItemIndex < socialBridge.MobaAvailableGuildMembers.Count
                        ? socialBridge.MobaAvailableGuildMembers[e.ItemIndex]
                        : null;
                    break;
            }

            if (playerItem.FriendVO == null)
                return;

            // Only the blue team's slots are searched here. RoomInfoCallback checks both teams
            // when it refreshes availability.
            bool playerIsInTeam = false;
            for (int i = 0; i < list_teamBlue.ItemCount; i++)
            {
                GroupLobbyChampionPortraitItem champion = list_teamBlue.GetItem(i) as GroupLobbyChampionPortraitItem;
                if (champion.PlayerVo != null && champion.PlayerVo.FedId == playerItem.FriendVO.FedID)
                {
                    playerIsInTeam = true;
                    break;
                }
            }

            // A contact is unavailable while an invite to it is pending or while it already sits
            // in the blue team; in every other case it is available.
            playerItem.IsAvailable = _multiplayerBridge.IsInviteInProgress(playerItem.FriendVO.FedID) || playerIsInTeam ? false : true;
        }

        /// <summary>
        /// Tapping a contact shows one of three alerts: already in the blue team, lobby full, or an
        /// invite confirmation that hands the row on to OnInvitationConfirm.
        /// </summary>
        private void PlayersItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            MobaLobbyPlayerItem playerItem = e.DisplayItem as MobaLobbyPlayerItem;
            if (playerItem != null && playerItem.FriendVO != null)
            {
                bool playerIsInTeam = false;
                for (int i = 0; i < list_teamBlue.ItemCount; i++)
                {
                    GroupLobbyChampionPortraitItem champion = list_teamBlue.GetItem(i) as GroupLobbyChampionPortraitItem;
                    if (champion.PlayerVo != null && champion.PlayerVo.FedId == playerItem.FriendVO.FedID)
                    {
                        playerIsInTeam = true;
                        break;
                    }
                }

                // Membership is checked by FedId against the blue team's slots only.
                if (playerIsInTeam)
                {
                    Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_already_joined_body", LocalizationManager.ApplyFontAsLengthEncode(playerItem.FriendVO.Name)),
                    "coop.invite_declined_already_joined_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                }
                else
                {
                    // The lobby-full check runs only for players not already in the team, so a
                    // joined player always sees the already-joined alert instead.
                    if (_multiplayerBridge.GameClientComponent.IsCustomLobbyFull())
                    {
                        Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_room_full_body", LocalizationManager.ApplyFontAsLengthEncode(playerItem.FriendVO.Name)),
                        "coop.invite_declined_room_full_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    }
                    else
                    {
                        // The row is passed as the alert's parameter, so OnInvitationConfirm can
                        // find it again without searching the list.
                        string confirmationMessage =
                            LocalizationManager.ParseStringID("coop.grouplobby_invite_confirm_body", playerItem.FriendVO.Name);
                        Root.GetControl<GenericAlert>().Alert(confirmationMessage, "coop.grouplobby_invite_confirm_title", "menu.common_btn_ok", "menu.common_btn_cancel", OnInvitationConfirm, true,
                                                              false, null, playerItem);
                    }
                }
            }
        }

        /// <summary>
        /// On confirm, sends the invite using the friend's Id and shows a throbber on that row's
        /// invite button until OnInvitationAnswered clears it.
        /// </summary>
        private void OnInvitationConfirm(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                // Any action other than Confirm, such as cancel, sends nothing.
                MobaLobbyPlayerItem playerItem = args.Params as MobaLobbyPlayerItem;
                _multiplayerBridge.InviteFriend(playerItem.FriendVO.Id, OnInvitationAnswered);

                playerItem.BtnInvite.ShowThrobber = true;
            }
        }

        /// <summary>
        /// Clears the invite throbber on every loaded row whose FedID matches the answer. Rows
        /// without a throbber, and answers with no FedId, are ignored.
        /// </summary>
        private void OnInvitationAnswered(GroupPlayRoomInviteAnswerEventArgs response)
        {
            if (response != null && response.FedId != null)
            {
                // Walks rows by data index. A row that is not created yet gives null and is
                // skipped.
                for (int i = 0; i < list_players.ItemCount; i++)
                {
                    MobaLobbyPlayerItem item = list_players.GetItemByDataIndex(i) as MobaLobbyPlayerItem;
                    if (item != null && item.FriendVO != null && item.BtnInvite.ShowThrobber)
                    {
                        if (item.FriendVO.FedID == response.FedId)
                        {
                            item.BtnInvite.ShowThrobber = false;
                        }
                    }
                }
            }
        }
        #endregion

        #region Filter Tabs
        /// <summary>
        /// Builds one filter tab with the same off and on art for each index. Tabs are spaced 166
        /// apart, so index 1 starts at X = 166.
        /// </summary>
        private DisplayObject FilterTabButtonCreateHandler(int itemIndex, object[] args)
        {
            CommonTabButton tabButton = new CommonTabButton(Assets.menuMoba.moba_partyRoom_tab_off, Assets.menuMoba.moba_partyRoom_tab_on);
            tabButton.Name = "item_" + itemIndex;
            tabButton.X = 166 * itemIndex;
            tabButton.AssetBackground.X = 0;
            tabButton.AssetBackground.Y = 0;

            tabButton.AssetSelected.X = 0;
            tabButton.AssetSelected.Y = 0;

            tabButton.Textfield.X = 0;
            tabButton.Textfield.Width = tabButton.AssetBackground.Width;
            tabButton.Textfield.FontSize = 35;
            tabButton.SfxTouchEnd = "sfx_ui_tabs";
            // The hit area is the background's bounds in the button's own space, so the tab's
            // label does not enlarge the touch area.
            tabButton.HitBounds = tabButton.AssetBackground.GetBounds(tabButton);
            switch (itemIndex)
            {
                case 0:
                    tabButton.LabelID = "menu.moba_lobby_friends";
                    break;

                case 1:
                    tabButton.LabelID = "menu.moba_lobby_guild_members";
                    break;
            }

            return tabButton;
        }

        /// <summary>
        /// Selecting a filter tab marks it and triggers a full friend refresh, so switching between
        /// friends and guild members always fetches data again.
        /// </summary>
        private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as CommonTabButton).IsSelected = true;
            this.OnRefreshMobaAvailablePlayers(null, null);
        }

        /// <summary>
        /// Opens the "RefreshMobaFriends" throbber and asks the social bridge to refresh friends.
        /// Both parameters are unused, and this file calls it with nulls.
        /// </summary>
        private void OnRefreshMobaAvailablePlayers(ITween tween, object param)
        {
            this.Root.GetControl<Throbber>().TransactionBegin("RefreshMobaFriends", null, true);
            this.Root.GetBridge<SocialBridge>().RefreshFriends(RefreshCallback);
        }

        /// <summary>
        /// Closes the refresh throbber and recounts the contact list. It does nothing if the menu
        /// has lost its Root by the time the answer arrives.
        /// </summary>
        private void RefreshCallback(UserInterfaceRequestResponse obj)
        {
            if (Root == null)
            {
                return;
            }
            this.Root.GetControl<Throbber>().TransactionEnd("RefreshMobaFriends");
            RefreshContactList();
        }

        private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as CommonTabButton).IsSelected = false;
        }
        #endregion


        #region Submenu interactions
        /// <summary>
        /// A tap on the full-screen blocker closes an open submenu.
        /// </summary>
        private void BlockerTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (mc_subMenu.Visible)
            {
                mc_subMenu.Visible = false;
            }
        }

        /// <summary>
        /// Moves the submenu's player to the other team through the client component, with the
        /// update throbber shown. The submenu closes in every case.
        /// </summary>
        private void SwitchButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (mc_subMenu.PlayerVO != null)
            {
                this.Root.GetControl<Throbber>().TransactionBegin("LobbyUpdate", null, true);
                this._multiplayerBridge.GameClientComponent.ChangePlayerTeam(mc_subMenu.PlayerVO.FedId);
            }
            mc_subMenu.Visible = false;
        }

        /// <summary>
        /// Bots and users are removed through different client calls, chosen by IsBot. The submenu
        /// closes even when no player is set.
        /// </summary>
        private void KickButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (mc_subMenu.PlayerVO != null)
            {
                this.Root.GetControl<Throbber>().TransactionBegin("LobbyUpdate", null, true);
                if (mc_subMenu.PlayerVO.IsBot)
                {
                    this._multiplayerBridge.GameClientComponent.KickBotFromCustomMoba(mc_subMenu.PlayerVO.FedId);
                }
                else
                {
                    this._multiplayerBridge.GameClientComponent.KickUserFromGameRoom(mc_subMenu.PlayerVO.FedId);
                }
            }
            mc_subMenu.Visible = false;
        }

        /// <summary>
        /// Opens the kick and switch submenu next to a tapped, occupied slot. This only happens
        /// when the current player is host; empty slots and guests get nothing.
        /// </summary>
        private void TeamItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            GroupLobbyChampionPortraitItem playerItem = e.DisplayItem as GroupLobbyChampionPortraitItem;
            // The cast result is used without a null check. The submenu also requires an existing
            // CurrentPlayer that is host.
            if (playerItem.PlayerVo != null && _multiplayerBridge.CurrentPlayer != null && _multiplayerBridge.CurrentPlayer.IsHost)
            {
                mc_subMenu.PlayerVO = playerItem.PlayerVo;
                Rectangle rectangle = playerItem.GetBounds(mc_lobbyHolder);

                // Set subMenu Position
                if (mc_subMenu.PlayerVO != null && mc_subMenu.PlayerVO.TeamName == "Player")
                {
                    // Slots of the "Player" team open the submenu 300 to the right of the slot,
                    // and every other team opens it 200 to the left.
                    mc_subMenu.X = rectangle.X + 300;
                }
                else
                {
                    mc_subMenu.X = rectangle.X - 200;
                }

                // Host and bot slots place the submenu 10 units lower than other slots.
                mc_subMenu.Y = rectangle.Y + ((playerItem.PlayerVo.IsHost || playerItem.PlayerVo.IsBot) ? 10 : 0);
                mc_subMenu.Visible = true;
                // Offsetting the blocker by minus the submenu's position keeps it anchored at the
                // lobby holder's origin, so it still covers the screen.
                mc_subMenu.TouchBlocker.X = -mc_subMenu.X;
                mc_subMenu.TouchBlocker.Y = -mc_subMenu.Y;


                // Activate or desactivate the switch button depending if both team are full
                bool areAllPlayerLoaded = true;

                // get the other list and check if there remains space in it

                MobaCustomPartyPlayerList lobbyList =
                    sender != list_teamBlue ? list_teamBlue : list_teamRed;

                // The switch is possible only if the other team has a free slot. For example, if
                // the other team has 5 slots with 4 occupied, areAllPlayerLoaded ends false.
                for (int i = 0; i < lobbyList.ItemCount; i++)
                {
                    GroupLobbyChampionPortraitItem playerLobby = lobbyList.GetItem(i) as GroupLobbyChampionPortraitItem;
                    areAllPlayerLoaded = areAllPlayerLoaded && playerLobby.PlayerVo != null;
                }

                // The submenu receives whether the player is host, whether the slot is in the blue
                // team, whether it is a bot and whether the other team is full, and sets up its
                // buttons from these.
                mc_subMenu.RefreshDisplay(playerItem.PlayerVo.IsHost, sender == list_teamBlue, playerItem.PlayerVo.IsBot, areAllPlayerLoaded);
            }
        }

        #endregion
        /// <summary>
        /// For a non-host this toggles ready and disables input on both ready buttons. For the host
        /// it launches the game.
        /// </summary>
        private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Uses the cached _isCurrentHost rather than asking the bridge again at tap time.
            if(!_isCurrentHost)
            {
                this._multiplayerBridge.SetLobbyReady(!this._multiplayerBridge.CurrentPlayer.IsLobbyReady);
                btn_battle.MouseEnabled = false;
                btn_notReady.MouseEnabled = false;
            }
            else
            {
                this._multiplayerBridge.LaunchGame();
            }
        }

        /// <summary>
        /// Flips the ready flag the same way as the guest battle path and also blocks input on both
        /// buttons.
        /// </summary>
        private void NotReadyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this._multiplayerBridge.SetLobbyReady(!this._multiplayerBridge.CurrentPlayer.IsLobbyReady);
            btn_battle.MouseEnabled = false;
            btn_notReady.MouseEnabled = false;
        }

        private void DebugTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.PushDebugMenu();
        }

        #region Refresh display
        /// <summary>
        /// Answer to GetRoomInfoRequest: ends the "LobbyUpdate" throbber, refills both teams,
        /// refreshes contact availability, detects a newly gained host role, then applies the host
        /// UI and clears the refresh flag.
        /// </summary>
        private void RoomInfoCallback(MobaRoomVO roomVo)
        {
            Root.GetControl<Throbber>().TransactionEnd("LobbyUpdate");
            // needLoadoutsRefresh, raised by lobby player events since the last update, forces
            // both team lists to clear and refill.
            this.RefreshLoadout(list_teamBlue, _multiplayerBridge.PlayersUserTeam, needLoadoutsRefresh);
            this.RefreshLoadout(list_teamRed, _multiplayerBridge.PlayersOpponent, needLoadoutsRefresh);

            // Unlike PlayersItemDataHandler, availability here checks the players of both teams.
            List<PlayerVO> currentMobaPlayers = _multiplayerBridge.PlayersUserTeam.Concat(_multiplayerBridge.PlayersOpponent).ToList();
            for (int i = 0; i < list_players.ItemCount; i++)
            {
                MobaLobbyPlayerItem playerItem = list_players.GetItemByDataIndex(i) as MobaLobbyPlayerItem;
                if (playerItem != null && playerItem.FriendVO != null)
                {
                    bool playerIsInTeam = false;
                    foreach (PlayerVO playerVo in currentMobaPlayers)
                    {
                        if (playerItem.FriendVO.FedID == playerVo.FedId)
                        {
                            playerIsInTeam = true;
                            break;
                        }
                    }
                    playerItem.IsAvailable = _multiplayerBridge.IsInviteInProgress(playerItem.FriendVO.FedID) || playerIsInTeam ? false : true;
                }
            }

            // Before SetAsHost updates _isCurrentHost, this compares the bridge with the UI. Being
            // host now but not in the UI means the role has just passed to this player, so the
            // state becomes PartyAsHostRun and the leader-left alert is shown.
            if (_multiplayerBridge.CurrentPlayer.IsHost && !_isCurrentHost)
            {
                _multiplayerBridge.CurrentMobaState = MobaStates.PartyAsHostRun;
                Root.GetControl<GenericAlert>().Alert("coop.grouplobby_leader_left_body_new_leader",
                    "coop.grouplobby_leader_left_title", "menu.common_btn_ok", "menu.common_btn_cancel"
                );
            }

            SetAsHost(_multiplayerBridge.CurrentPlayer.IsHost);

            // Cleared only after both teams have used it, so a player event that arrived earlier
            // is applied exactly once.
            needLoadoutsRefresh = false;
        }

        /// <summary>
        /// Brings a team list in line with the players the bridge reports. Existing slots are
        /// updated in place, and players not yet shown are added.
        /// </summary>
        private void RefreshLoadout(MobaPartyPlayerList loadout, List<PlayerVO> players, bool forceRefresh)
        {
            int playersInTeam = 0;
            // Counts occupied slots. For example, with 3 occupied slots and 2 reported players,
            // the list is cleared and both players are added again.
            for (int i = 0; i < loadout.Champions.Count; i++)
            {
                if (loadout.Champions[i] != null)
                    playersInTeam++;
            }
            // Clearing when players have left, or when forced, lets the loop below add everyone
            // again with no stale slot left behind.
            if (players.Count < playersInTeam || forceRefresh)
            {
                loadout.ClearPlayers();
            }
            foreach (PlayerVO playerVo in players)
            {
                // Starts true and becomes false once a slot with the same FedId is found. True
                // therefore means the player still has to be added.
                bool found = true;
                for (int i = 0; i < loadout.ItemCount; i++)
                {
                    GroupLobbyChampionPortraitItem championItem = loadout.GetItem(i) as GroupLobbyChampionPortraitItem;
                    if (championItem.PlayerVo != null && championItem.PlayerVo.FedId == playerVo.FedId)
                    {
                        // The champion is replaced only when the hero id differs, so an unchanged
                        // pick keeps its existing champion data.
                        if (championItem.ChampionVO?.HeroID != playerVo.PlayerChampionVo?.HeroID)
                        {
                            championItem.ChampionVO = playerVo.PlayerChampionVo;
                        }

                        championItem.PlayerVo = playerVo;
                        // Only a non-host can show as ready; the host is never marked ready.
                        championItem.IsLobbyReady = (playerVo.IsHost == false && playerVo.IsLobbyReady == true);
                        found = false;
                    }
                }

                if (found)
                {
                    // The active player's MobaScore is taken from the social profile's Elo score
                    // before the player is added.
                    if (playerVo.IsActivePlayer)
                    {
                        playerVo.MobaScore = Root.GetBridge<SocialBridge>().Profile.MobaSection.EloScore;
                    }
                    else
                    {
                        // For another player who has just joined, any visible invite buttons on
                        // that player's messages in an open chat menu are hidden.
                        Chat.Chat chatMenu = base.MenuStack.GetMenuByType<Chat.Chat>();
                        if (chatMenu != null)
                        {
                            foreach (ChatItem chatitem in chatMenu.ChatItems.GetAllDisplayItems())
                            {
                                if (chatitem.ItemVO != null && chatitem.ItemVO.SenderFedId == playerVo.FedId)
                                {
                                    if (chatitem.InviteButton?.Visible ?? false)
                                    {
                                        chatitem.InviteButton.Visible = false;
                                    }
                                }
                            }
                        }
                    }
                    // New players go through AddPlayer, which fills a slot in this team list.
                    loadout.AddPlayer(playerVo);
                }
            }
        }


        #endregion

    }
}
