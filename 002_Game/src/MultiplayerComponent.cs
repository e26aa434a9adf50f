/*
 * Coordinates a multiplayer match on both server and client: it keeps the roster of player
 * components, follows server connections and client link events, computes the match clock, and
 * records which team wins when a core is destroyed. OnCreate caches the gameplay component and
 * game database. OnStart hooks the world, server, client, tower, fight and synchronization events,
 * but only when the component is enabled; the scene-loaded handler is attached either way. Routed
 * player creation and destruction events keep the player list current. The synchronization
 * handlers switch CanProcessSynchronizationPacket on after the first processed frame and off when
 * the gameplay link drops. StartCountdown gathers per-team bot, human and level counts into
 * StartGSMatchMakingEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Util;
using Ixtarex.Sequences;

using Newtonsoft.Json;
using System.Threading;
using Ixtarex.OnlinePlatform;
using Ixtarex.Logs;
using Ixtarex.Aspects;
using Connection = Ixtarex.Engine.Connection;

namespace Game
{
    /// <summary>
    /// Defines a component that controls multiplayer game
    /// </summary>
    [Scriptable]
    [Component("Multiplayer/Multiplayer", false)]
    [AutoGenerateBinder]
    public partial class MultiplayerComponent : Component, IFastAccess
    {
        /// <summary>
        /// The time at which the current lobby state ends
        /// </summary>
        public DateTime CurrentLobbyStateEndTime;

        /// <summary>
        /// The current wait for player count
        /// </summary>
        private int currentWaitForPlayerCount;

        /// <summary>
        /// The bot fake names
        /// </summary>
        private List<string> BotFakeNames = new List<string>();

        /// <summary>
        /// Indicates if a debug MOBA level is used
        /// </summary>
        private bool UsingDebugMobaLevel;

        /// <summary>
        /// Indicates if the win has been sent
        /// </summary>
        private bool wonSent;

        /// <summary>
        /// The winning team index
        /// </summary>
        private int winningTeam;

        /// <summary>
        /// The winning faction component that reach the win status for next level
        /// </summary>
        public FactionComponent WinningFaction;

        /// <summary>
        /// Timer used for computing 'ping' time.
        /// </summary>
        private float pingTimer = 0.0f;
        
        /// <summary>
        /// The previous ping time
        /// </summary>
        private DateTime previousPingTime;

        /// <summary>
        /// The ping value
        /// </summary>
        private int pingValue;

        /// <summary>
        /// The ping samples
        /// </summary>
        private int[] pingSamples;

        /// <summary>
        /// The ping sample index
        /// </summary>
        private int pingSampleIndex;

        /// <summary>
        /// Indicates if the local player if the current character has been spawned - server only and other players
        /// </summary>
        private bool isChampionSpawned = false;

        /// <summary>
        /// Indicates if the local player started the client level
        /// </summary>
        private bool trackClientStart = false;
        
        /// <summary>
        /// Indicates if the local player ended the client level
        /// </summary>
        private bool trackClientEnd = false;

        /// <summary>
        /// Indicates if the current character is a reconnecting client
        /// </summary>
        private bool isReconnect = false;

        /// <summary>
        /// Indicates if the character of the local player has been requested
        /// </summary>
        private bool myCharacterRequested;

        /// <summary>
        /// The game database
        /// </summary>
        private GameDatabase gameDatabase;

        /// <summary>
        /// The multiplayer synchronization component
        /// </summary>
        private MOBASynchronizationComponent multiSync;

        /// <summary>
        /// The fight manager
        /// </summary>
        private FightManagerComponent fightManager;

        /// <summary>
        /// The MOBA data component
        /// </summary>
        private MOBADataComponent mobaData;

        /// <summary>
        /// The gameplay component
        /// </summary>
        private GameplayComponent gameplayComp;

        /// <summary>
        /// The matchmaking component
        /// </summary>
        private GameMatchmakingComponent matchmakingComp;

        /// <summary>
        /// The time the last synchronization packet was received
        /// </summary>
        private DateTime lastSyncPacketReceived;

        /// <summary>
        /// The cancellation source for the pending waiting for players state change
        /// </summary>
        private CancellationTokenSource pendingWaitingForPlayersStateChangeTokenSource;

        private bool isRollingBackToWaitingForPlayers;

        private bool isForcePreStartPending;

        private bool isFinalisingMatchmaking;

        private bool isMatchmakingFinalised;

        private bool startMatchWarningTriggered;

        private bool isBroadcastingStartMatchError;

        /// <summary>
        /// Gets the heroes usable in the current game mode, indexed by ID.
        /// </summary>
        /// <value>
        /// The map of heroes indexed by ID
        /// </value>
        private Dictionary<string, string> MOBAHeroID_StringValues
        {
            // Builds a new dictionary on every read, so callers get a fresh snapshot that reflects
            // the current game mode.
            get
            {
                // With no game database the result is an empty dictionary instead of an exception,
                // so hero lookups before OnCreate simply find nothing.
                if (gameDatabase != null)
                {
                    IEnumerable<HeroData> valid = gameDatabase.Heroes;

                    // MOBA mode keeps only MOBA-compatible heroes. Every other mode keeps heroes
                    // that can be used in combat and can also be acquired.
                    if(gameplayComp.GameMode == GameMode.MOBA)
                    {
                        valid = valid.Where(x => x.MOBACompatible);
                    }
                    else
                    {
                        valid = valid.Where(x => x.CanBeUsedInCombat && x.CanBeAcquired);
                    }

                    // Key and value are both the HeroID, sorted by ID. If two heroes share a
                    // HeroID, ToDictionary throws an ArgumentException.
                    return valid
                        .OrderBy(x => x.HeroID)
                        .ToDictionary(
                            x => x.HeroID,
                            x => x.HeroID);
                }
                else
                {
                    return new Dictionary<string, string>();
                }
            }
        }

        #region OnPlayerReady

        /// <summary>
        /// Occurs when all players of the game have joined.
        /// </summary>
        public event EventHandler OnPlayerReady;

        #endregion

        #region OnAllPlayersRunning

        /// <summary>
        /// Occurs when all players of the game are running the game.
        /// </summary>
        public event EventHandler OnAllPlayersRunning;

        #endregion

        #region OnLevelLoaded

        /// <summary>
        /// Occurs when the game level is loaded and multiplayer is allowed to start the game.
        /// </summary>
        [Scriptable]
        public event EventHandler OnLevelLoaded;

        #endregion

        #region OnStartMultiplayerGame

        /// <summary>
        /// Occurs when the multiplayer game is about to start.
        /// </summary>
        [Scriptable]
        public event EventHandler OnStartMultiplayerGame;

        #endregion


        #region OnClientReconnection

        /// <summary>
        /// Occurs when the multiplayer client has reconnected.
        /// </summary>
        [Scriptable]
        public event EventHandler OnClientReconnection;

        #endregion

        #region OnPreStartMultiplayerGame

        /// <summary>
        /// Occurs when the multiplayer game is PreStarted.
        /// </summary>
        [Scriptable]
        public event EventHandler OnPreStartMultiplayerGame;

        #endregion


        #region OnEndMultiplayerGame

        /// <summary>
        /// Occurs when the multiplayer game has ended.
        /// </summary>
        [Scriptable]
        public event EventHandler OnEndMultiplayerGame;

        #endregion

        #region OnCountdown

        /// <summary>
        /// Occurs for each countdown tick.
        /// </summary>
        [Scriptable]
        public event EventHandler<CountdownUpdateEvent> OnCountdownUpdate;

        #endregion

        /// <summary>
        /// Occurs when the client has entered beginner mode.
        /// </summary>
        public event EventHandler OnEnterMobaBeginnerMode;

        #region OnGenericMultiplayerEvent

        /// <summary>
        /// Occurs each time a generic multiplayer message is received from server.
        /// </summary>
        [Scriptable]
        public event EventHandler<GenericMessageEvent> OnGenericMultiplayerEvent;

        #endregion

        /// <summary>
        /// Occurs when [player activity state changed event].
        /// </summary>
        public event EventHandler<PlayerActivityState> OnPlayerActivityStateChangedEvent;

        /// <summary>
        /// Occurs when an initial synchronization is requested.
        /// </summary>
        public event Action<InitialSyncronizationType, RemoteSource> InitialSynchronizationRequested;

        /// <summary>
        /// Occurs when the first multiplayer synchronization frame has been processed.
        /// </summary>
        public event EventHandler OnMultiplayerFirstFrameProcessed;

        /// <summary>
        /// Occurs when the client starts reconnecting to the multiplayer server.
        /// </summary>
        public event EventHandler OnMultiplayerServerStartReconnection;


        /// <summary>
        /// Gets the current game mode.
        /// </summary>
        /// <returns>The current game mode.</returns>
        public GameMode GetGameMode()
        {
            // Reads the gameplay component cached in OnCreate, so it needs OnCreate to have run
            // first.
            return gameplayComp.GameMode;
        }

        /// <summary>
        /// Gets a random hero's id.
        /// </summary>
        /// <returns>The id.</returns>
        public string GetRandomMobaHeroId()
        {
            // Picks from the filtered hero set built by MOBAHeroID_StringValues, so the result
            // follows the current game mode's filter.
            return MOBAHeroID_StringValues.RandomElement().Value;
        }

        /// <summary>
        /// Gets the list of teams in the arena.
        /// </summary>
        /// <value>The list of teams.</value>
        public List<FactionComponent> Factions { get; set; }

        #region Teams and player count

        /// <summary>
        /// Gets the total number of players from all factions.
        /// </summary>
        /// <value>
        /// The total number of players.
        /// </value>
        public int TotalNumberOfPlayers
        {
            get
            {
                // Sums the configured size of every team in MultiplayerTeamsInfo. For example,
                // teams of 5 and 5 give 10, whether or not those seats are filled.
                return this.MultiplayerTeamsInfo.Sum(item => item.NumberOfPlayers);
            }
        }


        /// <summary>
        /// Gets a value indicating whether this instance is game full.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is game full; otherwise, <c>false</c>.
        /// </value>
        public bool IsGameFull
        {
            // Compares the configured capacity with the current entries in Players, which can
            // include bots. So two teams of 3 with 4 humans and 2 bots count as full.
            get { return TotalNumberOfPlayers == this.Players.Count(); }
        }
        #endregion

        public bool UseVisionRangeForVisibility { get; set; }

        #region IsGameStarted

        /// <summary>
        /// Gets a value indicating whether the current multiplayer game is started.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is game started; otherwise, <c>false</c>.
        /// </value>
        [Ixtarex.Templates.TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public bool IsGameStarted { get; private set; }

        public bool IsPreGameStarted { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the current single player game is finished.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is game finished; otherwise, <c>false</c>.
        /// </value>
        [Ixtarex.Templates.TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public bool IsGameFinished { get; private set; }

        public bool IsInBeginnerMode { get; set; }

        #endregion

        [FileName("All", "*.tx")]
        public string COOPReviveSkillTemplate { get; set; }

        /// <summary>
        /// When true, OnStart disables the MOBA synchronization component.
        /// </summary>
        public bool SimulateOnline { get; set; }

        #region PingValue
        /// <summary>
        /// Gets the ping value 
        /// </summary>
        /// <value>
        /// The ping value.
        /// </value>
        public int PingValue
        {
            // Returns the stored ping value. This getter does not compute it.
            get { return pingValue; }
        }
        #endregion

        #region LatencyConditionValue

        /// <summary>
        /// Gets the latency condition that is currently set.
        /// </summary>
        public LatencyCondition LatencyConditionValue
        {
            get;
            private set;
        }

        #endregion

        #region MyPlayer

        /// <summary>
        /// Gets the player that is represented by the current machine.
        /// This point to a character that is controlled by the current machine.
        /// </summary>
        /// <value>
        /// My player.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public PlayerComponent MyPlayer { get; private set; }

        #endregion



        /// <summary>
        /// Gets or sets the available hero names list.
        /// </summary>
        /// <value>
        /// The available hero names list.
        /// </value>
        public List<string> AvailableHeroesUniqueId { get; set; }

        #region OwnCharacter

        /// <summary>
        /// Gets a value indicating whether this multiplayer game client own control on the character.
        /// </summary>
        /// <value>
        /// <c>true</c> if [own character]; otherwise, <c>false</c>.
        /// </value>
        public bool OwnCharacter
        {
            get
            {
                // Any world that is not the server owns its character, so every client reports
                // true and the server reports false.
                return !World.IsServer();
            }
        }

        #endregion
        #region Time management
        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        [Ixtarex.Templates.TemplateIgnore(true)]
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// Gets the end time.
        /// </summary>
        /// <value>
        /// The end time.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        [Ixtarex.Templates.TemplateIgnore(true)]
        public DateTime EndTime { get; private set; }


        /// <summary>
        /// Gets or sets the offet time.
        /// </summary>
        /// <value>
        /// The offet time.
        /// </value>
        private Time OffetTime { get; set; }


        /// <summary>
        /// Gets the game time.
        /// </summary>
        /// <value>
        /// The game time.
        /// </value>
        public Time GameTime
        {
            get 
            {
                // Before the game starts the clock reads zero. After it finishes the clock freezes
                // at EndTime minus StartTime. Otherwise it runs from the current UTC time. In both
                // running cases OffetTime is added: started 90 s ago with a 10 s offset gives 100
                // s.
                if (!IsGameStarted)
                    return Time.Zero;
                else if (IsGameFinished == true)
                    return Time.FromSeconds((float)(EndTime - StartTime).TotalSeconds) + OffetTime;
                else
                    return Time.FromSeconds((float)(DateTime.UtcNow - StartTime).TotalSeconds) + OffetTime; 
            }
        }

        public int CountdownBeforeStartingMS { get; set; }
        #endregion

        /// <summary>
        /// Gets my character.
        /// </summary>
        /// <value>
        /// My character.
        /// </value>
        public GameObject MyCharacter
        {
            get;
            private set;
        }

        /// <summary>
        /// specifies if the current room can be teleported to
        /// used when we need to block players from teleporting
        /// e.g. some ones is already joining
        /// </summary>
        public bool IsJoinableOverride
        {
            get
            {
                // True only while the matchmaking lobby is in PendingWaitingForPlayers. With no
                // matchmaking component the null-conditional comparison yields false.
                return matchmakingComp?.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.PendingWaitingForPlayers;
            }
        }


        #region GetPlayer
        /// <summary>
        /// Gets the player associated to the specified character gameobject.
        /// </summary>
        /// <param name="character">The character.</param>
        /// <returns>The player associated with the specified character.</returns>
        public PlayerComponent GetPlayer(GameObject character)
        {
			// Returns the first player whose CharacterObject matches the given character, or null
			// when none does.
			return this.Players.FirstOrDefault(x => x.CharacterObject == character);
        }

        /// <summary>
        /// Gets the player corresponding to the specified player profile component.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>The player associated with the specified profile.</returns>
        public PlayerComponent GetPlayer(PlayerProfileComponent profile)
        {
            // Matches by reference on the profile component and returns null when no player holds
            // it.
            return this.Players.FirstOrDefault(x => x.Profile == profile);
        }

        /// <summary>
        /// Gets the player corresponding to the specified credential.
        /// </summary>
        /// <param name="fedId">The credential.</param>
        /// <returns>The player associated with the specified credential.</returns>
        public PlayerComponent GetPlayer(Credential fedId)
        {
            // Both credentials are converted to strings before comparing, so two distinct
            // Credential instances match when their string forms are equal.
            return this.Players.FirstOrDefault(x => (string)x.FedId == (string)fedId);
        }
        #endregion

        #region PlayersGameObjectContainer
        /// <summary>
        /// The 'Players' GameObject is a container for PlayerComponents. This is mostly to keep a level clean.
        /// </summary>
        /// <value>
        /// The players game object container.
        /// </value>
        public GameObject PlayersGameObjectContainer { get; private set; }
        #endregion

        #region Players

        /// <summary>
        /// Gets list of currently connected List. It may also contain bot players.
        /// </summary>
        /// <value>
        /// The players.
        /// </value>
        public IEnumerable<PlayerComponent> Players
        {
            get
            {
                // Returns the backing list that OnPlayerCreated and OnPlayerDestroyed maintain.
                return players;
            }
        }

        /// <summary>
        /// Gets list of currently connected human List.
        /// </summary>
        /// <value>
        /// The players.
        /// </value>
        public IEnumerable<PlayerComponent> ConnectedPlayers
        {
            get
            {
                // A player whose Connection is null counts as not connected. A null Players
                // sequence yields an empty sequence instead of null.
                return Players?.Where(x => x.Connection?.IsConnected ?? false) ?? Enumerable.Empty<PlayerComponent>();
            }
        }

        /// <summary>
        /// Gets a list of currently connected bot players.
        /// </summary>
        /// <value>
        /// The players.
        /// </value>
        public IEnumerable<PlayerComponent> BotPlayers
        {
            get
            {
                // Keeps the players whose IsBot flag is set.
                return Players?.Where(x => x.IsBot) ?? Enumerable.Empty<PlayerComponent>();
            }
        }
        #endregion

        /// <summary>
        /// Gets the time left to respawn.
        /// </summary>
        /// <param name="character">The character gameobject.</param>
        /// <returns>The remaining time before respawn</returns>
        /// <remarks>If respawn time was not found, it returns TimeZero.</remarks>
        public Time GetRemainingTimeBeforeRespawn(GameObject character)
        {
            // Finds the respawn entry for this character and subtracts the current GameTime from
            // its third item, the respawn time. With no matching entry the null-conditional chain
            // yields null and Time.Zero is returned.
            return toRespawn.FirstOrDefault(x => x.Item1.CharacterObject == character)?.Item3 - GameTime ?? Time.Zero;
        }

        #region OnTrackCharacterDeathEvent

        /// <summary>
        /// Occurs when [on track character death event].
        /// </summary>
        public event EventHandler<GameInteractionEventArgs> OnTrackCharacterDeathEvent;

        #endregion

        #region OnTrackProgressionDeathEvent

        /// <summary>
        /// Occurs when a character killed a tower or jungle boss is killed
        /// </summary>
        public event EventHandler<GameInteractionEventArgs> OnTrackProgressionDeathEvent;
        /// <summary>
        /// Handles both tower deaths and jungle boss deaths, which OnStart subscribes. It resolves
        /// a room id, updates the winning team when a core dies, then raises
        /// OnTrackProgressionDeathEvent.
        /// </summary>
        void OnTrackProgressionDeath(object sender, CharacterComponent.TrackProgressionDeathEventArgs args)
        {
            GameServerComponent gs = World.Server as GameServerComponent;

            // Prefers the live server room id. When there is no game server or room, it falls back
            // to the id generated by StartCountdown.
            string roomId = "";
            if (gs != null && gs.Room != null)
            {
                roomId = gs.Room.Id;
            }

            if (roomId == "")
            {
                roomId = this.backupRoomId;
            }
            // Name checks are case-insensitive through ToUpper. A killed object named "Core_Team2"
            // makes team 0 ("Player") the winner. Any other core name, such as "Core_Team1", makes
            // team 1 ("Enemy") the winner. Deaths of objects without "CORE" in the name leave the
            // winner unchanged.
            if(args.Killed.GameObject.Name.ToUpper().Contains("CORE"))
            {
                if (args.Killed.GameObject.Name.ToUpper().Contains("TEAM2"))
                {
                    this.winningTeam = 0;
                    this.winningTeamName = "Player";
                }
                else
                {
                    this.winningTeam = 1;
                    this.winningTeamName = "Enemy";
                }
            }

            // The event arguments carry the full player list, this client's id, the resolved room
            // id and the current game time at the moment of the kill.
            var mobaGameInteractionEventArgs = new GameInteractionEventArgs(args.Attacker, args.Killed, this.Players, GameApplication.Instance.ClientId, roomId, this.GameTime);
            OnTrackProgressionDeathEvent?.Invoke(this, mobaGameInteractionEventArgs);
        }


        #region OnTrackProgressionDisconnectEvent

        public event EventHandler<GameInteractionEventArgs> OnTrackProgressionDisconnectEvent;
        #endregion

        #endregion
        protected override void OnCreate()
        {
            // Caches lookups that other members read before OnStart runs, such as GetGameMode and
            // the hero list.
            base.OnCreate();
            gameplayComp = this.World.GetGlobalComponent<GameplayComponent>();
            gameDatabase = this.World.GetGameDatabase();
        }


        public override void OnStart()
        {
            base.OnStart();
            // Subscribed before the Enabled check, so level-load handling and its message-receiver
            // reset still happen on a disabled component.
            this.World.LoadedScene += World_LoadedScene;

            // A disabled component stops here and attaches none of the multiplayer, connection or
            // fight handlers below.
            if (!this.Enabled)
            {
                return;
            }
                
            multiSync = this.World.LevelComponents.GetComponent<MOBASynchronizationComponent>();
            // Simulated online play runs with the MOBA synchronization component turned off.
            this.multiSync.Enabled = !this.SimulateOnline;

            mobaData = this.World.GetGlobalComponent<MOBADataComponent>();
            matchmakingComp = this.World.GetGlobalComponent<GameMatchmakingComponent>();

            this.World.Server.ConnectionOpened += Server_ConnectionOpened;
            this.World.Server.ConnectionClosed += Server_ConnectionClosed;

            // The world client is used as a GameClientComponent without a null check, so OnStart
            // relies on the client being that type.
            GameClientComponent client = this.World.Client as GameClientComponent;
            client.StartReconnectionToMultiplayerServer += MultiplayerComponent_StartReconnectionToMultiplayerServer;
            client.GameplayServerLink.Disconnected += GameplayServerLink_Disconnected;

            // These are static events, so this instance receives tower and jungle boss deaths from
            // every source.
            TowerComponent.TrackTowerDeathEvent += OnTrackProgressionDeath;
            CharacterComponent.TrackJungleBossDeathEvent += OnTrackProgressionDeath;

            // Players container
            PlayersGameObjectContainer = this.World.Root.GetChildByName("Players");
            // Reuses an existing "Players" object under the root when there is one. A newly
            // created container is marked not to be saved with the level.
            if (PlayersGameObjectContainer == null)
            {
                PlayersGameObjectContainer = this.World.Root.AddGameObject(name: "Players");
                PlayersGameObjectContainer.CanSave = false;
            }

            // Track already connected clients
            foreach (Connection conn in this.World.Server.Connections.ToArray())
            {
                // Iterates over a ToArray snapshot, so connections opened while players are added
                // do not disturb the loop. Only fully connected connections are registered.
                if (conn.State == Connection.ConnectionState.Connected)
                {
                    AddPlayerConnection(conn);
                }
            }

            var gameSyncComp = this.World.GetGlobalComponent<GameSynchronizationComponent>();
            // The first-synchronization hook is optional. Without a GameSynchronizationComponent,
            // CanProcessSynchronizationPacket is never set by that handler.
            if (gameSyncComp != null)
            {
                gameSyncComp.MultiplayerFirstSynchronizationProcessed += MultiplayerComponent_MultiplayerFirstSynchronizationProcessed;
            }

            this.World.AddHandler<PlayerEventArgs>(PlayerComponent.PlayerCreationEvent, OnPlayerCreated);
            this.World.AddHandler<PlayerEventArgs>(PlayerComponent.PlayerDestructionEvent, OnPlayerDestroyed);
            
            fightManager = World.GetGlobalComponent<FightManagerComponent>();
            // The fight manager's FightOverEvent is routed to MultiplayerGameFinished. The code
            // calls it without a null check, so a FightManagerComponent must exist.
            fightManager.FightOverEvent += MultiplayerGameFinished;
            
            var totalPlayers = this.MultiplayerTeamsInfo.Sum(item => item.NumberOfPlayers);

            // The flag is combined with OR, so once set it stays set. A room that reports its
            // debug flow turns it on, and a missing server or room counts as false.
            UseDebugRemoteServerFlow = UseDebugRemoteServerFlow || (World.GetGlobalComponent<GameServerComponent>()?.Room?.UseDebugFlow() ?? false);
            InitQuickChat();
        }

        private void GameplayServerLink_Disconnected(object sender, EventArgs e)
        {
            // Packet processing stops first, even when the game is already over, so no stale
            // synchronization data is applied after the link drops.
            CanProcessSynchronizationPacket = false;
            if(!IsGameFinished)
            {
                var clientComponent = World.GetGlobalComponent<GameClientComponent>();
                // The connection error is shown only when the match is still running and the
                // client is neither flagged nor in a state that says it is reconnecting. This
                // keeps the error off screen during an automatic reconnection.
                if (clientComponent != null && !clientComponent.ReconnectingToServer
                    && clientComponent.ConnectedState != GameClientComponent.ClientConnectedState.Reconnecting)
                {
                    clientComponent.ShowConnectionError(null, true);
                }
            }
        }

        /// <summary>
        /// Multiplayers the game object client reconnected from server.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void MultiplayerComponent_StartReconnectionToMultiplayerServer(object sender, EventArgs e)
        {
            // Only multiplayer clients forward the reconnection start to
            // OnMultiplayerServerStartReconnection.
            if (this.World.IsClientMultiplayer())
            {
                this.OnMultiplayerServerStartReconnection?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can process synchronization packet].
        /// </summary>
        /// <value>
        /// <c>true</c> if [can process synchronization packet]; otherwise, <c>false</c>.
        /// </value>
        public bool CanProcessSynchronizationPacket
        {
            get;
            set;
        }

        /// <summary>
        /// Multiplayers the game object client multi sync first sync processed.
        /// </summary>
        private void MultiplayerComponent_MultiplayerFirstSynchronizationProcessed()
        {
            // On a multiplayer client the first processed frame allows later packets, starts the
            // last-packet timestamp, raises OnMultiplayerFirstFrameProcessed and clears the lobby
            // state to None.
            if (this.World.IsClientMultiplayer())
            {
                CanProcessSynchronizationPacket = true;
                lastSyncPacketReceived = DateTime.UtcNow;

                if (OnMultiplayerFirstFrameProcessed != null)
                {
                    OnMultiplayerFirstFrameProcessed(this, null);
                }

                if(matchmakingComp != null)
                {
                    matchmakingComp.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.None;
                }
            }            
        }

        void OnPlayerCreated(IRoutedEventNode sender, PlayerEventArgs e)
        {
            // Each created player is added to the roster and followed for character changes.
            // OnPlayerDestroyed undoes both steps.
            this.players.Add(e.Player);
            e.Player.CharacterChangedEvent += PlayerCharacterChangedEvent;
        }

        private void PlayerCharacterChangedEvent(object sender, GameObject e)
        {
            PlayerComponent plyr = sender as PlayerComponent;
            // A null new character, or one without a CharacterComponent, is ignored.
            CharacterComponent ch = e?.GetComponent<CharacterComponent>();

            if (ch != null)
            {
                // Summoner skills are added for every player's new character, not only the local
                // one.
                AddSummonerSkills(ch);
                // Touch control is configured only for the local player on a multiplayer client.
                // The setting comes from the first active MainCharacterControlsComponent and
                // defaults to false when there is none.
                if (this.MyPlayer == plyr && this.World.IsClientMultiplayer())
                {
                    bool isTouchControl = World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault()?.IsUsingTouchControl() ?? false;
                    ch.EnableMultiplayerTouchControl(isTouchControl);
                }
            }
        }

        void OnPlayerDestroyed(IRoutedEventNode sender, PlayerEventArgs e)
        {
            // Unsubscribing here stops destroyed players from raising character-change callbacks
            // into this component.
            this.players.Remove(e.Player);
            e.Player.CharacterChangedEvent -= PlayerCharacterChangedEvent;
        }

        private void World_LoadedScene(object sender, EventArgs e)
        {
            // Runs for any template path containing "meta" or "socialhub". It resets the messaging
            // receivers, and if the client was in a multiplayer game it flags a pending error
            // message and clears the flag so the notice is raised once.
            if(World.CurrentLevelArguments.TemplateFile.Contains("meta") || World.CurrentLevelArguments.TemplateFile.Contains("socialhub"))
            {
                World.Messaging.GetUserComponent<GameMessagingSessionComponent>()?.ReInitServerReceivers();
                if(World.GetGlobalComponent<GameClientComponent>()?.WasInMultiplayerGame ?? false)
                {
                    World.GetGlobalComponent<GameClientComponent>().HasPendingMultiplayerErrorMsg = true;
                    World.GetGlobalComponent<GameClientComponent>().WasInMultiplayerGame = false;
                }
            }
            // Listeners of OnLevelLoaded are notified only while the component is enabled.
            if(Enabled)
            {
                OnLevelLoaded?.Invoke(this, null);
            }
        }

        private string generateBackupRoomId()
        {
            // Builds 20 random characters with a hyphen before positions 4, 8, 12 and 16. The
            // result is five groups of four, 24 characters long, shaped like
            // "xxxx-xxxx-xxxx-xxxx-xxxx".
            string res = "";
            for (int i = 0; i < 20; i++)
            {
                if (i % 4 == 0 && i != 0)
                    res = res + "-";
                res = res + RandomChar().ToString();
            }
            return res;
        }

        /// <summary>
        /// A single shared Random instance serves all components, so quick successive ids do not
        /// repeat seeds.
        /// </summary>
        private static readonly Random random = new Random();

        private static char RandomChar()
        {
            // Picks uniformly from the 26 lowercase letters and 10 digits.
            return "abcdefghijklmnopqrstuvwxyz0123456789"[random.Next(0, "abcdefghijklmnopqrstuvwxyz0123456789".Length)];
        }

        public event EventHandler<StartGSMatchMakingEventArgs> StartGSMatchMakingEvent;

        private async void StartCountdown(int delay)
        {
            // A new fallback room id is made on every call, so progression events after this point
            // use it whenever no server room is available.
            backupRoomId = generateBackupRoomId();
            // The lobby state end time is now plus the given delay in milliseconds. For example, a
            // delay of 5000 ends it five seconds from now.
            CurrentLobbyStateEndTime = DateTime.UtcNow.AddMilliseconds(delay);

            GameServerComponent gs = World.Server as GameServerComponent;

            string roomId = "";
            if (gs != null && gs.Room != null)
            {
                roomId = gs.Room.Id;
            }

            if (roomId == "")
            {
                roomId = this.backupRoomId;
            }

            var arg = new StartGSMatchMakingEventArgs(GameApplication.Instance.ClientId, roomId);

            // Players are counted only in the factions named "Player" (team A) and "Enemy" (team
            // B). Players in any other faction are left out of every total.
            int nbBotsA = 0;
            int nbBotsB = 0;
            int nbUserA = 0;
            int nbUserB = 0;
            int nbAvgA = 0;
            int nbAvgB = 0;
            foreach (var p in Players)
            {
                if(p.Faction.Name == "Player")
                {
                    if (p.IsBot)
                    {
                        nbBotsA++;
                    }
                    else
                    {
                        nbUserA++;
                        // A human's level counts only when the selected hero id is set and exists
                        // in the database. One is added, so a hero at level 0 contributes 1.
                        if(!string.IsNullOrEmpty(p.SelectedHeroId) && gameDatabase.GetHeroData(p.SelectedHeroId) != null)
                        {
                            nbAvgA += p.SelectedHeroLevel + 1;
                        }
                    }
                }
                else if (p.Faction.Name == "Enemy")
                {
                    if (p.IsBot)
                    {
                        nbBotsB++;
                    }
                    else
                    {
                        nbUserB++;
                        if (!string.IsNullOrEmpty(p.SelectedHeroId) && gameDatabase.GetHeroData(p.SelectedHeroId) != null)
                        {
                            nbAvgB += p.SelectedHeroLevel + 1;
                        }
                    }
                }
            }

            arg.NbBotsA = nbBotsA;
            arg.NbBotsB = nbBotsB;
            arg.NbUserA = nbUserA;
            arg.NbUserB = nbUserB;
            // The level average divides by every human on the team, including those without a
            // valid hero, using integer division. For example, levels 2 and 4 give (3+5)/2 = 4,
            // while a lone valid level 2 among two humans gives 3/2 = 1. A team with no humans
            // reports 0, which avoids dividing by zero.
            if (nbUserA > 0)
            {
                arg.NbAvgA = nbAvgA / nbUserA;
            }
            else
            {
                arg.NbAvgA = 0;
            }
            if (nbUserB > 0)
            {
                arg.NbAvgB = nbAvgB / nbUserB;
            }
            else
            {
                arg.NbAvgB = 0;
            }

            // Raised only when subscribers exist. The arguments carry the client id, the resolved
            // room id and the team counts and averages set above.
            this.StartGSMatchMakingEvent?.Invoke(this, arg);
        }
    }
}
