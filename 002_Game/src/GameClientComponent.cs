/*
 * Declares the multiplayer client component together with its room and matchmaking events, its
 * connection and task state, and the bot id prefix that the co-op and custom-lobby parts rely on.
 * ConnectedState sends every change to the HUD throbber. On entering Reconnecting during character
 * selection, the start countdown or waiting for ready, it also shows a connection-interrupted
 * error. The team helpers here balance and size custom lobbies of two teams and ten slots.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Blueprints;
using Ixtarex.Engine.Threading;
using Ixtarex.Engine.UI.Dialog;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Templates;
using Attribute = Ixtarex.OnlinePlatform.Attribute;
using Component = Ixtarex.Engine.Component;
using Debug = Ixtarex.Engine.UI.Diagnostics.DebugAttribute;

namespace Game
{
    [Scriptable]
    [Component("Multiplayer/Client Component",false)]
    public partial class GameClientComponent : ClientComponent, IFastAccess
    {
        private AutoMatchState currentAutomatchState = AutoMatchState.None;

        [Choice("Server_Names")]
        [System.ComponentModel.Category("Servers")] public string GameplayServerId { get; set; }

        public string LastRequestExeption { get; set; }

        public bool ReconnectingToServer => reconnectingToServer;

        public event EventHandler<List<UIRoomInfo>> OnRoomListReady;
        public event EventHandler<UIRoomInfo> OnAutomatchJoined;
        public event EventHandler<UIRoomInfo> OnRoomCreated;
        public event EventHandler<UIRoomInfo> OnRoomJoined;
        public event EventHandler<UIRoomInfo> OnRoomReady;
        public event EventHandler<UIRoomInfo> OnRoomError;
        public event EventHandler OnWaitingForReady;
        public event EventHandler<bool> WaitingForReadyStateChanged;
        public event EventHandler<GameMode> StartReloadMultiplayerLevel;
        public event EventHandler StartReconnectionToMultiplayerServer;
        public event EventHandler StartGameServerConnection;

        /// <summary>
        /// Starts every bot fed_id, and the leader-trait check treats any credential that contains
        /// it as a bot.
        /// </summary>
        public const string BOT_PREFIX = "bot_";
        public bool IsOptionalUpdate { get; set; }
        public bool IsLinkingProfiles { get; set; }
        #region Private fields
        
        /// <summary>
        /// Busy flag for privacy updates: UpdateRoomPrivacy sets it and its task clears it when it
        /// ends.
        /// </summary>
        private bool isUpdatingPrivacy;
        private ClientConnectedState connectedState;
        private DebugDisplayComponent debugDisplayCmp;
        private bool connectingToServer;
        private bool reconnectingToServer;
        private bool showingErrorPopup;

        private const int delayToDetectInternetConnectionMS = 2000;

        public int ContructionTime;
        
        private CancellationTokenSource WatingForReadyLoopCancellationTokenSource;
        private bool isCheckTSConnectionTaskRunning;
        private bool socketError;
        private JToken lastRoomInfo;
        private JToken lastRoomUser;
        private string lastUserFaction;
        private bool ReconnectingToGS;
        public bool WasInMultiplayerGame;
        
        public bool HasPendingMultiplayerErrorMsg;

        private bool isResumingTS;

        private bool isFakeOnlineError;
        
        public string ServerClientId;

        #endregion

        #region Unregister Tasks

        private bool everBeenConnected;
        private bool popupShown;
        private TaskCompletionSource<bool> eveStatusTaskSource;
        private TaskCompletionSource<bool> noInternetTaskSource;

        #endregion
        
        #region Automatch

        CancellationTokenSource matchmakingCancellationToken;
        CancellationTokenSource StartMultiplayerMatchTokenSource;


        #endregion

        CancellationTokenSource getAutomatchRoomInfoCancellationTokenSource;

        private bool isLaunchingGame;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        private CancellationTokenSource AutomatchTokenSource;
        private bool AutomatchStopByUser;
        public string MultiplayerSelectedHeroId;
        public string MobaAvatarHeroId;

        private bool roomOwnerCanReceiveInvite;
        private CancellationTokenSource GetGroupPlayTeamRoomInfoCancellationTokenSource;
        private CancellationTokenSource IdleRoomCanReceiveInviteTokenSource;
        private CancellationTokenSource StartTeamAutomatchTokenSource;

        public static string TS => "ts";
        public static string GS => "gs";

        public ClientConnectedState ConnectedState
        {
            get => connectedState;

            private set
            {
                if (connectedState != value)
                {
                    // The HUD is told before the field changes, with the show flag from
                    // ShowConnectedState and the new state. Setting the same value again does
                    // nothing.
                    World.GetGlobalComponent<HudComponent>()?.OnShowServerConnectionThrobber?.Invoke(ShowConnectedState(value), value);
                    
                    connectedState = value;
                    if (connectedState == ClientConnectedState.Reconnecting)
                    {
                        // The error is shown only while the lobby is in one of these three phases;
                        // other phases only update the throbber.
                        if (GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.CharacterSelection ||
                            GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.StartGameCountdown ||
                            GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.WaitingForReady)
                            ShowConnectionError(new Exception(
                                World.Localization.FormatString(new LocId("tech.error_connection_interrupted"))), true);
                    }
                }
            }
        }

        /// <summary>
        /// The throbber is shown for every state except Unknown, Connected and Paused. For
        /// example, Reconnecting shows it and Connected hides it.
        /// </summary>
        private static bool ShowConnectedState(ClientConnectedState state)
        {
            return state != ClientConnectedState.Unknown &&
                   state != ClientConnectedState.Connected &&
                   state != ClientConnectedState.Paused;
        }

        public string FindTeamWithLowestPlayerCount(Room room)
        {
            if (room == null)
                return "Player";
            // Bots are counted only while the lobby is not full. For example, 2 players plus 3 bots
            // against 4 players is 9 in total, so bots count and the comparison is 5 versus 4,
            // which keeps a side of five closed. With 10 or more in total, bots are ignored.
            bool isLobbyFull = IsCustomLobbyFull(room);
            int playerFaction = GetPlayerCountInTeam("Player",room,!isLobbyFull);
            int enemyFaction = GetPlayerCountInTeam("Enemy",room,!isLobbyFull);

            // Ties go to "Player", so an empty or evenly split lobby fills that side first.
            if (playerFaction <= enemyFaction)
                return "Player";
            return "Enemy";
        }

        public bool IsCustomLobbyFull(Room room)
        {
            if (room == null)
                return false;
            
            // Both sides are counted with their bots. The lobby is full at 10 in total, two teams
            // of five, which matches the cap in CanAddPlayerToTeam.
            int allyBots = GetPlayerCountInTeam("Player", room, true);
            int playerFaction = GetPlayerCountInTeam("Enemy", room, true);
            return allyBots + playerFaction >= 10;
        }
        public bool IsCustomLobbyFull()
        {
            return IsCustomLobbyFull(GameplayServerLink.Room);
        }
    } 
}
