/*
 * Connects the MOBA menus to the world's game-client and matchmaking components. The constructor
 * subscribes to their events; lobby-state changes and group-play (party) room events are then
 * turned into menu-stack pushes and pops, throbber transaction ends and alerts. Menus call the
 * public request methods to queue, join or host a party, invite, ready up, pick champions and
 * cancel. Room data comes either as an engine Room (party rooms) or as a JSON lobby payload
 * (matchmade lobbies); both are parsed into the one reused CurrentRoom and refill the shared team
 * lists. CurrentMobaState is compared against enum ranges by the party handlers, and the
 * automatch-join and lobby-info handlers live in fields so each new request can detach the
 * previous one.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.ModalLoader;
using UserInterface.Controls.PopupManager;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.Miscellaneous;
using UserInterface.Menus.MOBA;
using UserInterface.Utilities;

namespace UserInterface.Bridges.MOBA
{
    public class MobaBridge : Bridge
    {
        /// <summary>
        /// One instance reused by GetMobaResult; each call overwrites its fields in place, so a
        /// caller holding an earlier result sees it change.
        /// </summary>
        private MobaResultVO mobaResultVo = new MobaResultVO();

        /// <summary>
        /// Kept in fields so the next GetQueueRequest / GetRoomInfoRequest, ReleaseListeners or
        /// StopMobaLoop can detach the exact closure that was attached; each closure captures the
        /// callback of the request that created it.
        /// </summary>
        private EventHandler<Game.GameClientComponent.UIRoomInfo> OnAutomatchJoinedHandler = null;
        private EventHandler<object> OnRoomReadyHandler = null;

        /// <summary>
        /// All three are fetched once from world globals in the constructor and may be null when
        /// the world has no such component.
        /// </summary>
        private MissionComponent _missionComponent;
        private GameClientComponent _gameClientComponent = null;
        private GameMatchmakingComponent _gameMatchComponent = null;

        /// <summary>
        /// Public hooks set by menus. OnMatchCanceled is set to null right after it fires (in
        /// CancelQueueRequest and the queue failure path), so a listener has to subscribe again for
        /// each queue attempt.
        /// </summary>
        public Action<MultiplayerModes> OnMatched;
        public Action OnMatchCanceled;
        public Action<PlayerVO> OnPlayerReady;
        public Action OnAllPlayersReady;
        public Action OnAllChamiponsSelected;
        public Action<MobaRoomVO> OnGroupRoomUpdated;

        /// <summary>
        /// Server-time mark set when matchmaking is committed and reset at each later lobby stage;
        /// MatchStart reports the seconds since the latest reset to tracking.
        /// </summary>
        private DateTime timeSpentWaiting;

        /// <summary>
        /// Answer callbacks keyed by the invited friend's credential. InviteFriend adds an entry
        /// only if none exists, OnGroupPlayInviteAnswered removes it before calling it, and
        /// GetQueueRequest clears all of them.
        /// </summary>
        private Dictionary<Credential, Action<Game.GroupPlayRoomInviteAnswerEventArgs>> _invitationCallbackDict = new Dictionary<Credential, Action<Game.GroupPlayRoomInviteAnswerEventArgs>>();

        /// <summary>
        /// Party handlers test this with range checks (PartyAsHostStart..PartyAsHostEnd,
        /// PartyAsGuestStart..PartyAsGuestEnd), so the value set before a room event arrives
        /// decides which cleanup runs.
        /// </summary>
        public MobaStates CurrentMobaState { get; set; }

        public MultiplayerModes Mode { get; set; }

        public PlayerVO CurrentPlayer { get; set; }

        /// <summary>
        /// After ParseGroupRoomData this is the same list as PlayersTeam1 and CurrentRoom.Players;
        /// after ParseRoomData it points at whichever team list holds CurrentPlayer. Clearing one
        /// of the aliased lists therefore empties the others.
        /// </summary>
        public List<PlayerVO> PlayersUserTeam { get; set; }

        /// <summary>
        /// Not created in the constructor; it stays null until ParseRoomData has run, and
        /// MobaChampionSelectedRequest caches it as it is.
        /// </summary>
        public List<PlayerVO> PlayersOpponent { get; set; }

        public List<PlayerVO> PlayersTeam1 { get; set; }

        public List<PlayerVO> PlayersTeam2 { get; set; }

        /// <summary>
        /// These three spans are filled only from the JSON lobby payload in ParseRoomData.
        /// </summary>
        public TimeSpan EstimatedTimeSpanForMatch { get; set; }

        public TimeSpan ElapsedTimeSpanForMatch { get; set; }

        /// <summary>
        /// Stamped with server time when a queue request is accepted and again when a match is
        /// found from the matchmaking or champion-select screen.
        /// </summary>
        public DateTime QueuedTime { get; set; }

        public TimeSpan TimeSpanForCurrentLobbyState { get; set; }

        /// <summary>
        /// Created lazily by the first parse or automatch join; later parses update this object in
        /// place rather than replacing it.
        /// </summary>
        public MobaRoomVO CurrentRoom { get; set; }

        /// <summary>
        /// Without a matchmaking component the lobby reports GoToLobby, which GetRoomInfoRequest's
        /// handler also treats as "not yet in a lobby".
        /// </summary>
        public GameMatchmakingComponent.MultiplayerLobbyState CurrentLobbyState
        {
            get
            {
                if (_gameMatchComponent != null)
                {
                    return _gameMatchComponent.CurrentLobbyState;
                }

                return GameMatchmakingComponent.MultiplayerLobbyState.GoToLobby;
            }
        }

        /// <summary>
        /// Raised when the group-play room tells its members to start joining a match; the bridge
        /// is the sender and the room's event args are passed on unchanged.
        /// </summary>
        public event EventHandler StartMatchmaking;

        public GameClientComponent GameClientComponent
        {
            get { return _gameClientComponent; }
            set { _gameClientComponent = value; }
        }

        /// <summary>
        /// Read only by DebugGetMobaResult, which picks portrait ids from it at random.
        /// </summary>
        private string[] fakeHeroIds = new string[]
        {
            "bountyhunter_fire",
            "dragonguard_nature_awk",
            "faerie_water_awk",
            "archergirl_water_awk",
            "dragonguard_fire_awk",
            "archergirl_fire_awk",
            "dryad_water",
            "archergirl_nature_awk",
            "boonsister_fire",
            "boonsister_nature",
            "dinorider_nature_awk",
            "faerie_fire_awk",
            "dinorider_fire_awk",
            "dinorider_water_awk",
            "faerie_nature_awk",
            "bountyhunter_water",
            "bountyhunter_nature",
            "candygirl_fire",
            "candygirl_water",
            "candygirl_nature",
            "dryad_nature",
            "skandengine_fire",
            "invoker_water_awk",
            "invoker_fire_awk",
            "symbiot_nature",
            "symbiot_water",
            "dryad_fire",
            "boonsister_water",
            "dragonguard_water_awk"
        };

        /// <summary>
        /// Passed to NativeStartAutomatch and JoinGroupPlayTeamRoom, so it has to be set before
        /// queuing or accepting an invitation.
        /// </summary>
        public GameMode MultiplayerGameMode { get; set; }

        /// <summary>
        /// Only the invite, room-created, room-error and reload handlers are attached here; room
        /// exit, info update and start-join handlers are attached later, when a room is created or
        /// an invitation is accepted.
        /// </summary>
        public MobaBridge(RootManager root) : base(root)
        {
            _gameClientComponent = Stage.World.GetGlobalComponent<GameClientComponent>();
            _gameMatchComponent = Stage.World.GetGlobalComponent<GameMatchmakingComponent>();
            _missionComponent = Stage.World.GetGlobalComponent<MissionComponent>();

            if (_gameClientComponent != null)
            {
                _gameClientComponent.GroupPlayRoomInviteAccepted += OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomInviteReceived += OnGroupPlayRoomInviteReceived;
                _gameClientComponent.GroupPlayRoomInviteAnswerReceived += OnGroupPlayInviteAnswered;
                _gameClientComponent.GroupPlayRoomCreated += OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomError += OnGroupPlayRoomError;
                _gameClientComponent.StartReloadMultiplayerLevel += OnStartReloadMultiplayerLevel;
            }

            if (_gameMatchComponent != null)
            {
                _gameMatchComponent.LobbyStateChanged += _gameMatchComponent_LobbyStateChanged;
            }

            // The three team lists are created here so the Clear calls in the parse and stop
            // methods never meet null.
            PlayersUserTeam = new List<PlayerVO>();
            PlayersTeam1 = new List<PlayerVO>();
            PlayersTeam2 = new List<PlayerVO>();
        }

        /// <summary>
        /// Stores the enum name of the mode being reloaded in the root cache under
        /// "ReloadGameModeType" for other UI code to read.
        /// </summary>
        private void OnStartReloadMultiplayerLevel(object sender, GameMode e)
        {
            Root.SetCachedData("ReloadGameModeType", e.ToString());
        }

        private void OnGroupPlayRoomError(object sender, GameClientComponent.GroupPlayErrorType errorType)
        {
            // Ends the transaction begun by AcceptInvitation, so a failed join stops the loading
            // indicator before any alert is shown.
            Root.GetControl<Throbber>().TransactionEnd("JoinGroupPlayTeamRoom");

            switch (errorType)
            {
                case GameClientComponent.GroupPlayErrorType.CouldNotFindRoom:
                    Root.GetControl<GenericAlert>().Alert("coop.grouplobby_error_group_not_found_body", "coop.grouplobby_error_group_not_found_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                    break;
                case GameClientComponent.GroupPlayErrorType.RoomFull:
                    Root.GetControl<GenericAlert>().Alert("coop.grouplobby_error_group_full_body", "coop.grouplobby_error_group_full_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                    break;
                case GameClientComponent.GroupPlayErrorType.PlayerKicked:
                    // Only the kicked case passes a callback; answering it returns the menu stack
                    // to the root menu.
                    Root.GetControl<GenericAlert>().Alert("menu.moba_lobby_kick_popup_body", "menu.moba_lobby_kick_popup_title", "menu.common_btn_ok", "menu.common_btn_cancel", PlayerKickPopupCallback);
                    break;
                case GameClientComponent.GroupPlayErrorType.MatchmakingRequestFailed:
                    Root.GetControl<GenericAlert>().Alert("menu.error_moba_matchmaking_failed_body", "menu.error_moba_matchmaking_failed_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                    break;
                // Other error types only end the throbber transaction and show nothing.
                default:
                    break;
            }
        }

        private void PlayerKickPopupCallback(object sender, PopUpAnswer args)
        {
            Root.MenuStack.PopAllAbove(Root.RootClass);
        }

        /// <summary>
        /// Moves the menus along with the matchmaking flow: commit starts the wait clock, room
        /// creation shows the matchmaking screen, loading switches to champion selection, the
        /// custom-match state opens the custom lobby, and match start reports the wait to tracking.
        /// </summary>
        private void _gameMatchComponent_LobbyStateChanged(object sender, GameMatchmakingComponent.MultiplayerLobbyState e)
        {
            switch (e)
            {
                case GameMatchmakingComponent.MultiplayerLobbyState.CommitingToMatchmaking:
                    {
                        timeSpentWaiting = Profile.GetServerTime();
                        break;
                    }
                case GameMatchmakingComponent.MultiplayerLobbyState.MatchFound:
                    {
                        // HACK : We could have matchfound in Matchmaking screen, we could have Match found in Champion Select.
                        if (Root.MenuStack.Top is MobaMatchmaking)
                        {
                            Root.MenuStack.Pop();
                            QueuedTime = Profile.GetServerTime();
                        }
                        else if (Root != null && Root.MenuStack.Top.GetType() == typeof(MobaChampionSelection))
                        {
                            Root.MenuStack.PopAllAbove(Root.RootClass);
                            QueuedTime = Profile.GetServerTime();
                        }

                        TimeSpan diffS = Profile.GetServerTime() - timeSpentWaiting;
                        // Restarts the clock, so the time reported at MatchStart covers only the
                        // last stage: committed at 100 s, found at 130 s, loading at 140 s and
                        // start at 150 s reports 10.
                        timeSpentWaiting = Profile.GetServerTime();
                        break;
                    }
                case GameMatchmakingComponent.MultiplayerLobbyState.MatchFoundRoomBeingCreated:
                    {
                        // The matchmaking screen is pushed and the "MobaRoomInfo" transaction
                        // ended together, so the screen replaces the loading indicator.
                        Root.MenuStack.Push(typeof(MobaMatchmaking));
                        Root.GetControl<Throbber>().TransactionEnd("MobaRoomInfo");

                        TimeSpan diffS = Profile.GetServerTime() - timeSpentWaiting;
                        timeSpentWaiting = Profile.GetServerTime();
                        break;
                    }
                case GameMatchmakingComponent.MultiplayerLobbyState.MOBACustomMatchLobby:
                    {
                        // The custom match's queue (the lobby's custom button) ends in its lobby.
                        Root.GetControl<Throbber>().TransactionEnd("CustomMobaMatch");
                        Root.MenuStack.Push(typeof(MobaCustomLobby));
                        break;
                    }
                case GameMatchmakingComponent.MultiplayerLobbyState.MatchLoading:
                    {
                        // Lobby-info and automatch handlers are detached first so late lobby
                        // updates do not call back into the screen being left; the top menu is
                        // then replaced by champion selection.
                        ReleaseListeners();
                        Ixtarex.Engine.UI.Controls.MenuStack menuStack = Root.MenuStack;
                        Root.MenuStack.Pop();
                        menuStack.Push(typeof(MobaChampionSelection));

                        TimeSpan diffS = Profile.GetServerTime() - timeSpentWaiting;
                        timeSpentWaiting = Profile.GetServerTime();
                        break;
                    }
                case GameMatchmakingComponent.MultiplayerLobbyState.MatchStart:
                    {
                        // Two tracking events are sent: a success marker and the elapsed wait in
                        // seconds as a string.
                        Ixtarex.Engine.TrackingManager.TrackOnlineConnectivity(Ixtarex.Engine.ConnectivityType.PvpMatchFoundClient, Ixtarex.Engine.ConnectivityStatus.Success, "");

                        TimeSpan diffS = Profile.GetServerTime() - timeSpentWaiting;
                        Ixtarex.Engine.TrackingManager.TrackOnlineConnectivity(Ixtarex.Engine.ConnectivityType.PvpMatchFoundClientTime, Ixtarex.Engine.ConnectivityStatus.Success, diffS.TotalSeconds.ToString());
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Every handler this class may have attached is removed, whatever the current state;
        /// removing a delegate that is not attached leaves an ordinary event unchanged, so handlers
        /// that were never added cause no harm.
        /// </summary>
        public override void Destroy()
        {
            _missionComponent = null;

            ReleaseListeners();
            _gameMatchComponent.MatchmakingCancelled -= OnMatchmakingCancelled;
            _gameMatchComponent.LobbyStateChanged -= _gameMatchComponent_LobbyStateChanged;

            if (_gameClientComponent != null)
            {
                _gameClientComponent.GroupPlayRoomError -= OnGroupPlayRoomError;
                _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomInviteReceived -= OnGroupPlayRoomInviteReceived;
                _gameClientComponent.GroupPlayRoomInviteAnswerReceived -= OnGroupPlayInviteAnswered;
                _gameClientComponent.GroupPlayRoomCreated -= OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomExit -= OnGroupPlayRoomExit;
                _gameClientComponent.GroupPlayRoomInfoUpdate -= OnGroupPlayRoomInfoUpdate;
                _gameClientComponent.GroupPlayRoomStartJoinMatch -= OnGroupPlayRoomStartJoinMatch;
                _gameClientComponent.StartReloadMultiplayerLevel -= OnStartReloadMultiplayerLevel;
            }

            _gameClientComponent = null;

            base.Destroy();
        }

        /// <summary>
        /// Only answers for friends invited through InviteFriend (those with an entry in the
        /// callback dictionary) are handled; the entry is removed before the callback runs, so each
        /// invitation's callback fires at most once.
        /// </summary>
        private void OnGroupPlayInviteAnswered(object sender, EventArgs e)
        {
            var questionaire = e as GroupPlayRoomInviteAnswerEventArgs;
            if (_invitationCallbackDict.ContainsKey((Credential)questionaire.FedId))
            {
                var answerCallback = _invitationCallbackDict[(Credential)questionaire.FedId];
                _invitationCallbackDict.Remove((Credential)questionaire.FedId);

                // The alert is chosen by answer type; any other status shows no alert, but the
                // callback below still receives the answer.
                switch (questionaire.AnswerType)
                {
                    // Declined and DeclineNoInvite show the same declined message;
                    // other statuses name the mode that makes the friend busy or locked.
                    case GameClientComponent.GroupInviteFriendStatus.Declined:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_body", LocalizationManager.ApplyFontAsLengthEncode(questionaire.PlayerName)), "coop.invite_declined_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                        break;
                    case GameClientComponent.GroupInviteFriendStatus.DeclineNoInvite:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_body", LocalizationManager.ApplyFontAsLengthEncode(questionaire.PlayerName)), "coop.invite_declined_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                        break;
                    case GameClientComponent.GroupInviteFriendStatus.DeclineInArena:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_arena_body", LocalizationManager.ApplyFontAsLengthEncode(questionaire.PlayerName)), "coop.invite_declined_busy_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                        break;
                    case GameClientComponent.GroupInviteFriendStatus.DeclineInMoba:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.invite_declined_moba_body", LocalizationManager.ApplyFontAsLengthEncode(questionaire.PlayerName)), "coop.invite_declined_busy_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                        break;
                    case GameClientComponent.GroupInviteFriendStatus.DeclineMobaModeLock:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.grouplobby_invite_fail_moba_locked_body", LocalizationManager.ApplyFontAsLengthEncode(questionaire.PlayerName)), "coop.grouplobby_invite_fail_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                        break;
                    case GameClientComponent.GroupInviteFriendStatus.DeclineCoopModeLock:
                        Root?.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.grouplobby_invite_fail_coop_locked_body", LocalizationManager.ApplyFontAsLengthEncode(questionaire.PlayerName)), "coop.grouplobby_invite_fail_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                        break;
                    default:
                        break;
                }

                // InviteFriend stores whatever callback it was given, null included, so the stored
                // value is checked before calling.
                if (answerCallback != null)
                {
                    answerCallback(questionaire);
                }
            }
        }

        /// <summary>
        /// Shows the invitation popup with the raw event args as its parameter; nothing is shown
        /// when the game client component or Root is missing.
        /// </summary>
        private void OnGroupPlayRoomInviteReceived(object sender, EventArgs e)
        {
            if (_gameClientComponent != null && Root != null)
            {
                RootManager.EnvironmentTypes env = Root.Environment;
                // In a fight the popup is shown only outside boss and covenant levels, and the world
                // is unpaused first so the popup can be answered.
                if (env == RootManager.EnvironmentTypes.Action)
                {
                    if (GameplayBridge.LevelType != LevelType.Dungeon && GameplayBridge.LevelType != LevelType.Moba)
                    {
                        Stage.World.Unpause();
                        Root.MenuStack.Push(typeof(MobaInvitationPopUp), e);
                    }
                }
                else
                {
                    // Only the topmost menu is checked, so one currency or champion preview is
                    // closed before the popup is pushed over the menu beneath it.
                    if (Root.MenuStack.Top is CurrencyPreview || Root.MenuStack.Top is ChampionPreview)
                    {
                        Root.MenuStack.Pop();
                    }
                    Root.MenuStack.Push(typeof(MobaInvitationPopUp), e);
                }
            }
        }

        /// <summary>
        /// Three gates run in order: MOBA mode unlocked and available, at least one usable
        /// champion, then entry into the party lobby. The first two return early and keep this
        /// handler attached for later invitations.
        /// </summary>
        private void OnGroupPlayRoomInviteAccepted(object sender, EventArgs e)
        {
            if (Root != null)
            {
                bool isModeMobaUnlocked = Root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.Moba);
                bool isMobaModeAvailable = Root.GetBridge<GameplayBridge>().IsModeAvailable(LevelType.Moba);
                bool mobaEvent = isModeMobaUnlocked && isMobaModeAvailable;
                // If either check fails the player lands on mode selection instead of the lobby.
                if (!mobaEvent)
                {
                    Root.MenuStack.PopAllAbove(Root.RootClass);
                    Root.MenuStack.Push(typeof(MobaModeSelection));
                    return;
                }
            }


            // The filter counts champions the player can field; when InventoryBridge is missing
            // the ?? -1 makes the test false and the flow continues into the lobby.
            if (this.Root != null && (this.Root.GetBridge<InventoryBridge>()?.GetChampionInventoryCount(new ChampionFilter(-1, -1, null, true, true, null, true)) ?? -1) == 0)
            {
                // The accept handler is removed and added back here, so later invitations are
                // still handled.
                _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomInviteAccepted += OnGroupPlayRoomInviteAccepted;

                Root.GetControl<GenericAlert>().Alert("menu.error_not_enough_moba_champions_body",
                                                        "menu.error_not_enough_moba_champions_title",
                                                        "menu.common_btn_ok",
                                                        "menu.common_btn_cancel");
                return;
            }

            if (this.Root != null)
            {
                Root.GetControl<Throbber>().TransactionEnd("JoinGroupPlayTeamRoom");

                // Clears overlays from the pop-up layer, keeping alerts, popup menus and menus, so
                // nothing covers the lobby that is about to open.
                foreach (DisplayObject child in Root.LayerPopUps.Children)
                {
                    if (!(child is GenericAlert)
                        && !(child is PopUpMenu)
                        && !(child is MenuBase))
                    {
                        child.Parent?.RemoveChild(child);
                    }
                }

                // Mode selection is pushed under the lobby, so leaving the lobby falls back to it
                // rather than to the root menu.
                Root.MenuStack.PopAllAbove(Root.RootClass);
                Root.MenuStack.Push(typeof(MobaModeSelection));
                // When we want to start the matchmaking, we need to pass the value
                this.Mode = MultiplayerModes.MobaMatch;
                // The state is PartyAsGuestStart while MobaLobby is pushed and PartyAsGuestRun
                // afterwards; OnGroupPlayRoomExit counts states between PartyAsGuestStart and
                // PartyAsGuestEnd as being in a party.
                CurrentMobaState = MobaStates.PartyAsGuestStart;
                Root.MenuStack.Push(typeof(MobaLobby), new MultiplayerParams(GameMode.MOBA));

                // Pending alerts are flushed after the lobby is on the stack.
                Root.GetControl<GenericAlert>().Flush();
                CurrentMobaState = MobaStates.PartyAsGuestRun;
            }

            // Inside a room no further invitation acceptances are handled; exit, info updates and
            // start-join are listened to instead, and OnGroupPlayRoomExit switches these back.
            if (_gameClientComponent != null)
            {
                _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomExit += OnGroupPlayRoomExit;
                _gameClientComponent.GroupPlayRoomInfoUpdate += OnGroupPlayRoomInfoUpdate;
                _gameClientComponent.GroupPlayRoomStartJoinMatch += OnGroupPlayRoomStartJoinMatch;
            }
        }

        /// <summary>
        /// Removing and then adding the accept and created handlers leaves each attached exactly
        /// once whether or not it was attached before; a plain += on an attached handler would make
        /// it run twice per event.
        /// </summary>
        private void OnGroupPlayRoomExit(object sender, EventArgs e)
        {
            if (_gameClientComponent != null)
            {
                _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomCreated -= OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomInviteAccepted += OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomCreated += OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomExit -= OnGroupPlayRoomExit;
                _gameClientComponent.GroupPlayRoomInfoUpdate -= OnGroupPlayRoomInfoUpdate;
                _gameClientComponent.GroupPlayRoomStartJoinMatch -= OnGroupPlayRoomStartJoinMatch;
            }

            // Relies on the guest party states being declared together in the enum between
            // PartyAsGuestStart and PartyAsGuestEnd; reordering the enum changes which states
            // count as in a party.
            if (CurrentMobaState >= MobaStates.PartyAsGuestStart && CurrentMobaState <= MobaStates.PartyAsGuestEnd)
            {
                // Passing false resets the state, detaches the loop handlers and clears the team
                // lists without stopping an automatch.
                CancelQueueRequest(false);

                // The lobby is popped only when it is the top menu; any other menu above it is
                // left alone.
                if (Root.MenuStack.Top is MobaLobby)
                {
                    Root.MenuStack.Pop();
                }
            }
        }

        /// <summary>
        /// Passes the room's start signal on to whoever listens to StartMatchmaking.
        /// </summary>
        private void OnGroupPlayRoomStartJoinMatch(object sender, EventArgs e)
        {
            StartMatchmaking?.Invoke(this, e);
        }

        /// <summary>
        /// The args are cast with as; a null RoomInfo makes ParseGroupRoomData return null, and
        /// listeners then receive null.
        /// </summary>
        private void OnGroupPlayRoomInfoUpdate(object sender, EventArgs e)
        {
            Game.GroupPlayRoomEventArgs eventArgs = e as Game.GroupPlayRoomEventArgs;
            MobaRoomVO roomInfo = ParseGroupRoomData(eventArgs.RoomInfo);
            OnGroupRoomUpdated?.Invoke(roomInfo);
        }

        /// <summary>
        /// On the host side: while the room exists invitation acceptances are not handled, and room
        /// updates and exit are listened to; ExitGroupPlayTeamRoom and OnGroupPlayRoomExit attach
        /// the accept and created handlers again.
        /// </summary>
        private void OnGroupPlayRoomCreated(object sender, EventArgs e)
        {
            if (_gameClientComponent != null)
            {
                _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomCreated -= OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomInfoUpdate += OnGroupPlayRoomInfoUpdate;
                _gameClientComponent.GroupPlayRoomExit += OnGroupPlayRoomExit;
            }
        }

        /// <summary>
        /// Null data gives an empty Normal-difficulty VO. Otherwise the lock is read first, and the
        /// cooldown is checked only for unlocked missions, so NextAvailableTime is set only for an
        /// unlocked mission in cooldown.
        /// </summary>
        private RivalVO CreateRivalVO(RivalData levelData)
        {
            if (levelData == null)
            {
                return new RivalVO(null, Difficulty.Normal);
            }

            var rivalLevel = new RivalVO(levelData, Difficulty.Normal);
            rivalLevel.IsLocked = Profile.IsMissionLocked(LevelType.Rivals, levelData.Scenario, levelData.Mission, EnumExtensions.ToInt(Difficulty.Normal));

            if (!rivalLevel.IsLocked)
            {
                if (Profile.IsMissionInCooldown(LevelType.Rivals, levelData.Scenario, levelData.Mission, Difficulty.Normal))
                {
                    // Retain Time Left to next available  attempt at mission
                    rivalLevel.NextAvailableTime = Profile.GetMissionNextAttemptDateTime(LevelType.Rivals, levelData.Scenario, levelData.Mission, Difficulty.Normal);
                }
            }

            return rivalLevel;
        }

        /// <summary>
        /// Builds the party room from an engine Room. The owner is written before the members are
        /// parsed because ParseGroupPlayerData marks the host by comparing each member's FedId with
        /// CurrentRoom.OwnerId.
        /// </summary>
        private MobaRoomVO ParseGroupRoomData(Ixtarex.OnlinePlatform.Room rawData)
        {
            if (rawData == null)
            {
                return null;
            }

            PlayersTeam1.Clear();
            PlayersTeam2.Clear();
            MobaRoomVO vo = null;
            if (CurrentRoom == null)
            {
                vo = new MobaRoomVO();
                CurrentRoom = vo;
            }
            else
            {
                vo = CurrentRoom;
            }

            vo.OwnerId = (string)rawData.Owner.FedId;
            vo.OwnerName = rawData.Owner.Name;
            ParseGroupPlayerData(rawData.Members);
            // OrderBy is stable, so the host moves to the front and the rest keep the server
            // order: members [B, A(host), C] become [A, B, C].
            PlayersTeam1 = PlayersTeam1.OrderBy(new Func<PlayerVO, int>(x => { return x.IsHost ? 0 : 1; })).ToList();
            // The sorted list becomes the room's player list and the user's team at once; the next
            // call's PlayersTeam1.Clear() empties it before PlayersTeam1 is replaced by a new
            // sorted list.
            this.CurrentRoom.Players = PlayersUserTeam = PlayersTeam1;

            return this.CurrentRoom;
        }

        /// <summary>
        /// Builds a matchmade lobby from the matchmaking payload, splitting players into two teams
        /// and deciding which of them is the user's.
        /// </summary>
        private MobaRoomVO ParseRoomData(object rawData)
        {
            this.PlayersTeam1.Clear();
            this.PlayersTeam2.Clear();
            // Expects the lobby payload to hold lobbyState, expectedLobbyTime,
            // currentStateEndTime, serverTime, inLobbySince, capacity and a players array with at
            // least two team arrays (the matchmaking's lobby news); a missing key makes the casts
            // throw.
            JObject jsonObject = JObject.FromObject(rawData);
            MobaRoomVO vo = null;
            if (this.CurrentRoom == null)
            {
                vo = new MobaRoomVO();
                this.CurrentRoom = vo;
            }
            else
            {
                vo = this.CurrentRoom;
            }

            GameMatchmakingComponent.MultiplayerLobbyState state;
            // A missing or unknown lobbyState makes TryParse return false, and the room keeps its
            // previous state.
            if (Enum.TryParse((string)jsonObject["lobbyState"], out state))
                this.CurrentRoom.CurrentLobbyState = state;
            // The room and its owner (the host) as the lobby last reported them.
            this.CurrentRoom.RoomId = (string)jsonObject["roomId"];
            this.CurrentRoom.OwnerId = (string)jsonObject["ownerId"];
            this.CurrentRoom.OwnerName = (string)jsonObject["ownerName"];
            this.CurrentRoom.Capacity = (int)jsonObject["capacity"];

            this.CurrentRoom.Players = new List<PlayerVO>();
            this.EstimatedTimeSpanForMatch = (TimeSpan)jsonObject["expectedLobbyTime"];
            // Both times come from the server, so the local clock plays no part: end at 130 s and
            // server time 110 s gives 20 s left in this state.
            this.TimeSpanForCurrentLobbyState = (DateTime)jsonObject["currentStateEndTime"] - (DateTime)jsonObject["serverTime"];
            // inLobbySince is a whole number of seconds; 45 becomes a 00:00:45 span.
            this.ElapsedTimeSpanForMatch = TimeSpan.FromSeconds((int)jsonObject["inLobbySince"]);
            // The two arrays are parsed the same way; a player's team comes from its own "team"
            // field, not from which array it sits in.
            this.ParsePlayerData((JArray)jsonObject["players"][0]);
            this.ParsePlayerData((JArray)jsonObject["players"][1]);
            // When the local FedId is present, CurrentPlayer is the very object added during this
            // parse, so Contains finds it; if it is not in team 1, team 2 is taken as the user's
            // team.
            if (this.PlayersTeam1.Contains(this.CurrentPlayer))
            {
                this.PlayersUserTeam = this.PlayersTeam1;
                this.PlayersOpponent = this.PlayersTeam2;
            }
            else
            {
                this.PlayersUserTeam = this.PlayersTeam2;
                this.PlayersOpponent = this.PlayersTeam1;
            }

            return this.CurrentRoom;
        }

        /// <summary>
        /// Every non-null member goes into PlayersTeam1, since a party room has a single team; a
        /// null list or null entries are skipped.
        /// </summary>
        private void ParseGroupPlayerData(List<RoomUser> members)
        {
            if (members == null)
            {
                return;
            }

            foreach (RoomUser roomUserMember in members)
            {
                if (roomUserMember == null)
                {
                    continue;
                }

                PlayerVO vo = new PlayerVO();
                vo.FedId = (string)roomUserMember.FedId;
                vo.PlayerName = roomUserMember.Name;
                // With no Profile the comparison is against null, so no member is marked as the
                // active player.
                if ((Profile != null ? (string)Profile.FedId : null) == vo.FedId)
                {
                    vo.IsActivePlayer = true;
                    CurrentPlayer = vo;
                }

                // Relies on ParseGroupRoomData having written OwnerId before this runs.
                if (CurrentRoom?.OwnerId == vo.FedId)
                {
                    vo.IsHost = true;
                }

                // Level and avatar are read only when an avatar is present; a member without one
                // keeps the default level and no champion. The server level is lowered by one
                // here, so 10 becomes 9.
                if (roomUserMember.HasAttribute("avatarHeroId"))
                {
                    vo.PlayerLevel = roomUserMember.GetAttribute<int>("level") - 1; // internal level starts w zero
                    vo.PlayerChampionVo = Root?.GetBridge<InventoryBridge>()?.GetPreviewChampion((string)roomUserMember["avatarHeroId"]);
                    if (vo.PlayerChampionVo != null)
                    {
                        vo.PlayerChampionVo.Level = vo.PlayerLevel;
                    }
                }

                if (roomUserMember.HasAttribute("lobbyReady"))
                {
                    vo.IsLobbyReady = roomUserMember.GetAttribute<bool>("lobbyReady");
                }

                PlayersTeam1?.Add(vo);
            }
        }

        /// <summary>
        /// Unlike the party parser, PlayerLevel keeps the server value here and only the avatar
        /// champion's level is lowered: level 10 gives PlayerLevel 10 and an avatar at 9. The
        /// selected champion's level and star are taken as sent.
        /// </summary>
        private void ParsePlayerData(JArray rawData)
        {
            foreach (JToken x in rawData)
            {
                JObject item = (JObject)x;

                PlayerVO vo = new PlayerVO();
                vo.FedId = (string)item["id"];

                if ((string)Profile.FedId == vo.FedId)
                {
                    vo.IsActivePlayer = true;
                    this.CurrentPlayer = vo;
                }

                vo.Index = (int)item["orderId"];
                vo.PlayerName = (string)item["name"];
                vo.PlayerLevel = (int)item["level"];
                vo.TeamName = (string)item["team"];
                vo.IsReadyToPlay = (bool)item["isReadyConfirmed"];
                vo.IsChampionSelected = (bool)item["isChampionSelected"];
                // Uses the ownerId already written from this payload by ParseRoomData.
                vo.IsHost = this.CurrentRoom.OwnerId == vo.FedId;
                if (!item["avatarHeroId"].IsNullOrEmpty())
                {
                    vo.PlayerChampionVo = Root.GetBridge<InventoryBridge>().GetPreviewChampion((string)item["avatarHeroId"]);
                    vo.PlayerChampionVo.Level = vo.PlayerLevel - 1; // internal level starts w zero
                }

                if (!item["selectedHeroId"].IsNullOrEmpty())
                {
                    vo.SelectedChampionVo = Root.GetBridge<InventoryBridge>().GetPreviewChampion((string)item["selectedHeroId"]);
                    if (!item["selectedHeroLevel"].IsNullOrEmpty())
                        vo.SelectedChampionVo.Level = (int)item["selectedHeroLevel"];
                    if (!item["selectedHeroStar"].IsNullOrEmpty())
                        vo.SelectedChampionVo.Star = (int)item["selectedHeroStar"];
                }

                // "Player" goes to team 1 and any other non-empty team name to team 2; a player
                // with no team name is left out of both lists, though it can still become
                // CurrentPlayer.
                if (vo.TeamName != null && vo.TeamName.Length > 0)
                {
                    if (vo.TeamName.Equals("Player"))
                        this.PlayersTeam1.Add(vo);
                    else
                        this.PlayersTeam2.Add(vo);
                }
            }
        }

        /// <summary>
        /// Rivals are read from scenario "1" only; the count is that scenario's mission count.
        /// </summary>
        public int GetRivalsCount()
        {
            return Root.GetBridge<GameplayBridge>().GetScenario(LevelType.Rivals, "1").MissionCount;
        }

        /// <summary>
        /// Indexes are zero-based while mission ids are one-based strings: index 0 reads mission
        /// "1"; an index equal to or above the count returns null.
        /// </summary>
        public RivalVO GetRival(int index)
        {
            if (GetRivalsCount() <= index)
            {
                return null;
            }

            string mission = (index + 1).ToString();
            // Level data of another type becomes null through the as cast, and CreateRivalVO then
            // returns an empty VO.
            Game.RivalData data = _missionComponent.GetLevelData(LevelType.Rivals, "1", mission) as Game.RivalData;

            return CreateRivalVO(data);
        }

        /// <summary>
        /// Checks missions "1".."count" for one that is unlocked and not in cooldown; once one is
        /// found, || skips the profile queries for the remaining indices.
        /// </summary>
        public bool IsAnyRivalMissionAvailable()
        {
            bool missionAvailable = false;
            int count = GetRivalsCount();
            for (int idx = 1; idx <= count; idx++)
            {
                missionAvailable = missionAvailable || (!Profile.IsMissionLocked(LevelType.Rivals, "1", idx.ToString(), EnumExtensions.ToInt(Difficulty.Normal)) &&
                                    !Profile.IsMissionInCooldown(LevelType.Rivals, "1", idx.ToString(), Difficulty.Normal));
            }

            return missionAvailable;
        }

        /// <summary>
        /// Sets player Ready. Used only when player is in non automatch game ie, when HOST creates a game.
        /// </summary>
        /// <param name="isReady"></param>
        public void SetLobbyReady(bool isReady)
        {
            _gameClientComponent.SetGroupPlayReady(isReady);
        }

        public void AcceptInvitation(string roomId)
        {
            // The transaction name must match the one ended by OnGroupPlayRoomInviteAccepted and
            // OnGroupPlayRoomError, which stop the indicator when the join succeeds or fails.
            Root.GetControl<Throbber>().TransactionBegin("JoinGroupPlayTeamRoom");
            _gameClientComponent.JoinGroupPlayTeamRoom(roomId, MultiplayerGameMode, GameClientComponent.CoopDifficulty);
        }

        public void DeclineInvitation(bool blocksFor5mins, string fedId, string roomId)
        {
            // Declining with blocksFor5mins sends DeclineNoInvite instead of Declined,
            // and the local group-play state is reset either way.
            _gameClientComponent?.AnswerGroupPlayInvitation(blocksFor5mins ? GameClientComponent.GroupInviteFriendStatus.DeclineNoInvite : GameClientComponent.GroupInviteFriendStatus.Declined, fedId, roomId);
            _gameClientComponent?.ResetGroupPlay(false);
        }

        /// <summary>
        /// The host state is set before the room request so party handlers see the host range. The
        /// user's team is reset to the local player alone, with the avatar level lowered by one,
        /// and the callback runs in this same call once the request method returns.
        /// </summary>
        public void EnterPartyRoomRequest(Action callback)
        {
            CurrentMobaState = MobaStates.PartyAsHostStart;

            _gameClientComponent.EnterGroupPlayTeamRoom();

            PlayersUserTeam.Clear();

            PlayerVO vo = new PlayerVO();
            vo.FedId = (string)Profile.FedId;
            vo.IsActivePlayer = true;
            vo.PlayerChampionVo = Root.GetBridge<PlayerProfileBridge>().GetPlayerAvatarChampionVo();
            vo.PlayerName = Profile.PlayerName;
            vo.PlayerLevel = Profile.GetPlayerLevel();
            vo.PlayerChampionVo.Level = vo.PlayerLevel - 1; // internal level starts w zero
            PlayersUserTeam.Add(vo);

            if (callback != null)
            {
                callback();
            }
        }

        public void ExitGroupPlayTeamRoom()
        {
            // Only in the host range are the accept and created handlers reset to exactly one
            // subscription each (remove then add) and room info updates dropped.
            if (CurrentMobaState >= MobaStates.PartyAsHostStart && CurrentMobaState <= MobaStates.PartyAsHostEnd)
            {
                _gameClientComponent.GroupPlayRoomInviteAccepted -= OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomCreated -= OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomInviteAccepted += OnGroupPlayRoomInviteAccepted;
                _gameClientComponent.GroupPlayRoomCreated += OnGroupPlayRoomCreated;
                _gameClientComponent.GroupPlayRoomInfoUpdate -= OnGroupPlayRoomInfoUpdate;
            }

            // The state is reset to None and the loop handlers detached before the room is left,
            // without stopping an automatch.
            CancelQueueRequest(false);
            _gameClientComponent.ExitGroupPlayTeamRoom();
        }

        /// <summary>
        /// Also reached directly from the queue failure path with null args. CancelQueueRequest
        /// stops the automatch here, and the menus are unwound to the root only when champion
        /// selection or a champion preview is on top.
        /// </summary>
        private void OnMatchmakingCancelled(object sender, EventArgs e)
        {
            CancelQueueRequest();
            if (Root != null)
            {
                if (Root.MenuStack.Top.GetType() == typeof(MobaChampionSelection) ||
                        Root.MenuStack.Top.GetType() == typeof(ChampionPreview))
                {
                    Root.MenuStack.PopAllAbove(Root.RootClass);
                }
            }
        }

        /// <summary>
        /// Starts one automatch attempt: the previous join handler is replaced, the new one
        /// detaches itself on the first join, and the state moves QueueStart to QueueRun on success
        /// or to None when the request is not queued.
        /// </summary>
        public void GetQueueRequest(Action callback = null)
        {
            // reset all callbacks stored
            _invitationCallbackDict.Clear();
            CurrentMobaState = MobaStates.QueueStart;

            // If a context of matching exists, release it
            _gameClientComponent.OnAutomatchJoined -= OnAutomatchJoinedHandler;

            // Define the handler and allocate the CURRENT OnJoin event
            OnAutomatchJoinedHandler = (sender, e) =>
            {
                // Detached first, so each handler handles one join at most.
                _gameClientComponent.OnAutomatchJoined -= OnAutomatchJoinedHandler;

                // A null join is ignored, but the handler is already detached, so the wait ends
                // without OnMatched or the callback.
                if (e != null)
                {
                    CurrentMobaState = MobaStates.MatchStart;

                    // An existing CurrentRoom is kept as it is and not refreshed from the join
                    // data.
                    if (CurrentRoom == null)
                    {
                        CurrentRoom = new MobaRoomVO()
                        {
                            RoomId = e.roomId,
                            OwnerName = e.owner,
                            OwnerId = e.ownerFedId
                        };
                    }

                    OnMatched?.Invoke(Mode);

                    if (callback != null)
                    {
                        callback();
                    }
                }
            };

            // A non-zero status counts as a failure. OnMatchCanceled fires and is nulled before
            // OnMatchmakingCancelled runs CancelQueueRequest, so listeners are notified once, not
            // twice.
            Action<UserInterfaceRequestResponse> onRequestProcessed = (UserInterfaceRequestResponse response) =>
            {
                if (response.Status != 0)
                {
                    OnMatchCanceled?.Invoke();
                    OnMatchCanceled = null;

                    OnMatchmakingCancelled(this, null);
                }
            };

            // Handlers are attached before NativeStartAutomatch, so a join or cancel raised during
            // that call still reaches them.
            _gameClientComponent.OnAutomatchJoined += OnAutomatchJoinedHandler;
            _gameMatchComponent.MatchmakingCancelled += OnMatchmakingCancelled;
            bool bQueued = _gameClientComponent.NativeStartAutomatch(MultiplayerGameMode, GameClientComponent.CoopDifficulty, onRequestProcessed);

            if (bQueued)
            {
                QueuedTime = Profile.GetServerTime();
                CurrentMobaState = MobaStates.QueueRun;
            }
            else
            {
                CurrentMobaState = MobaStates.None;
            }
        }
        /// <summary>
        /// Unlike the automatch handler, this one stays attached and runs on every lobby update
        /// until it is replaced or released.
        /// </summary>
        public void GetRoomInfoRequest(Action<MobaRoomVO> callback, bool doesTransaction = true)
        {
            _gameMatchComponent.OnLobbyInfoUpdated -= OnRoomReadyHandler;
            OnRoomReadyHandler = (sender, e) =>
            {
                MobaRoomVO newRoom = null;
                if (e != null)
                {
                    // If the UI root or profile has gone away, the listeners are detached and the
                    // update is dropped.
                    if (Root == null || Profile == null)
                    {
                        this.ReleaseListeners();
                        return;
                    }

                    CurrentRoom = newRoom = ParseRoomData(e);
                }

                // Callbacks are held back while the room is still in GoToLobby or MatchFound. For
                // an update without data, newRoom stays null, so the callback then receives null
                // and the state check uses the previous room.
                if (CurrentRoom.CurrentLobbyState != GameMatchmakingComponent.MultiplayerLobbyState.GoToLobby && CurrentRoom.CurrentLobbyState != GameMatchmakingComponent.MultiplayerLobbyState.MatchFound)
                {
                    if (callback != null)
                    {
                        callback(newRoom);
                    }
                }
            };

            _gameMatchComponent.OnLobbyInfoUpdated += OnRoomReadyHandler;

            // With doesTransaction false only the listener is attached, and no private match is
            // started.
            if (doesTransaction)
            {
                _gameClientComponent.NativeOnStartPrivateMatch();
            }
        }

        /// <summary>
        /// A friend is invited to the match room the player is in, else to the player's team room.
        /// </summary>
        private GameClientComponent.GroupInviteType InviteType => _gameClientComponent.GameplayServerLink?.Room == null ? GameClientComponent.GroupInviteType.GroupPlay : GameClientComponent.GroupInviteType.MatchRoom;

        /// <summary>
        /// The first callback given for a friend is kept until that friend answers; later calls for
        /// the same id do not replace it.
        /// </summary>
        public void InviteFriend(string fedId, Action<Game.GroupPlayRoomInviteAnswerEventArgs> callback)
        {
            if (!_invitationCallbackDict.ContainsKey((Credential)fedId))
            {
                _invitationCallbackDict.Add((Credential)fedId, callback);
            }

            Game.InvitedFriendInfo friendInfo = _gameClientComponent.GetInvitedFriendInfo((Credential)fedId, _gameClientComponent.CurrentGameMode);

            if (friendInfo != null)
            {
                // ExpireTime is compared with UtcNow: a value 90 s ahead shows the "too soon"
                // alert formatted from 90000 ms and sends nothing, leaving the stored callback
                // waiting.
                TimeSpan difference = friendInfo.ExpireTime - DateTime.UtcNow;
                if (difference.TotalMilliseconds > 0)
                {
                    var time = TextUtilities.FormatTime(difference.TotalMilliseconds);
                    Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("coop.grouplobby_invite_fail_too_soon_body", time), "coop.grouplobby_invite_fail_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                }
                else
                {
                    // An expired earlier invitation, or none at all, lets a new one go out, to the
                    // match room or the team room as InviteType picks.
                    _gameClientComponent.SendGroupPlayInvitation(fedId, InviteType, true);
                }
            }
            else
            {
                _gameClientComponent.SendGroupPlayInvitation(fedId, InviteType, true);
            }
        }

        public void KickFriend(string fedId)
        {
            _gameClientComponent.KickFriendFromGroupPlay(fedId);
        }

        public void MobaReadyRequest()
        {
            _gameClientComponent.NativeMarkAs(UserLobbyState.Ready);
        }

        public void MobaChampionSelectedRequest()
        {
            // The action-phase flag and both team lists are cached before the server is told;
            // PlayersOpponent is null there if no lobby payload was parsed.
            Root.SetCachedData("UI_IsMobaActionPhase", true);

            Root.SetCachedData("UI_MobaTeam1", PlayersUserTeam);
            Root.SetCachedData("UI_MobaTeam2", PlayersOpponent);

            _gameClientComponent.NativeMarkAs(UserLobbyState.ChampionSelected);
        }

        public void SelectChampionRequest(ChampionVO selectedChampion)
        {
            // The local player's choice is recorded before the server request, and the server gets
            // only the champion's unique id.
            CurrentPlayer.SelectedChampionVo = selectedChampion;
            _gameClientComponent.NativeSetMobaChampion(selectedChampion.UniqueID);
        }

        /// <summary>
        /// Avatar choice: the profile's representative hero, else the first owned user-level hero
        /// from the inventory, else "bountyhunter_fire"; a profile with no heroes sends
        /// "mercenary_fire".
        /// </summary>
        public void SetMobaAvatarRequest()
        {
            if (Profile != null && Profile.Heroes != null && Profile.Heroes.Count > 0)
            {
                Game.HeroDef heroDef = null;
                heroDef = Profile.GetHeroRep();

                if (heroDef == null)
                {
                    heroDef = Root.GetBridge<InventoryBridge>().GetUnsortedInventoryDef(new ChampionFilter()
                    {
                        OwnedType = InventoryBridge.OwnedStatus.OWNED,
                        IsUserLevel = true,
                    }).ElementAtOrDefault(0);
                }

                string heroId = heroDef?.HeroID ?? "bountyhunter_fire";
                _gameClientComponent.NativeSetMobaAvatarHero(heroId);
            }
            else
            {
                _gameClientComponent.NativeSetMobaAvatarHero("mercenary_fire");
            }
        }

        /// <summary>
        /// Order: state to None, optional automatch stop, handlers detached and team lists cleared,
        /// "MobaRoomInfo" transaction ended, then OnMatchCanceled and the callback. OnMatchCanceled
        /// is cleared last so it fires once per subscription.
        /// </summary>
        public void CancelQueueRequest(bool cancelAutomatch = true, Action callback = null)
        {
            CurrentMobaState = MobaStates.None;
            // The party exit paths pass false, so leaving a room does not stop an automatch.
            if (cancelAutomatch)
            {
                _gameClientComponent.NativeStopAutomatch(true);
            }

            StopMobaLoop();

            Root.GetControl<Throbber>().TransactionEnd("MobaRoomInfo");
            OnMatchCanceled?.Invoke();
            if (callback != null)
            {
                callback();
            }

            OnMatchCanceled = null;
        }

        public void CancelMatchmakingRequest()
        {
            // If the component then raises MatchmakingCancelled while OnMatchmakingCancelled is
            // attached, that handler does the local cleanup.
            _gameMatchComponent.CancelMatchmaking();
        }

        /// <summary>
        /// Null-checked and limited to the automatch and lobby-info handlers; StopMobaLoop also
        /// detaches the cancel handler and clears the team lists.
        /// </summary>
        public void ReleaseListeners()
        {
            if (_gameClientComponent != null)
            {
                _gameClientComponent.OnAutomatchJoined -= OnAutomatchJoinedHandler;
            }

            if (_gameMatchComponent != null)
            {
                _gameMatchComponent.OnLobbyInfoUpdated -= OnRoomReadyHandler;
            }
        }

        public void StopMobaLoop()
        {
            _gameClientComponent.OnAutomatchJoined -= OnAutomatchJoinedHandler;
            _gameMatchComponent.OnLobbyInfoUpdated -= OnRoomReadyHandler;
            _gameMatchComponent.MatchmakingCancelled -= OnMatchmakingCancelled;
            PlayersUserTeam.Clear();
            PlayersTeam1.Clear();
            PlayersTeam2.Clear();
        }

        /// <summary>
        /// Rebuilds the shared result from the world's multiplayer component; without a world or
        /// that component the previous result is returned unchanged.
        /// </summary>
        public MobaResultVO GetMobaResult()
        {
            if (Stage != null && Stage.World != null)
            {
                Game.MultiplayerComponent global = Stage.World.GetGlobalComponent<Game.MultiplayerComponent>();
                if (global != null)
                {
                    mobaResultVo.ElapsedTime = global.GameTime;
                    mobaResultVo.MatchEndTime = Profile.GetServerTime();

                    int blueScore = 0;
                    int redScore = 0;

                    // The record lists are recreated only when Players is present; otherwise the
                    // earlier lists stay while the scores are set to 0.
                    if (global.Players != null)
                    {
                        mobaResultVo.PlayerRecordsBlue = new List<PlayerRecordVO>();
                        mobaResultVo.PlayerRecordsRed = new List<PlayerRecordVO>();

                        foreach (Game.PlayerComponent pc in global.Players)
                        {
                            var record = new PlayerRecordVO();
                            record.PlayerName = pc.PlayerName;
                            record.KillCount = pc.Kills;
                            record.DeathCount = pc.Deaths;
                            record.AssistCount = pc.Assists;
                            record.ActionItems = new List<string>();
                            record.Grade = 0;

                            // A player without a character or faction gets a record that joins
                            // neither list, and its kills count toward no score.
                            if (pc.Character != null && pc.Faction != null)
                            {
                                record.Portrait = "heroPortraits/" + pc.Character.HeroID + ".png";
                                record.GoldAmout = pc.Character.NumberOfGoldDrops;

                                // Blue is the local side (player character or player faction), and
                                // each team's score is the sum of its kills: blue kills 3 and 2
                                // give ScoreBlue 5.
                                if (pc.Character.IsPlayer || pc.Faction.IsPlayerFaction)
                                {
                                    record.IsBlueTeam = true;
                                    blueScore += pc.Kills;
                                    mobaResultVo.PlayerRecordsBlue.Add(record);
                                }
                                else
                                {
                                    redScore += pc.Kills;
                                    mobaResultVo.PlayerRecordsRed.Add(record);
                                }
                            }
                        }
                    }

                    mobaResultVo.ScoreBlue = blueScore;
                    mobaResultVo.ScoreRed = redScore;
                }
            }

            return mobaResultVo;
        }

        /// <summary>
        /// Get this player ArenaRank from last EventDetails request.
        /// </summary>
        public void GetMobaRank(Action<PlayerProfileComponent.ArenaRankResult> callback)
        {
            // The task is started and not awaited; the rank reaches the caller only through
            // callback.
            Profile.GetMobaArenaRank(callback).FireAndForgetTask();
        }

        /// <summary>
        /// Get this player MobaScore from last EventDetails request.
        /// </summary>
        public void GetMobaScore(Action<int> callback)
        {
            // Called at once with the EloScore the profile holds now; a null callback means
            // nothing happens.
            if (callback != null)
            {
                callback(Profile.MobaSection.EloScore);
            }
        }

        public int GetLeagueCount()
        {
            return this.Stage.World.GetGlobalComponent<Game.ArenaTableComponent>().GetLeagueDefinitions(PlayerProfileComponent.EventType.Moba).Count;
        }

        /// <summary>
        /// With isDescending, the index counts from the last definition: five leagues and index 0
        /// read league 4.
        /// </summary>
        public ArenaLeagueVO GetMobaLeagueByIndex(int index, bool isDescending = true)
        {
            if (isDescending)
            {
                index = GetLeagueCount() - 1 - index;
            }

            var eventType = PlayerProfileComponent.EventType.Moba;
            var leagueDef = Stage.World.GetGlobalComponent<ArenaTableComponent>().GetLeagueDefinitions(eventType);
            var crmComponent = Stage.World.CRM?.GetUserComponent<Game.GameCrmComponent>(Profile.FedId);
            int currentEventIndex = Profile.GetCurrentEventIndex(eventType);
            var rewardsList = Stage.World.GetGlobalComponent<ArenaTableComponent>()?.GetRewardListByIndex(Profile, eventType, currentEventIndex, index);

            // An out-of-range index gives a null definition to ArenaLeagueVO; rewards are those
            // for this index in the current event.
            var vo = new ArenaLeagueVO(leagueDef?.ElementAtOrDefault(index));
            vo.Rewards = new List<RewardVO>();
            if (rewardsList != null)
            {
                foreach (var item in rewardsList)
                {
                    vo.Rewards.Add(new RewardVO(item, Root.GetBridge<InventoryBridge>()));
                }
            }

            return vo;
        }

        /// <summary>
        /// Returns the last definition, in the order GetLeagueDefinitions gives, whose
        /// MinimumPoints is within points and, when rank is 0 or more, whose MinimumRank is at
        /// least rank. With minimums 0, 100 and 250 in that order, 180 points gives the 100 league;
        /// no match gives null.
        /// </summary>
        public Game.ArenaTableComponent.LeagueInfo GetMobaInfoByPoints(int points, int rank = -1)
        {
            return Stage.World.GetGlobalComponent<Game.ArenaTableComponent>().GetLeagueDefinitions(PlayerProfileComponent.EventType.Moba)
                .Where(x => x.MinimumPoints <= points && (rank < 0 || x.MinimumRank >= rank))
                .LastOrDefault();
        }

        public void DebugSelectTeamRequest(string teamName)
        {
            _gameClientComponent.DebugMobaSwitchFaction(teamName);
        }

        /// <summary>
        /// Builds a random ten-player result for display: indices 0 to 4 are blue and 5 to 9 red,
        /// grades 0 to 4, and team scores drawn on their own, not summed from kills.
        /// </summary>
        public MobaResultVO DebugGetMobaResult()
        {
            System.Random rand = new System.Random();

            MobaResultVO vo = new MobaResultVO();
            vo.MatchEndTime = Profile.GetServerTime();

            vo.ScoreBlue = rand.Next(45);
            vo.ScoreRed = rand.Next(45);

            vo.PlayerRecordsBlue = new List<PlayerRecordVO>();
            vo.PlayerRecordsRed = new List<PlayerRecordVO>();

            for (int idx = 0; idx < 10; idx++)
            {
                var player = new PlayerRecordVO();

                player.PlayerName = "Player_" + idx;

                player.KillCount = rand.Next(10);
                player.DeathCount = rand.Next(10);
                player.AssistCount = rand.Next(100);

                int heroChoice = rand.Next(0, fakeHeroIds.Length - 1);
                player.Portrait = "heroPortraits/" + fakeHeroIds[heroChoice] + ".png";

                player.GoldAmout = rand.Next(9999);
                player.ActionItems = new List<string>();

                player.IsBlueTeam = idx < 5;

                // add to team score
                if (idx < 5)
                {
                    vo.PlayerRecordsBlue.Add(player);
                }
                else
                {
                    vo.PlayerRecordsRed.Add(player);
                }

                player.Grade = rand.Next(5);
            }

            return vo;
        }

        /// <summary>
        /// Reports 0 when the stage or the multiplayer component is missing.
        /// </summary>
        public int GetLatencyValue()
        {
            var latency = 0;
            if (Stage != null)
            {
                latency = Stage.World.GetGlobalComponent<Game.MultiplayerComponent>()?.PingValue ?? 0;
            }

            return latency;
        }
    }
}
