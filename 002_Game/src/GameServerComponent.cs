/*
 * Runs the game's server side for both roles checked by IsTS and IsGS. It accepts connections,
 * loads each player's profile during the handshake, and guards that profile with a lock record in
 * the player's online storage so that only one room writes it at a time. TakeProfileLock writes
 * this room's id into the record and SaveAndReleaseProfile clears it. When another room holds the
 * record, the new room posts multipleConnectionDetected messages; the holding room answers them in
 * InboxComponent_MultipleConnectionDetected by releasing the profile and closing that player. On a
 * GS, an emptied room starts a timer that marks the room invalid and then schedules world
 * destruction, and a new connection cancels that timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using System.Text.RegularExpressions;

using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Collections.Concurrent;
using Ixtarex.Aspects;



namespace Game
{
    public partial class GameServerComponent : Ixtarex.Engine.ServerComponent , Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Pairs a game mode with its candidate level files. GetStartLevelArguments takes the first
        /// entry whose mode matches the room and indexes its list with the room's debug level
        /// index.
        /// </summary>
        public class GameModeLevel
        {
            public GameMode GameMode { get; set; }
            public List<string> LevelsPath { get; set; } = new List<string>();
        }

        public bool IsTS => ServerComponentExtension.IsTS(this);
        public bool IsGS => ServerComponentExtension.IsGS(this);

        //gameplay timeouts
        public int CloseSessionTimeoutSec { get; set; } = 15000;

        /// <summary>
        /// Filled by GameHandshake once a profile loads, keyed by credential. GetProfile reads it
        /// with the indexer, so asking for a credential that never finished a handshake throws
        /// KeyNotFoundException rather than returning null.
        /// </summary>
        private Dictionary<Credential, GameObject> playersProfiles = new Dictionary<Credential, GameObject>();
        /// <summary>
        /// Static, so one Geolocalization instance is shared by every GameServerComponent. It
        /// serves both the edge-list check in CheckAccountMode and the region lookup for age
        /// blocking.
        /// </summary>
        private static Geolocalization geolocalization = new Geolocalization();
        /// <summary>
        /// Passed with the acceleration and deceleration values below to
        /// EnetSocket.ConfigureThrottle for every peer as it connects.
        /// </summary>
        public uint ThrottleInterval { get; set; } = 5000;
        public uint ThrottleAcceleration { get; set; } = 2;
        public uint ThrottleDeceleration { get; set; } = 2;

        /// <summary>
        /// Like most tuning values here, it can be replaced per client from CRM client settings
        /// during the handshake, falling back to its current value when the setting is absent.
        /// </summary>
        public int LoadingKeepAliveRecurrentDelayMilliseconds { get; set; } = 8000;
        public int LoadingKeepAliveMaxRetries = 18;    // 18 x 8s = 144s
        /// <summary>
        /// Default 20000 ms, replaced by the "ActionPhaseTimeoutMS" client setting when the
        /// handshake refreshes CRM settings.
        /// </summary>
        public int ActionPhaseTimeoutMS { get; set;  } = 20000;

        /// <summary>
        /// Seconds. OnEmptyConnections waits this long before marking a GS room invalid, and the
        /// world destroy step is scheduled with GracePeriodBeforeWorldDestroy seconds after that.
        /// With both at 10, an emptied room turns invalid after 10 s and the destroy step starts
        /// with another 10 s delay.
        /// </summary>
        public int GracePeriodBeforeInvalidRoom { get; set; } = 10;
        public int GracePeriodBeforeWorldDestroy { get; set; } = 10;

        
        public int MOBARoomCapacity { get; set; } = 10;
        public bool MOBAUseEloScore { get; set; } = false;
        public int MOBAEloMaxScoreRange { get; set; } = 300;
        /// <summary>
        /// Has no initializer, so it stays null until assigned or replaced from the
        /// "MOBADelayBeforeBotFilling" client setting. A developer's ReduceBotFillingWait handshake
        /// request overwrites its contents with 30, 20 and 10.
        /// </summary>
        public List<int> MOBADelayBeforeBotFilling { get; set; }
        public int MOBABotEloScore { get; set; } = 1250;
        public int MOBAEloScoreCapReduction { get; set; } = 300;
        public List<GameModeLevel> LevelToLoadPerGameMode { get; set; } = new List<GameModeLevel>();      
        public bool MOBAEnableUniqueChampionPerTeam{ get; set; } = true;
        public int MOBACustomMatchConnectionDelay { get; set; } = 30;

        public int COOPRoomCapacity { get; set; } = 5;
        public int COOPChampionLookDuration { get; set; } = 1;
        public int COOPChampionMaxUseCount { get; set; } = 3;
        public bool COOPChampionLockPerDifficulty { get; set; } = false;
        public bool COOPChampionLockPerEvent { get; set; } = true;
        public List<ChampionRotationInfo> DefaultChampionRotation {get;set;} = new List<ChampionRotationInfo>();
        public int COOPConnectionDelay { get; set; } = 30;

        /// <summary>
        /// These two flags and the two region lists gate the CRM settings refresh and the
        /// geolocation step at the end of GameHandshake. AgeBlockRegions is matched without regard
        /// to case.
        /// </summary>
        public bool EnableRegionFilter { get; set; }
        public List<string> RegionsAllowed { get; set; }
        public bool EnableAgeBlock { get; set; }
        public List<string> AgeBlockRegions { get; set; }

        /// <summary>
        /// 2000 * 60 = 120000 ms, so each messaging suspension lasts two minutes unless it is
        /// restarted.
        /// </summary>
        private const int MESSAGING_SUSPENSION_TIME = 2000 * 60;

        /// <summary>
        /// Set only for developer profiles from the debug preferences, with fractional seconds
        /// split into milliseconds.
        /// </summary>
        public TimeSpan ServerTransactionDelay { get; set; }        // In case of a reconnection, the server should load the last state the client was in
        /// <summary>
        /// Set by GameHandshake. It is true only on a TS whose client sent both CurrentLevelPath
        /// and CurrentLevelPathId. It is then passed to TakeProfileLock, which refuses a reconnect
        /// coming from a different device.
        /// </summary>
        public bool IsReconnectedClient { get; set; }
        public SynchronizationComponent.LevelInfo ClientLevelInfo { get; private set; }

        /// <summary>
        /// TakeProfileLock splits this into 1-second polls, so the default 10 s gives 10 attempts
        /// to get the other room to release the profile.
        /// </summary>
        public TimeSpan MultipleConnectionGracePeriodTime { get; set; } = TimeSpan.FromSeconds(10.0);

        /// <summary>
        /// Non-null only while a SuspendMessaging run is in progress. A second call cancels that
        /// run instead of starting a parallel one.
        /// </summary>
        private CancellationTokenSource SuspendMessagingCt;

        /// <summary>
        /// TS only. OnConnectionClosedAsync stores the closing connection's session here under its
        /// credential, and GetPendingSession hands it to the next connection with the same
        /// credential.
        /// </summary>
        private Dictionary<Credential, Session> pendingSessions = new Dictionary<Credential, Session>();
        /// <summary>
        /// Created by SetRoomInvalidAfterDelayTask and cancelled by OnConnectionAdded, so a player
        /// who joins during the grace period stops the room from being invalidated.
        /// </summary>
        private CancellationTokenSource setRoomInvalidCancellationTokenSource;

        /// <summary>
        /// Last receive time per tracked connection. Only connections started through
        /// StartDataReceivedIntervalForClient get an entry, and Connection_DataReceived updates
        /// existing keys only.
        /// </summary>
        private Dictionary<Connection, DateTime> dataReceivedTime = new Dictionary<Connection, DateTime>();

        /// <summary>
        /// Runs the delayed invalidation started from OnEmptyConnections.
        /// </summary>
        protected SharedTask setRoomInvalidAfterDelayTask = new SharedTask(false);

        public GameServerComponent()
        {

        }

        /// <summary>
        /// Uses the dictionary indexer, so it throws KeyNotFoundException when the credential has
        /// no loaded profile.
        /// </summary>
        public GameObject GetProfile(Credential credential)
        {
            return playersProfiles[credential];
        }

        /// <summary>
        /// Looks up by the connection's FedId, so it fails the same way for a player who has not
        /// finished the handshake.
        /// </summary>
        public GameObject GetProfile(Connection connection)
        {
            return GetProfile(connection.FedId);
        }

        /// <summary>
        /// OnUpdate attaches the Connected handler only once EnetSocket exists; the flag records
        /// whether there is anything to detach.
        /// </summary>
        protected override void OnDestroy()
        {
            if (isEnetSocketConnectedEventEnabled)
            {
                EnetSocket.Connected -= EnetSocket_Connected;
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Applies this component's throttle settings to each newly connected peer; with the
        /// defaults that is 5000, 2 and 2.
        /// </summary>
        void EnetSocket_Connected(object sender, int peerId)
        {
            EnetSocket.ConfigureThrottle(peerId,
                    ThrottleInterval,
                    ThrottleAcceleration,
                    ThrottleDeceleration);
        }

        /// <summary>
        /// A session kept from a closed connection wins. Otherwise it falls back to the session of
        /// a live connection with the same credential, or null when there is none.
        /// </summary>
        private Session GetPendingSession(Credential fedId)
        {
            Session value = null;
            if (pendingSessions.TryGetValue(fedId, out value))
            {
                return value;
            }

            return Connections.FirstOrDefault(x => x.FedId == fedId)?.Session;
        }

        /// <summary>
        /// Every new connection gets the game's handshake, close, custom and server-error handlers
        /// plus the ping warning hook. On a GS, an invalid room is made valid again asynchronously
        /// and any pending invalidation timer is cancelled. On a TS, the connection reuses a
        /// session left by an earlier connection of the same player and watches its own state for
        /// disconnects.
        /// </summary>
        protected override void OnConnectionAdded(Connection connection)
        {
            base.OnConnectionAdded(connection);
            if (IsGS)
            {
                if (Room != null && !Room.IsRoomValid())
                {
                    MoreAsync.FireAndForgetTask(SetRoomValidState(CancellationToken, true));
                }
                setRoomInvalidCancellationTokenSource?.Cancel();
            }
            if (IsTS)
            {
                connection.Session = GetPendingSession(connection.FedId);
                connection.StateChanged += Connection_StateChanged;
            }
            connection.RegisterControlMessageDelegate(Connection.RequestName.Handshake, GameHandshake);
            connection.RegisterControlMessageDelegate(Connection.RequestName.CloseConnection, GameCloseConnection);
            connection.RegisterControlMessageDelegate(Connection.RequestName.CustomMessage, CustomRequestMessage);
            connection.RegisterControlMessagePostProcessorDelegate(Connection.RequestName.ServerError, ServerErrorPostProcess);

            // Clears any stale receive timestamp and handler, so tracking starts only when
            // StartDataReceivedIntervalForClient is called for this player.
            StopDataReceivedIntervalForConnection(connection);
            connection.RetryPingReachedWarningLimit += Connection_RetryPingReachedWarningLimit;
        }

        /// <summary>
        /// Subscribed only on a TS. When a connection that is still listed in Connections drops and
        /// allows reconnecting, the profile is saved at once so a later reconnect finds current
        /// data. The handler then unsubscribes itself, so it acts once per connection.
        /// </summary>
        private void Connection_StateChanged(object connectionObj,Connection.ConnectionState previousState, Connection.ConnectionState newState)
        {
            var connection = connectionObj as Connection;
            if(newState == Connection.ConnectionState.Disconnected && Connections.Contains(connection))
            {
                if(connection.AllowReconnect)
                {
                    var profileeComponent = World.GetProfileComponent(connection.FedId);
                    profileeComponent?.SafetySaveProfile();
                }
                connection.StateChanged -= Connection_StateChanged;
            }
        }

        /// <summary>
        /// Always answers true. When the client reports a SynchronizationException, the object
        /// network id is pulled from its stack trace and looked up. For example, "Object 42 cannot
        /// be resolved" gives group 1 = "42" and network id 42. Any parsing or lookup error is
        /// swallowed.
        /// </summary>
        Task<bool> GameCloseConnection(Connection connection, JObject args, JObject reply, CancellationToken ct)
        {
            JToken value;
            if (args?.TryGetValue("exception", out value) == true)
            {
                try
                {
                    // Only this exact assembly-qualified type string triggers the parse; any other
                    // exception type is left alone.
                    if (!value["exceptionType"].IsNullOrEmpty() && value["exceptionType"].ToString() == "Ixtarex.Engine.SynchronizationException,Ixtarex.Engine")
                    {
                        var stackTrace = value["stackTrace"].ToString();
                        // Extract the object network id :
                        Regex reg = new Regex("Object ([0-9]+) cannot be resolved");
                        var result = reg.Match(stackTrace);
                        if (result.Success && result.Groups.Count == 2)
                        {
                            var networkId = int.Parse(result.Groups[1].ToString());
                            World.Synchronization.GetGameObjectByNetworkId(networkId);
                        }
                    }
                }
                catch (Exception)
                {
                    // If not working, we do nothing (avoid breaking other exception that might happen for other reasons)
                }
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Stops a player's alert listening for two minutes, then reloads alerts and refetches
        /// messaging. If a run is already active, this call only cancels it. That run's finally
        /// sees the cancellation and starts a fresh run, so repeated ping warnings restart the full
        /// window instead of stacking runs.
        /// </summary>
        private async Task SuspendMessaging(Credential fedid)
        {
            if (SuspendMessagingCt != null)
            {
                SuspendMessagingCt.Cancel();
                return;
            }

            SuspendMessagingCt = new CancellationTokenSource();

            try
            {
                try
                {
                    // Linked to the world token, so world shutdown also ends the wait. In that
                    // case SuspendMessagingCt itself is not cancelled, wasRequested stays false,
                    // and no restart follows.
                    using (var linkedCt = CancellationTokenSource.CreateLinkedTokenSource(SuspendMessagingCt.Token, World.CancellationToken))
                    {
                        var component = await World?.Messaging?.GetUserComponentAsync<GameAlertsComponent>(fedid, linkedCt.Token);

                        linkedCt.Token.ThrowIfCancellationRequested();

                        if (component != null)
                        {
                            component.StopListening();
                            await Task.Delay(MESSAGING_SUSPENSION_TIME, linkedCt.Token);

                            linkedCt.Token.ThrowIfCancellationRequested();

                            component.Reload();
                            linkedCt.Token.ThrowIfCancellationRequested();

                            World.Messaging.GetUserComponent<GameMessagingSessionComponent>(fedid)?.GetMessages();
                            linkedCt.Token.ThrowIfCancellationRequested();

                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Records whether an outside call cancelled this run before this block cancels it
                // too; checked after its own Cancel, the flag would always read true.
                var ct = SuspendMessagingCt.Token;
                bool wasRequested = ct.IsCancellationRequested;
                SuspendMessagingCt.Cancel();
                SuspendMessagingCt.Dispose();
                SuspendMessagingCt = null;

                if (wasRequested)
                {
                    // Restart path. SuspendMessagingCt is null by now, so the new run takes the
                    // fresh-start branch.
                    MoreAsync.FireAndForgetTask(SuspendMessaging(fedid));
                }
            }
        }

        /// <summary>
        /// A TS saves the profile when pings keep failing; both roles suspend the player's
        /// messaging.
        /// </summary>
        private void Connection_RetryPingReachedWarningLimit(object sender, EventArgs e)
        {
            var fedId = (sender as Connection).FedId;
            var  playerProfileComponent = World.GetProfileComponent(fedId);
            if(IsTS)
            {
                playerProfileComponent?.SafetySaveProfile();
            }
            MoreAsync.FireAndForgetTask(SuspendMessaging(fedId));
        }

        /// <summary>
        /// Starts tracking only for a connection currently found by credential. The timestamp is
        /// seeded with the current local time, so DataReceiveTime gives a real value before the
        /// first packet arrives.
        /// </summary>
        public void StartDataReceivedIntervalForClient(Credential fedId)
        {
            var connection = Connections.ByFedId(fedId);
            if (connection != null)
            {
                StartDataReceivedIntervalForConnection(connection);
                // Connection_DataReceived ignores connections without a key, so creating the entry
                // here is what lets later packets update it.
                dataReceivedTime[connection] = DateTime.Now;
            }
        }

        private void StartDataReceivedIntervalForConnection(Connection connection)
        {
            if (connection != null)
            {
                connection.DataReceived += Connection_DataReceived;
            }
        }

        private void StopDataReceivedIntervalForConnection(Connection connection)
        {
            if (connection != null)
            {
                dataReceivedTime.Remove(connection);
                connection.DataReceived -= Connection_DataReceived; ;
            }
        }

        /// <summary>
        /// Returns default(DateTime), which is DateTime.MinValue, for a connection that is not
        /// tracked.
        /// </summary>
        public DateTime DataReceiveTime(Connection connection)
        {
            dataReceivedTime.TryGetValue(connection, out DateTime time);
            return time;
        }

        void Connection_DataReceived(object sender, Connection.DataReceivedEventArgs e)
        {
            if (dataReceivedTime.ContainsKey(e.Channel.Connection))
            {
                dataReceivedTime[e.Channel.Connection] = DateTime.Now;
            }
        }

        /// <summary>
        /// While the component's token is still live, closing finishes asynchronously: the profile
        /// is saved, then the session is stashed or closed, and OnConnectionClosedAsync calls the
        /// base method itself. During shutdown the session is closed on the spot and the base
        /// method runs here. Handlers are detached on both paths.
        /// </summary>
        protected override void OnConnectionClosed(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            connection.UnRegisterControlMessageDelegate(Connection.RequestName.CloseConnection, GameCloseConnection);
            connection.UnRegisterControlMessageDelegate(Connection.RequestName.Handshake, GameHandshake);
            connection.UnRegisterControlMessageDelegate(Connection.RequestName.CustomMessage, CustomRequestMessage);

            // True whenever the component is not shutting down.
            bool closedAsync = !CancellationToken.IsCancellationRequested;
            if (closedAsync)
            {
                MoreAsync.FireAndForgetTask(OnConnectionClosedAsync(connection, CancellationToken));
            }
            else
            {
                connection?.Session?.Close();
            }
            connection.UnRegisterControlMessagePostProcessorDelegate(Connection.RequestName.ServerError, ServerErrorPostProcess);

            connection.DataReceived -= Connection_DataReceived;
            connection.RetryPingReachedWarningLimit -= Connection_RetryPingReachedWarningLimit;
            StopDataReceivedIntervalForConnection(connection);
            if (!closedAsync)
            {
                base.OnConnectionClosed(connection);
            }
        }

        /// <summary>
        /// Saves the profile first. On a TS the session is kept in pendingSessions for a reconnect
        /// instead of being closed; on a GS it is closed through CloseSession. The finally makes
        /// sure the base close runs even if the save or the close throws or is cancelled.
        /// </summary>
        async Task OnConnectionClosedAsync(Connection connection, CancellationToken ct)
        {
            if (connection == null)
            {
                return;
            }

            try
            {
                var profileComponent = World.GetProfileComponent(connection.FedId);

                if (profileComponent != null)
                {
                    await profileComponent.SafetySaveProfileAsync(ct);
                    ct.ThrowIfCancellationRequested();
                }
                if (IsTS)
                {
                    pendingSessions[connection.FedId] = connection.Session;
                }
                else
                {
                    await CloseSession(connection, ct);
                }
                ct.ThrowIfCancellationRequested();
            }
            finally
            {
                base.OnConnectionClosed(connection);
            }
        }

        /// <summary>
        /// The same save as in OnConnectionClosedAsync. Automatch runs it before matchmaking so the
        /// matched server reads current data.
        /// </summary>
        async Task SaveProfile(Connection connection, CancellationToken ct)
        {
            var profileComponent = World.GetProfileComponent(connection.FedId);

            if (profileComponent != null)
            {
                await profileComponent.SafetySaveProfileAsync(ct);
                ct.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Rewrites outgoing server errors that carry a stack trace into localized text. A
        /// MultipleConnectionException or subclass gets the disconnect strings and disables both
        /// closing the dialog and reconnecting; anything else gets the generic error. Developers
        /// keep the original message and title appended, while everyone else has the stack trace
        /// blanked. Messages without a stack trace pass through untouched.
        /// </summary>
        Task<bool> ServerErrorPostProcess(Connection connection, JObject message, CancellationToken ct)
        {
            var profileComponent = World.GetProfileComponent(connection.FedId);
            // Display a more appropriate message for known exception
            var trace = message.SafeGetString("stackTrace");
            if (!string.IsNullOrEmpty(trace))
            {
                var exceptionType = MoreReflection.GetType(message.SafeGetString("exceptionType"));
                var isDev = profileComponent?.IsDeveloper ?? false;
                var isDisconnectException = typeof(MultipleConnectionException).IsAssignableFrom(exceptionType);

                var messageContent = World.Localization.FormatString(isDisconnectException
                    ? "tech.error_disconnect_msg"
                    : "tech.error_unknown_exception");

                var messageTitle = World.Localization.FormatString(isDisconnectException
                    ? "tech.error_disconnect_title"
                    : "menu.ErrorMsg");

                message["message"] = isDev
                    ? $"{messageContent}\n\n------Aditional debug info------\n {message["message"]}"
                    : messageContent;

                message["title"] = isDev
                    ? $"{messageTitle} ({message["title"]})"
                    : messageTitle;

                if (!isDev)
                {
                    message["stackTrace"] = string.Empty;
                }

                message["allowclose"] = !isDisconnectException;
                message["allow_reconnection"] = !isDisconnectException;
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Closes the session within a timeout built from CloseSessionTimeoutSec. Then, on a "ts"
        /// server whose game object is still alive, the player's profile object is destroyed. In
        /// the editor, the last client leaving removes and disposes the whole world.
        /// </summary>
        async Task<bool> CloseSession(Connection connection, CancellationToken ct)
        {
            using (var linkedCt = CancellationTokenSource.CreateLinkedTokenSource(ct))
            {
                // The close stops at this timeout, or earlier if ct is cancelled, whichever comes
                // first.
                linkedCt.CancelAfter(new AsyncTimeout(CloseSessionTimeoutSec));

                if (connection?.Session != null)
                {
                    await connection.Session.CloseAsync(linkedCt.Token);
                    linkedCt.Token.ThrowIfCancellationRequested();
                }
            }

            if (connection != null && !GameObject.IsDisposed() && ServerType == "ts")
            {
                GameObject profileGO = World.GetProfileGameObject(connection.FedId);
                profileGO?.Destroy();
            }

            if (ConnectedClientCount == 0 && MainLoop.IsEditor)
            {
                GameApplication.Instance.Worlds.Remove(World);
                World.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Accepts when the player is already in the match (only the connection changed) or when
        /// there is no multiplayer component. COOP rooms accept anyone, and custom MOBA lobbies
        /// refuse non-members. Everyone else needs a game that is not full and a room that is
        /// joinable. The COOP check comes before the capacity check, so a full COOP game still
        /// accepts.
        /// </summary>
        protected override bool IsNewClientAccepted(Credential fedId)
        {
            // Check if user is already in room (this happens when the user disconnect he's able to reconnected) :
            var multiplayerComponent = World.GetGlobalComponent<MultiplayerComponent>();

            if (multiplayerComponent != null)
            {
                // If the player is already in the GS it means that he changed Connections, accept the connection
                if (multiplayerComponent.GetPlayer(fedId) != null)
                {
                    return true;
                }

                // A missing room counts as joinable. IsJoinableOverride admits a player to a room
                // that reports itself not joinable, but not to a full game.
                var acceptJoin = (Room?.IsJoinable() ?? true) || multiplayerComponent.IsJoinableOverride;
                if(Room?.GameMode() == GameMode.COOP)
                {
                    return true;
                }
                if(Room?.GetLobbyType() == LobbyType.MobaCustom && Room.GetMember(fedId) == null)
                {
                    return false;
                }
                return !multiplayerComponent.IsGameFull && acceptJoin;
            }

            return true;
        }

        /// <summary>
        /// Releases the profile with CancellationToken.None so the caller's token cannot cut the
        /// release short, then lets the base close the connection.
        /// </summary>
        protected override async Task<bool> CloseConnection(Connection connection, JObject request, JObject reply, CancellationToken ct)
        {
            await SaveAndReleaseProfile(connection, CancellationToken.None);
            bool resultValue = await base.CloseConnection(connection, request, reply, ct); ;
            return resultValue;
        }

        /// <summary>
        /// Same order as CloseConnection: release first, then honour cancellation before the base
        /// close.
        /// </summary>
        protected override async Task CloseConnectionAsync(Connection connection, CancellationToken ct)
        {
            await SaveAndReleaseProfile(connection, CancellationToken.None);
            ct.ThrowIfCancellationRequested();

            await base.CloseConnectionAsync(connection, ct);
        }
        /// <summary>
        /// TS only. Turns autosave back on, records this room as the profile owner, queues the
        /// client's requested resume level and clears ProfileReleased. It then retakes the lock
        /// record by writing this room id and device id; a failed write is ignored and the base
        /// resume still runs. Without a profile component it returns false.
        /// </summary>
        protected async override Task<bool> ResumeServer(Connection connection, JObject request, JObject reply, CancellationToken ct)
        {
            if (IsGS) return false;

            var profileComponent = World.GetProfileComponent(connection.FedId);
            if (profileComponent != null)
            {
                profileComponent.AutoSave = true;
                profileComponent.ProfileOwnerRoomId = Room?.Id;
                if (!request["levelToLoadOnResume"].IsNullOrEmpty())
                {
                    World.GetGlobalComponent<GameSynchronizationComponent>().SetLevelToloadOnResume(new SynchronizationComponent.LevelInfo(request["levelToLoadOnResume"].ToString()));
                }

                ProfileReleased = false;
            }
            else
            {
                return false;
            }
            try
            {
                profileComponent.EnableProfileSave();
                await this.SaveServerSection(ct, connection.Session, Room?.Id, null, connection.Session.DeviceId);
            }
            catch (Exception)
            { }
            var rc = await base.ResumeServer(connection, request, reply, ct);
            return rc;
        }

        /// <summary>
        /// TS only. Releases the profile and the lock record, then turns autosave off so nothing is
        /// written while paused.
        /// </summary>
        protected async override Task<bool> DoPauseServer(Connection connection, JObject request, JObject reply, CancellationToken ct)
        {
            if (IsGS) return false;

            await SaveAndReleaseProfile(connection, ct);

            var profileComponent = World.GetProfileComponent(connection.FedId);

            if (profileComponent != null)
            {
                profileComponent.AutoSave = false;
            }

            var rc = await base.DoPauseServer(connection, request, reply, ct);
            return rc;
        }

        /// <summary>
        /// Posts a score built from DateTime.Now.ToEpoch to the "global" leaderboard under the
        /// player's name, with account and profile details as custom properties and
        /// ReplaceWhen.Always. last_purchase is null when TotalSpent is zero. Every failure,
        /// including cancellation, is swallowed.
        /// </summary>
        private async Task RegisterUser(Connection connection, PlayerProfileComponent profile, CancellationToken ct)
        {
            try
            {
                var session = connection.Session;
                var userProfile = await session?.GetService<StorageService>()?.GetProfile()?.GetStandardProfile(ct);

                ct.ThrowIfCancellationRequested();

                var leaderboardService = session.GetService<LeaderboardService>();

                var properties = new CustomProperties
                {
                    { "fed_id" ,connection.FedId},
                    { "cred" ,connection.Credential},
                    { "datacenter" ,session.Federation.DatacenterName},
                    { "is_dev" , profile.IsDeveloper},
                    { "language" , userProfile.Language},
                    { "country" , userProfile.Country},
                    { "creation_date" , userProfile.Created.ToISO8601()},
                    { "spent" , userProfile.TotalSpent},
                    { "last_played" , userProfile.LastSession.ToISO8601()},
                    { "total_playtime" , userProfile.TotalPlaytime.ToString()},
                    { "last_purchase" , userProfile.TotalSpent != 0 ? userProfile.LastPurchase.ToISO8601() : null}
                };

                // Post rank + statistics 
                await leaderboardService.GetLeaderboard("global", Leaderboard.LeaderboardSort.Ascending)
                        .PostScore
                        (
                          Convert.ToInt32(DateTime.Now.ToEpoch())
                        , profile.PlayerName
                        , properties
                        , replaceWhen: Leaderboard.ReplaceWhen.Always
                        , ct: ct);

                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException) { }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Accepts any custom message without acting on it.
        /// </summary>
        private Task<bool> CustomRequestMessage(Connection connection, JObject request, JObject reply, CancellationToken ct)
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Decides IsDeveloper. It is forced false when IsAnnoyingPerson is set and left unchanged
        /// when already true. On platforms other than Android, it is taken from the edge-list check
        /// on the player's address, capped at 4 seconds. A failed or timed-out check leaves the
        /// flag as it was, and only cancellation of the outer token propagates.
        /// </summary>
        private async Task CheckAccountMode(CancellationToken ct, PlayerProfileComponent playerProfile, IPAddress ip)
        {
            if (playerProfile.IsAnnoyingPerson)
            {
                playerProfile.IsDeveloper = false;
            }
            else if (!playerProfile.IsDeveloper)
            {
                if (GameApplication.Instance.PlatformId == PlatformId.Android)
                {
                    playerProfile.IsDeveloper = true;
                }
                else
                {
                    try
                    {
                        using (var linkedCt = CancellationTokenSource.CreateLinkedTokenSource(ct))
                        {
                            linkedCt.CancelAfter(4000);
                            playerProfile.IsDeveloper = await geolocalization.IsInIxtarexEdgeList(ip, linkedCt.Token);

                            linkedCt.Token.ThrowIfCancellationRequested();
                        }
                    }
                    catch (Exception)
                    {

                    }

                    ct.ThrowIfCancellationRequested();
                }
            }
        }

        static string ServerInfosPath = "ServerInfos.json";

        /// <summary>
        /// Reads the lock record stored under ServerSection.StaticSelector and parses it as JSON.
        /// It returns null when the field is absent or the storage call fails, which callers read
        /// as nobody holding the lock.
        /// </summary>
        async Task<JToken> GetServerSection(CancellationToken ct, Session session)
        {
            var storageService = session.GetService<StorageService>();
            string section = null;
            try
            {
                section = await storageService.GetProfileField(ServerSection.StaticSelector, ct);
            }
            catch (Exception)
            {
                // service down or doesn't exist
            }
            return section == null ? null : Json.Load(section);
        }

        /// <summary>
        /// Writes the lock record with the given room, player name and device, plus the current UTC
        /// time. A null or empty room id means a release: the current room id is then kept as
        /// ts_previous_room_id, so TakeProfileLock can recognise a profile released by this same
        /// room. Write failures are ignored, and nothing happens without a storage service.
        /// </summary>
        async Task SaveServerSection(CancellationToken ct, Session session, string tsRoomId, string playerName, string deviceId)
        {
            var storageService = session?.GetService<StorageService>();
            if (storageService != null)
            {
                JObject section = new JObject();
                section["ts_room_id"] = tsRoomId;

                if (string.IsNullOrEmpty(tsRoomId))
                {
                    section["ts_previous_room_id"] = Room?.Id;
                }

                section["player_name"] = playerName;
                section["device_id"] = deviceId;
                section["lock_time"] = DateTime.UtcNow.ToISO8601();
                string str = Json.ToCompactString(section);
                try
                {
                    await storageService.SetProfileField(ServerSection.StaticSelector,
                        str, "storage storage_restricted", Credential.Me, ct);
                }
                catch (Exception)
                {
                    // kindly ignore      
                }

                ct.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Returns LockInfo(hasLock, sameRoom). With no record, the lock is simply written. When
        /// another room holds it, a reconnect from another device is refused. Otherwise this server
        /// posts multipleConnectionDetected to the player once per second for up to
        /// MultipleConnectionGracePeriodTime, rereading the record after each wait and stopping as
        /// soon as the holder clears it. The lock is then written whatever the outcome, so the
        /// other-device case is the only refusal.
        /// </summary>
        private async Task<LockInfo> TakeProfileLock(CancellationToken ct, Session session, bool isReconnection)
        {
            JToken section = await GetServerSection(ct, session);

            ct.ThrowIfCancellationRequested();

            string tsRoomId = null;
            string playerName = null;
            // A local server in a room whose id contains "LocalAnubis" ignores any existing
            // record.
            bool bypassLockForLocalServer = ServerManager.LocalServer && Room?.Id?.Contains("LocalAnubis") == true;

            bool sameRoom = false;

            // No record means nobody holds the lock.
            bool canTakeLock =  section != null && !bypassLockForLocalServer;
            if (canTakeLock)      // some server locks the profile, let's see if it has a different roomId
            {
                tsRoomId = section["ts_room_id"].ToString();
                var deviceId = section["device_id"].ToString();

                if (!string.IsNullOrEmpty(tsRoomId) && (Room?.Id != tsRoomId))
                {
                    if (isReconnection && deviceId != session.DeviceId)
                    {
                        // another device is locking the profile on reconnection
                        return new LockInfo(false, false);
                    }
                    int delayMs = 1000;
                    TimeSpan timeout = this.MultipleConnectionGracePeriodTime;
                    // With the default 10 s grace and 1000 ms delay this gives 10 iterations. A
                    // grace under one second gives 0, so no message is sent.
                    int numIterations = (int)timeout.TotalMilliseconds / delayMs;
                    var message = new Dictionary<string, string>()
                    {
                        {"from", section["player_name"].ToString()},
                        {"from_device", section["device_id"].ToString()},
                        {"from_pid", Process.GetCurrentProcess().Id.ToString()},
                        {"from_roomId", Room?.Id},
                        {"created", DateTime.UtcNow.ToISO8601()},
                        {"title", ""},
                        {"type", "multipleConnectionDetected"},
                        {"roomId", tsRoomId}
                    };

                    // Each post carries the holding room's id in "roomId". That room's
                    // InboxComponent_MultipleConnectionDetected matches it, releases the profile
                    // (clearing ts_room_id) and closes its connection, which is what ends this
                    // loop early.
                    for (int i = 0; i < numIterations; ++i)
                    {

                        message["iteration"] = i.ToString();

                        try
                        {
                            await session.GetService<MessagingService>()
                                .GetMessaging(MessagingTransportType.Gcm.ToString())
                                .PostMessage
                                (
                                    session.FedId,
                                    string.Empty,
                                    groupMsg: true,
                                    canReplyAll: false,
                                    once: true,
                                    ttl: default(TimeSpan),
                                    type: null,
                                    subtype: null,
                                    ephemeral: false,
                                    numToSend: null,
                                    message: message,
                                    token: ct,
                                    priority: false,
                                    logError: true
                                );
                        }
                        catch (OnlineRequestFailedException)
                        { }
                        ct.ThrowIfCancellationRequested();
                        await Task.Delay(delayMs, ct);
                        ct.ThrowIfCancellationRequested();

                        section = await GetServerSection(ct, session);

                        ct.ThrowIfCancellationRequested();

                        tsRoomId = section["ts_room_id"].ToString();

                        if (string.IsNullOrEmpty(tsRoomId))
                        {
                            break;
                        }
                    }
                }
                // sameRoom is true when the record already names this room, or when it was
                // released and ts_previous_room_id names this room. An example is a player who
                // left room R and reconnects to R.
                sameRoom = tsRoomId == Room?.Id || (string.IsNullOrEmpty(tsRoomId) && section["ts_previous_room_id"]?.ToString() == Room?.Id);
            }
            // Skips the write when the record already names this room. A null tsRoomId (no record)
            // differs from any non-null room id, so the lock gets written.
            if (Room?.Id != tsRoomId)
            {
                await SaveServerSection(ct, session, Room?.Id, playerName, session.DeviceId);
            }
            return new LockInfo(true, sameRoom);
        }

        /// <summary>
        /// One flag for the whole component. It is set once the profile and lock are released and
        /// cleared again by ResumeServer, so repeated release calls from the close, pause and
        /// multiple-connection paths do the work only once.
        /// </summary>
        bool ProfileReleased {get;set;}

        /// <summary>
        /// A GS never owns the lock. If the record is empty or names another room, this room no
        /// longer owns the profile: saving is disabled and nothing is written. Otherwise the
        /// profile is saved one last time, saving is disabled and the record is cleared. Every
        /// exception is swallowed, so callers that are closing connections are not interrupted.
        /// </summary>
        async Task SaveAndReleaseProfile(Connection connection, CancellationToken ct)
        {
            if (IsGS)
            {
                return;
            }
            try
            {
                if (!ProfileReleased)
                {
                    var profileComponent = World.GetProfileComponent(connection.FedId);

                    var section = await GetServerSection(ct, connection.Session);

                    if (section != null)
                    {
                        var tsRoomId = section["ts_room_id"].ToString();
                        if (string.IsNullOrEmpty(tsRoomId) || tsRoomId != Room.Id)
                        {
                            profileComponent.DisableSave();
                            return;
                        }
                    }

                    ProfileReleased = true;

                    if (profileComponent != null)
                    {
                        try
                        {
                            await profileComponent.SafetySaveProfileAsync(ct);
                        }
                        catch (Exception)
                        { }
                        profileComponent.DisableSave();
                    }
                    // The null room id makes SaveServerSection store this room as
                    // ts_previous_room_id.
                    await this.SaveServerSection(ct, connection.Session, null, null, null);
                    ct.ThrowIfCancellationRequested();
                }
            }
            catch (Exception)
            {
                // don't care
            }
        }

        // Async RPC used to handle the profile migration from a device to another
        [Remote(RemoteAttribute.Permission.Client | RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Server)]
        public async Task<String> SwitchPtrProfile(World world, string alias, string privateAlias, CancellationToken ct)
        {
            // When RemoteRequest says to invoke, the call goes through it with the same arguments
            // and its result is returned. Otherwise this side runs the lookup below.
            var remoteRequest = this.RemoteRequest(nameof(SwitchPtrProfile));
            if (remoteRequest.ShouldInvoke)
            {
                return (string)await remoteRequest.InvokeAsync(world, alias, privateAlias, ct);
            }

            try
            {
                var session = world.Authentication.Session;
                // Resolves the public alias to a credential, then reads that credential's stored
                // "_dhc.snapshot.PrivateAlias" field. Only when it equals the supplied private
                // alias is the credential returned as a string; every other outcome gives null.
                Credential credToImport = await session.LookupAlias(alias, ct);

                if (credToImport != null && credToImport.IsValid)
                {
                    using (var request = StorageApi.GetProfileRequest(session, credToImport, "storage", "_dhc.snapshot.PrivateAlias", null))
                    {
                        try
                        {
                            var response = await session.Federation.SendRequest(request, ct);
                            string credPrivateAlias = await response.Content.ReadAsStringAsync();

                            // The field comes back as a JSON string with its quotes, so "\"abc\""
                            // becomes abc before the comparison.
                            if (credPrivateAlias.Replace(@"""","") == privateAlias)
                            {
                                return (string)credToImport;
                            }
                        }
                        catch (OnlineRequestFailedException)
                        {
                            // the player has never played at the game before or the service is down
                        }
                    }
                }

            }
            catch (Exception)
            { }

            return null;
        }

        /// <summary>
        /// Runs when a client opens its session. It applies the client's debug preferences, takes
        /// the profile lock on a TS, loads the profile, and sets the developer and PTR flags. A TS
        /// then offers a return to the player's last game room, while a GS checks its own room. It
        /// ends with the social name sync, the CRM setting refresh and the age block check, and
        /// returns true only if a profile loaded.
        /// </summary>
        async Task<bool> GameHandshake(Connection connection, JObject request, JObject reply, CancellationToken ct)
        {
            reply["server_client_id"] = connection.Session.ClientId;
            GameDebugAppPreferenceComponent instance = null;
            JToken debugSettings;
            // "dap" carries debug settings that are copied into the application-wide preference
            // component, shared by every connection.
            if (request.TryGetValue("dap", out debugSettings))
            {
                instance = GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>();
                if (instance != null)
                {
                    instance.SyncFromJToken(debugSettings);
                }
            }
            // A client's PTR settings (a profile to import, the developer's rights) count only on a
            // server whose own data marks it a PTR one, as the client's data marks it.
            bool isPTRU = (instance?.IsPTRU ?? false) && TalrolinStream.Exists(System.IO.Path.Combine(GameApplication.Instance.DataPath, "PTRU"));


            var clientTime = new DateTime(request.Value<long>("localTime"));
            var timeDiff = clientTime - DateTime.UtcNow;

            // Only the presence of both keys counts; their values are not read.
            if (ServerType == "ts" && request.TryGetValue("CurrentLevelPath", out JToken currentLevelPath) && request.TryGetValue("CurrentLevelPathId", out JToken currentLevelPathId))
            {
                IsReconnectedClient = true;
            }
            else
            {
                IsReconnectedClient = false;
            }

            var storageService = connection.Session.GetService<StorageService>();

            var progressionMgr = World.Profile;
        
            GameObject profileGO = null;

            if (IsTS)
            {
                // A failed lock closes the connection with a MultipleConnectionException, which
                // ServerErrorPostProcess turns into the disconnect message with reconnection
                // disabled.
                var lockTime = await TakeProfileLock(ct, connection.Session, IsReconnectedClient);
                if (lockTime.HasLock == false)
                {
                    connection.CloseOnError(new MultipleConnectionException
                        (String.Format("Multiple connection detected for user {0}", connection.FedId)));
                    return false;
                }
            }

            try
            {
                // On a PTR server a client may import another credential's profile into its own
                // before loading.
                if (isPTRU && !string.IsNullOrEmpty(instance?.PTRUCredToImport))
                {
                    await progressionMgr?.ImportProfile(connection.Session, (Credential)instance.PTRUCredToImport, Credential.Me, false, ct);
                }
                profileGO = await progressionMgr?.LoadPlayerProfile(connection.Session, ct);
            }
            catch (InvalidProfileException e)
            {
                // The error goes back to the client with the channel re-established, and the
                // handshake fails.
                await connection.SendException(e, ct, shouldLog: true, shouldReEstablishChannel: true);
                return false;
            }

            if (profileGO != null)
            {
                // Only a TCP control socket yields an address. Otherwise ipAddress is null, and
                // both geolocation calls receive null.
                var remoteEndPoint = (connection.ControlChannel.Socket as ITcpSocket)?.RemoteEndPoint as IPEndPoint;

                IPAddress ipAddress = remoteEndPoint?.Address;
                PlayerProfileComponent playerProfile = profileGO.GetComponent<PlayerProfileComponent>();
                playerProfile.EnableProfileSave();
                // A TS client coming back from a multiplayer game reloads its profile so it sees
                // what the game server saved.
                if (IsTS && request.TryGetValue("IsInMultiplayerGame", out JToken isInMultiplayerGame) && (bool)isInMultiplayerGame)
                {
                    await playerProfile.ReloadProfileAsync(ct);
                }

                // A PTR server marks the profile PTR with the current PTR version and developer
                // rights. A PTR-marked profile on a normal server loses only the PTR mark.
                if (isPTRU)
                {
                    playerProfile.IsPTRU = true;
                    playerProfile.VersionPTRU = ProfileManagerComponent.CurrentVersionPTRU;
                    playerProfile.IsDeveloper = true;
                }
                else if(!isPTRU && playerProfile.IsPTRU)
                {
                    playerProfile.IsPTRU = false;
                }
                // Stored before CheckAccountMode, so GetProfile already works for the rest of the
                // handshake.
                playersProfiles[connection.FedId] = profileGO;

                playerProfile.AutoSave = true;
                await CheckAccountMode(ct, playerProfile, ipAddress);
                ct.ThrowIfCancellationRequested();
                if (IsTS)
                {
                    World.Synchronization.Register(playerProfile);

                    // A fresh connect, where IsReconnect is missing or false, lets the profile
                    // choose its level; the out value is not used here.
                    if (!request.TryGetValue("IsReconnect", out JToken isReconnect) || !(bool)isReconnect)
                    {
                        playerProfile.CheckLevelToLoad(out SynchronizationComponent.LevelInfo level);
                    }

                    if (playerProfile.IsDeveloper && instance != null)
                    {
                        // Splits fractional seconds. For example, 2.75 gives 2 s and (0.75 * 1000)
                        // = 750 ms, so ServerTransactionDelay becomes 2.750 s.
                        int serverTransactionDelaySeconds = (int)instance.ServerTransactionDelay;
                        int serverTransactionDelayMilliseconds = (int)((instance.ServerTransactionDelay - serverTransactionDelaySeconds) * 1000);
                        ServerTransactionDelay = new TimeSpan(0, 0, 0, serverTransactionDelaySeconds, serverTransactionDelayMilliseconds);
                        if (instance.ResetProfile)
                        {
                            await playerProfile.ResetProfile(ct);
                        }
                    }

                    // A profile that records both a server type and a room id was in a game room,
                    // and the player is offered a way back into it.
                    bool shouldReconnectToPreviousRoom = false;
                    // On client reconnection, we check/propose his last GS
                    if (!string.IsNullOrEmpty(playerProfile.CurrentServerType) && !string.IsNullOrEmpty(playerProfile.CurrentRoomId))
                    {
                        shouldReconnectToPreviousRoom = true;
                    }
                    if (shouldReconnectToPreviousRoom)
                    {
                        Room validRoom = null;
                        try
                        {
                            using (var linkedCt = CancellationTokenSource.CreateLinkedTokenSource(ct))
                            {
                                // The room lookup and the room info request share a 5 s cap. Any
                                // failure in this block, cancellation included, is caught and only
                                // leaves validRoom null.
                                var x = 5000;
                                linkedCt.CancelAfter(x);

                                validRoom = await FindRoom(playerProfile.CurrentServerType, playerProfile.CurrentRoomId, linkedCt.Token);
                                ct.ThrowIfCancellationRequested();      // global cancel

                                if (validRoom != null)
                                {
                                    var room = await GetRoomInfo(validRoom, linkedCt.Token);

                                    ct.ThrowIfCancellationRequested();
                                    // Only a room that is valid and not over is offered, together
                                    // with the player's room user and faction.
                                    if (room != null && !room.IsGameOver() && room.IsRoomValid())
                                    {
                                        reply["ReconnectToRoom"] = room.ToJObject();
                                        reply["RoomUser"] = playerProfile.CurrentRoomUser;
                                        reply["UserFaction"] = playerProfile.CurrentFaction;
                                    }
                                    else
                                    {
                                        validRoom = null;
                                    }
                                }
                            }
                        }
                        catch
                        {
  
                        }

                        if (validRoom == null)
                        {
                            // The local room ids get the "localServer" answer. Any other room is
                            // reported invalid with its game mode (MOBA when unknown), and the
                            // profile's current room is cleared.
                            if (playerProfile.CurrentRoomId == "localServer" || playerProfile.CurrentRoomId == "remote-room")
                            {
                                reply["ReconnectToRoom"] = "localServer";
                                reply["UserFaction"] = playerProfile.CurrentFaction;
                            }
                            else
                            {
                                reply["InvalidGSRoom"] = true;
                                reply["GSGameMode"] = playerProfile?.CurrentGameMode?.ToString() ?? GameMode.MOBA.ToString();
                                playerProfile.ResetCurrentRoom();
                            }
                        }
                    }
                }
                if (IsGS)
                {
                    // Developers can shorten bot filling waits on this server to 30, 20 and 10 by
                    // sending ReduceBotFillingWait; its value is not read.
                    if (playerProfile.IsDeveloper && request.TryGetValue("ReduceBotFillingWait", out JToken reduceBotFillingWait))
                    {
                        MOBADelayBeforeBotFilling.Clear();
                        MOBADelayBeforeBotFilling.Add(30);
                        MOBADelayBeforeBotFilling.Add(20);
                        MOBADelayBeforeBotFilling.Add(10);
                    }

                    World.GetGlobalComponent<MultiplayerComponent>().IsInBeginnerMode = Room?.IsBeginnerMode() ?? false;

                    if (Room != null)
                    {
                        // Players joining a finished or invalid room are told so, and their
                        // current room is cleared.
                        if (Room.IsGameOver() || !Room.IsRoomValid())
                        {
                            reply["InvalidGSRoom"] = true;
                            reply["GSGameMode"] = playerProfile.CurrentGameMode.ToString();
                            playerProfile.ResetCurrentRoom();
                        }
                    }
                }

                if (IsTS)
                {
                    // Set the Player name in social
                    try
                    {
                        // Copies the profile's social player name to the online social profile
                        // when the two differ, within 5 s. "Guest" is never pushed, and errors are
                        // ignored.
                        using (var playerNameUpdateCt = CancellationTokenSource.CreateLinkedTokenSource(ct))
                        {
                            var x = 5000;
                            playerNameUpdateCt.CancelAfter(new AsyncTimeout(x));
                            var socialProfile = await World.Social.GetUserComponentAsync<SocialProfileComponent>(connection.FedId, playerNameUpdateCt.Token);
                            if (socialProfile != null)
                            {
                                var onlineProfile = await socialProfile.GetSocialProfile(playerNameUpdateCt.Token, true);

                                var currentPlayerName = playerProfile.SocialPlayerName;

                                if (onlineProfile != null && onlineProfile.Name != currentPlayerName && currentPlayerName != "Guest")
                                {
                                    await socialProfile.UpdateSocialProfile(playerNameUpdateCt.Token, currentPlayerName);
                                }
                            }
                        }
                    }
                    catch {  }  
                }

                playerProfile.OnInit();

                // The CRM refresh runs only while region filtering or age blocking is on, and
                // never in the editor. Each setting keeps its current value when the client config
                // lacks it. The refresh can switch both flags off, which is why they are checked
                // again before geolocation.
                if (EnableRegionFilter || EnableAgeBlock)
                {
                    if (!MainLoop.IsEditor)
                    {

                        try
                        {

                            using (var linkedCt = CancellationTokenSource.CreateLinkedTokenSource(ct))
                            {
                                // 5000 ms on the Standalone platform, 1000 ms on any other.
                                var timeout = Ixtarex.Engine.PlatformInfo.CurrentPlatform == Ixtarex.Engine.PlatformInfo.PlatformType.Standalone ? 5000 : 1000;
                                linkedCt.CancelAfter(timeout);

                                var gamePS = GetComponent<CRMServerSettingsComponent>();
                                if (gamePS != null)
                                {
                                    JObject settings = await gamePS.GetGameParametersAsync(linkedCt.Token);
                                    JObject clientSettings = gamePS.GetClientConfig(connection.Session.ClientId);

                                    RegionsAllowed = clientSettings.SafeGetArray("RegionsAllowed", RegionsAllowed.ToArray()).ToList();
                                    EnableRegionFilter = clientSettings.SafeGetBool("EnableRegionFilter", EnableRegionFilter);
                                    AgeBlockRegions = clientSettings.SafeGetArray("AgeBlockRegions", AgeBlockRegions.ToArray()).ToList();
                                    EnableAgeBlock = clientSettings.SafeGetBool("EnableAgeBlock", EnableAgeBlock);
                                    ActionPhaseTimeoutMS = clientSettings.SafeGetInt("ActionPhaseTimeoutMS", ActionPhaseTimeoutMS);
                                    COOPChampionLookDuration = clientSettings.SafeGetInt("COOPChampionLookDuration", COOPChampionLookDuration);
                                    COOPChampionMaxUseCount = clientSettings.SafeGetInt("COOPChampionMaxUseCount", COOPChampionMaxUseCount);
                                    COOPConnectionDelay = clientSettings.SafeGetInt("COOPConnectionDelay", COOPConnectionDelay);
                                    MOBARoomCapacity = clientSettings.SafeGetInt("MOBARoomCapacity", MOBARoomCapacity);
                                    MOBAUseEloScore = clientSettings.SafeGetBool("MOBAUseEloScore", MOBAUseEloScore);
                                    MOBAEloMaxScoreRange = clientSettings.SafeGetInt("MOBAEloMaxScoreRange", MOBAEloMaxScoreRange);
                                    MOBADelayBeforeBotFilling = clientSettings.SafeGetArray("MOBADelayBeforeBotFilling", MOBADelayBeforeBotFilling.ToArray()).ToList();
                                    MOBABotEloScore = clientSettings.SafeGetInt("MOBABotEloScore", MOBABotEloScore);
                                    MOBAEloScoreCapReduction = clientSettings.SafeGetInt("MOBAEloScoreCapReduction", MOBAEloScoreCapReduction);
                                    GracePeriodBeforeWorldDestroy = clientSettings.SafeGetInt("GracePeriodBeforeWorldDestroy", GracePeriodBeforeWorldDestroy);
                                    KeepAliveIgnoreTimeout = clientSettings.SafeGetBool("KeepAliveIgnoreTimeout", KeepAliveIgnoreTimeout);
                                    KeepAliveMaxRetries = clientSettings.SafeGetInt("KeepAliveMaxRetries", KeepAliveMaxRetries);
                                    KeepAliveRecurrentDelayMilliseconds = clientSettings.SafeGetInt("KeepAliveRecurrentDelayMilliseconds", KeepAliveRecurrentDelayMilliseconds);
                                    LoadingKeepAliveMaxRetries = clientSettings.SafeGetInt("LoadingKeepAliveMaxRetries", LoadingKeepAliveMaxRetries);
                                    LoadingKeepAliveRecurrentDelayMilliseconds = clientSettings.SafeGetInt("LoadingKeepAliveRecurrentDelayMilliseconds", LoadingKeepAliveRecurrentDelayMilliseconds);
                                    WarnUponPingRetryCount = clientSettings.SafeGetInt("WarnUponPingRetryCount", WarnUponPingRetryCount);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (EnableRegionFilter || EnableAgeBlock)
                    {
                        // Region stays "" when the 2 s lookup fails, so the age block depends on a
                        // region the lookup actually returned.
                        string region = "";

                        try
                        {
                            using (var linkedCt = CancellationTokenSource.CreateLinkedTokenSource(ct))
                            {
                                linkedCt.CancelAfter(2000);
                                region = await geolocalization.GetRegion(ipAddress, linkedCt.Token);
                            }
                        }
                        catch (Exception)
                        {
                            // ignore SLG error
                        }

                        // Matching ignores case, so "de" matches "DE".
                        if (EnableAgeBlock && AgeBlockRegions.Contains(region, StringComparer.OrdinalIgnoreCase))
                        {
                            playerProfile.ShowAgeBlock = true;
                        }
                    }
                }
                 
            }

            return profileGO != null;
        }
        /// <summary>
        /// Returns null for an empty id, on any lookup failure or cancellation, and for a found
        /// room that is not valid. It opens a game server session first if there is none. Rooms are
        /// filtered by id and limited to one result.
        /// </summary>
        public override async Task<Room> FindRoom (string serverType, string roomId, CancellationToken ct)
        {
            Room room = null;

            if (string.IsNullOrEmpty(roomId))
            {
                return room;
            }

            try
            {
                if (World.Authentication.Session == null)
                {
                    await World.Authentication.OpenGameServerSession(ct);
                    ct.ThrowIfCancellationRequested();
                }

                var filter = new Dictionary<string, object>();
                filter.Add("id", new RoomFilter(roomId));
                List<Room> rooms = null;

                // Coop and Moba are local but filtered by roomId, ts are remote, gs are local and filtered by id
                if (ServerManager.LocalServer && roomId.Contains("LocalAnubis"))
                {
                    // A LocalAnubis room is looked up on the local finder host. The port comes
                    // from the client link whose id equals the server type, falling back to the
                    // finder's public port.
                    var mobaPort = LocalAnubisManager.Finder.PublicPort;
                    var localAnubisClientLink = World.Client.Links.Where(x => x.Id == serverType)?.FirstOrDefault();
                    if (localAnubisClientLink != null)
                    {
                        mobaPort = localAnubisClientLink.Settings.LocalAnubisFinderPort;
                    }
                    rooms = await World.Authentication.Session.GetService<MatchmakerService>().FindRooms(serverType
                            , filter
                            , 1
                            , ct
                            , LocalAnubisManager.Finder.PublicHost
                            , mobaPort
                            );
                }
                else
                {
                    rooms = await World.Authentication.Session.GetService<MatchmakerService>().FindRooms(serverType

                            , filter
                            , 1
                            , ct
                            , null /* public host */
                            , null /* public port */
                            );
                }
                ct.ThrowIfCancellationRequested();
                // Only the first match is kept; the request already asked for at most one.
                room = rooms?.FirstOrDefault();
            }
            catch (OperationCanceledException)
            { }
            catch (Exception)
            { }

            if (room == null)
            {
                return null;
            }

            if (!room.IsValid)
            {
                return null;
            }

            return room;
        }

        /// <summary>
        /// Reads "-Difficulty value" from the command line. The flag must not be the first
        /// argument, and the next argument must exist, not start with "-", and parse as Difficulty;
        /// for example [game, -Difficulty, X] applies X when X parses. The level then comes from
        /// the -Level argument file, or else from the room's game mode list.
        /// </summary>
        protected async override Task<LevelArguments> GetStartLevelArguments(CancellationToken ct)
        {
            var diff = Ixtarex.Util.MoreLinq.IndexOf(GameApplication.Instance.Args.Args, "-Difficulty");
            if (diff >0)
            {
                diff++;
                if (GameApplication.Instance.Args.Args.Length > diff  && !GameApplication.Instance.Args.Args[diff].StartsWith("-") && Enum.TryParse(GameApplication.Instance.Args.Args[diff], out Difficulty difficulty))
                {
                    World.GetGlobalComponent<DifficultyComponent>().Difficulty = difficulty;
                }
            }

            LevelArguments level = null;
            if (!string.IsNullOrEmpty(GameApplication.Instance.Args.Level))
            {
                level = LevelArguments.FromFile(GameApplication.Instance.Args.Level);
            }
            else
            {											  
                // Default level list when there is no room. With a room, the first GameModeLevel
                // matching its mode supplies the paths.
                var levels = new List<string>() { "Scenes/moba/moba_online.level" };
                var levelToLoad = Room.GetDebugLevelIndex();
                if (Room != null)
                {
                    levels = LevelToLoadPerGameMode.Where(LevelInfo).FirstOrDefault().LevelsPath ?? levels;
                    // COOP rooms also set the world difficulty from the room.
                    if (Room.GameMode() == GameMode.COOP)
                    {
                        World.GetGlobalComponent<DifficultyComponent>().Difficulty = Room.GameModeDifficulty();
                    }
                }
                
                bool LevelInfo(GameModeLevel x)
                {
                    return x.GameMode == Room.GameMode();
                }
                // An out-of-range debug index falls back to 0, so index 3 with two paths loads
                // levels[0].
                levelToLoad = levelToLoad >= levels.Count ? 0 : levelToLoad;
                level = LevelArguments.FromFile(levels[levelToLoad]);
            }
            
            return await Task.FromResult(level);
        }
        /// <summary>
        /// Subscribes to multiple-connection notices; OnStop detaches the same handler.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            var inboxComponent = World.EnumerateActiveComponents<InboxComponent>().FirstOrDefault();

            if (inboxComponent != null)
            {
                inboxComponent.MultipleConnectionDetected += InboxComponent_MultipleConnectionDetected;
            }

        }

        /// <summary>
        /// Counterpart of TakeProfileLock's loop. When the notice names this room, the player's
        /// profile is released in the background and the connection is closed with a
        /// MultipleConnectionException. Notices for other rooms are ignored.
        /// </summary>
        void InboxComponent_MultipleConnectionDetected(object sender, JObject additionalData)
        {
            if (Room != null && string.Compare(additionalData.SafeGetString("roomId"), Room.Id) == 0)
            {
                var sessionFedId = (sender as MessagingTransport)?.Session?.FedId;
                // Without a session credential, default(Credential) is what gets looked up.
                var fedId = sessionFedId ?? default(Credential);
                var connection = Connections.ByFedId(fedId);
                if (connection != null)
                {
                    MoreAsync.FireAndForgetTask(SaveAndReleaseProfile(connection, CancellationToken.None));
                    using (var context = GameApplication.Instance.Context.Scope())
                    {
                        connection?.CloseOnError
                        (
                            new MultipleConnectionException(string.Format("Multiple connection detected for user {0}", fedId))
                        );
                    }
                }
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            var inboxComponent = World.EnumerateActiveComponents<InboxComponent>().FirstOrDefault();

            if (inboxComponent != null)
            {
                inboxComponent.MultipleConnectionDetected -= InboxComponent_MultipleConnectionDetected;
            }

        }

        /// <summary>
        /// Lets OnUpdate attach the throttle handler once, on the first update where EnetSocket
        /// exists, and tells OnDestroy whether to detach it.
        /// </summary>
        bool isEnetSocketConnectedEventEnabled = false;
        public override void OnUpdate()
        {
            if (EnetSocket != null && !isEnetSocketConnectedEventEnabled)
            {
                isEnetSocketConnectedEventEnabled = true;
                EnetSocket.Connected += EnetSocket_Connected;
            }
            base.OnUpdate();
        }
        public CRMServerSettingsComponent CrmSettings;

        /// <summary>
        /// Makes sure an enabled component has a CRMServerSettingsComponent, reusing one already on
        /// the object or adding one. GameHandshake reads client settings through it.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            if (Enabled)
            {
                CrmSettings = GetComponent<CRMServerSettingsComponent>() ?? GameObject.AddComponent<CRMServerSettingsComponent>();
            }
        }
        

        public void TriggerServerCrashNative()
        {
            MainLoop.Start(20); // Exception in native code
        }

        public void TriggerServerCrashManaged()
        {
            RoomExtension.GameModeDifficulty(null);
        }

        /// <summary>
        /// Fire-and-forget wrapper. UpdateRoomTask awaits the same update instead, so its callers
        /// can observe completion and errors.
        /// </summary>
        public void UpdateRoom (Dictionary<string,object> roominfo)
        {
       
            MoreAsync.FireAndForgetTask(UpdateRoom(roominfo, CancellationToken));
        }
        public async Task UpdateRoomTask(Dictionary<string,object> roominfo)
        {
            await UpdateRoom(roominfo, CancellationToken);
        }
        /// <summary>
        /// Champion ids from the default rotation, in list order.
        /// </summary>
        public List<string> GetChampionsInRotation()
        {
            return DefaultChampionRotation.Select(x => x.ChampionId).ToList();
        }
        /// <summary>
        /// List.Find returns null when no entry has that id.
        /// </summary>
        public ChampionRotationInfo GetChampionByHeroId(string heroId)
        {
            return DefaultChampionRotation.Find(x => x.ChampionId == heroId);
        }
        /// <summary>
        /// Kicks each credential in turn through the current room's lobby. A failure or a
        /// cancellation stops the loop silently, leaving the remaining players unkicked. Nothing
        /// happens when there is no room.
        /// </summary>
        public async Task KickPlayers(List<string> credentials, CancellationToken ct)
        {
            try
            {
                if (Room != null)
                {
                    foreach (var cred in credentials)
                    {
                        await World.Authentication.Session.GetService<HttpLobby>().KickUser(Room.Id, cred, ct, Room.LobbyHost, Room.LobbyHttpPort, Room.IsLocal);
                        ct.ThrowIfCancellationRequested();
                    }

                }
            }
            catch (OperationCanceledException)
            { }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Saves the profile, runs automatch for the session and puts the room into reply["room"]
        /// as JSON. Any exception yields false.
        /// </summary>
        protected override async Task<bool> Automatch(Connection connection, JObject args, JObject reply, CancellationToken ct)
        {
            try
            {
                await SaveProfile(connection, ct);
                var room = await World.Matchmaking.DoAutomatch(connection.Session, args, ct);
                ct.ThrowIfCancellationRequested();

                reply["room"] = room.ToJObject();
                return true;
            }
            catch (Exception)
            { }
            return false;
        }

        /// <summary>
        /// Sets _gameOver to 1 on the current room; with no room, nothing is sent.
        /// </summary>
        public async Task CloseRoomAfterGameOver(CancellationToken ct)
        {
            if (Room != null)
            {
                var roomupdate = new Dictionary<string, object>();
                roomupdate["_gameOver"] = 1;
                await UpdateRoom(roomupdate, ct);
                ct.ThrowIfCancellationRequested();
            }
        }
        /// <summary>
        /// Writes _isValid as 1 or 0. OnConnectionAdded sets it back to 1 when a player joins an
        /// invalid room, and SetRoomInvalidAfterDelayTask sets 0 once the grace period passes.
        /// </summary>
        public async Task SetRoomValidState(CancellationToken ct, bool isValid)
        {
            if (Room != null)
            {
                var roomupdate = new Dictionary<string, object>();
                roomupdate["_isValid"] = isValid ? 1 : 0;
                await UpdateRoom(roomupdate, ct);
                ct.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// A GS whose last connection closed starts the invalidation timer instead of the base
        /// behaviour, unless timeouts are disabled by argument. Other servers keep the base
        /// behaviour.
        /// </summary>
        protected override void OnEmptyConnections()
        {
            if (ServerType == "gs")
            {
                if (!GameApplication.Instance.Args.DisableTimeout)
                {
                    using (var context = GameApplication.Instance.Context.Scope())
                    {
                        MoreAsync.FireAndForgetTask(setRoomInvalidAfterDelayTask.RunTask(() =>
                        {
                            return SetRoomInvalidAfterDelayTask(TimeSpan.FromSeconds(GracePeriodBeforeInvalidRoom), CancellationToken);
                        }));
                    }
                }
            }
            else
            {
                base.OnEmptyConnections();
            }
        }


        /// <summary>
        /// Waits the delay on a token linked to ct, which OnConnectionAdded can cancel. If the wait
        /// completes uncancelled, the room is marked invalid and the world destroy step is
        /// scheduled with GracePeriodBeforeWorldDestroy seconds. A cancelled wait throws out of
        /// Task.Delay, and the finally clears the source in every case.
        /// </summary>
        protected async Task SetRoomInvalidAfterDelayTask(TimeSpan delay, CancellationToken ct)
        {
            setRoomInvalidCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct);
            try
            {
                await Task.Delay(delay, setRoomInvalidCancellationTokenSource.Token);

                // The null-coalescing treats a cleared source as cancelled.
                if (!(setRoomInvalidCancellationTokenSource?.IsCancellationRequested ?? true))
                {
                    MoreAsync.FireAndForgetTask(SetRoomValidState(CancellationToken, false));
                    using (var context = GameApplication.Instance.Context.Scope())
                    {
                        MoreAsync.FireAndForgetTask(destroyEmptyWorldAfterDelayTask.RunTask(async () =>
                        {
                            await DestroyEmptyWorldAfterDelay(TimeSpan.FromSeconds(GracePeriodBeforeWorldDestroy), CancellationToken);
                        }));
                    }
                }
            }
            finally
            {
                setRoomInvalidCancellationTokenSource = null;
            }
        }
    }
}
