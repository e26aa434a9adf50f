/*
 * Runs the network side of a multiplayer match: starting it, the countdown, ending it, players
 * joining and leaving, game-time sync and bots. Each Broadcast method does its local work and also
 * passes the same call, with the same arguments, to RemoteCall(...).CheckAndInvoke. They raise the
 * component's events and set IsPreGameStarted and IsGameStarted. A client raises
 * ClientMobaInteractionEvent at most once at start and once at end, guarded by trackClientStart
 * and trackClientEnd. On the server, the connection handlers create or reuse a PlayerComponent for
 * each peer and subscribe to its state changes. When a peer drops, they replace, disconnect or
 * destroy that player and may roll the lobby back. For game time, the client sends
 * GetGameTimeServer, and the server answers through SendGameTimeServer, which stores the clock
 * difference in OffetTime.
 */
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.Tracking;
using System.Xml.Linq;
using Connection = Ixtarex.Engine.Connection;

namespace Game
{

    public partial class MultiplayerComponent : Component, IFastAccess
    {
        #region RPCs

        /// <summary>
        /// OnPreStartMultiplayerGame is raised before IsPreGameStarted is set, so its handlers
        /// still see the flag as false. In beginner mode a second event, OnEnterMobaBeginnerMode,
        /// is raised with null arguments rather than EventArgs.Empty.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        public void BroadcastPreStartMultiplayerGame(bool isBeginnerMode)
        {
            this.RemoteCall(true, nameof(BroadcastPreStartMultiplayerGame)).CheckAndInvoke(isBeginnerMode);

            OnPreStartMultiplayerGame?.Invoke(this, EventArgs.Empty);

            IsPreGameStarted = true;

            if (isBeginnerMode)
            {
                OnEnterMobaBeginnerMode?.Invoke(this, null);
            }
        }

        /// <summary>
        /// This does nothing on an online client unless SimulateOnline is set, so only the server,
        /// an offline client or a simulated session can start the match from script.
        /// </summary>
        [Scriptable]
        public void StartMultiplayerGame()
        {
            if (World.IsServerOrClientOffline() || SimulateOnline)
            {
                BroadcastStartMultiplayerGame();
            }
        }

        /// <summary>
        /// This is gated the same way as StartMultiplayerGame, so script countdown values only
        /// reach clients through the server, an offline client or a simulated session.
        /// </summary>
        [Scriptable]
        public void UpdateCountdown(int value)
        {
            if (World.IsServerOrClientOffline() || SimulateOnline)
            {
                BroadcastCountdownUpdate(value);
            }
        }

        /// <summary>
        /// This targets one peer instead of broadcasting: it writes the start RPC into a control
        /// packet and sends it on that peer's channel, then raises OnClientReconnection. With a
        /// null source nothing is sent and no event is raised.
        /// </summary>
        public void SendBroadcastStartMultiplayerGame(RemoteSource source = null)
        {
            if (source != null)
            {
                NetworkPacket startMultiplayerGamePacket = NetworkPacket.CreatePacket(World, NetworkPacketType.Control);
                // The RPC is addressed by nameof, so the receiver dispatches to
                // BroadcastStartMultiplayerGame on this same component.
                startMultiplayerGamePacket.BitStream.Write(new RPC(nameof(BroadcastStartMultiplayerGame), this));

                World.Synchronization.SendPacket(startMultiplayerGamePacket, source.Channel);

                OnClientReconnection?.Invoke(this, EventArgs.Empty);
            }
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        public void BroadcastStartMultiplayerGame()
        {
            // This runs only on a real client (not the server and not SimulateOnline), and at most
            // once per component because trackClientStart is set at the end of the block.
            if (!World.Synchronization.IsServer && !SimulateOnline && !this.trackClientStart)
            {
                /* OnlineConnectivity (BEGIN) */
                Ixtarex.Engine.TrackingManager.TrackOnlineConnectivity(Ixtarex.Engine.ConnectivityType.ConnectionToServer, Ixtarex.Engine.ConnectivityStatus.Success);
                /* OnlineConnectivity (END) */

                ClientMobaInteractionEventArgs e = new ClientMobaInteractionEventArgs
                {
                    MobaAction = MobaAction.STARTED,
                    TalentList = ""
                };

                // The match id comes from the client's current room and is then replaced with
                // "BeginnerMode" in beginner mode, so beginner matches share one id.
                if (!SimulateOnline) e.MatchGUID = World.Client.CurrentClientLink.Room.Id;
                else e.MatchGUID = "Default";

                if (IsInBeginnerMode)
                    e.MatchGUID = "BeginnerMode";

                // JoinEvent tells a reconnect (1) apart from a first join (0).
                if (isReconnect)
                    e.JoinEvent = 1;
                else
                    e.JoinEvent = 0;

                e.Players = this.Players;
                e.TimeSpent = this.GameTime;

                GameplayComponent gameplay = World.GetGameplay();
                if (gameplay != null)
                {
                    // In co-op the difficulty and boss preset are read from the current room; in
                    // MOBA the difficulty is fixed at Normal.
                    e.GameMode = gameplay.GameMode == GameMode.COOP ? T_GameMode.COOP : T_GameMode.MOBA;
                    if (e.GameMode == T_GameMode.COOP)
                    {
                        e.Difficulty = World.Client.CurrentClientLink.Room.GameModeDifficulty();
                        e.CoopBossId = World.Client.CurrentClientLink.Room.GameModeCOOPPreset();
                    }
                    else
                    {
                        e.Difficulty = Difficulty.Normal;
                    }
                }
                else
                {
                    // Without a gameplay component the event falls back to MOBA at Normal
                    // difficulty.
                    e.GameMode = T_GameMode.MOBA;
                    e.Difficulty = Difficulty.Normal;
                }
                // A null room turns the nullable cast into null, so Lobby becomes 0.
                e.Lobby = (int?)World.Client.CurrentClientLink.Room?.GetLobbyType() ?? 0;

                ClientMobaInteractionEvent?.Invoke(this, e);
                this.trackClientStart = true;
            }
            // The call is forwarded after tracking but before the start state is set, so the
            // forwarding happens even when this instance has already started.
            this.RemoteCall(true, nameof(BroadcastStartMultiplayerGame)).CheckAndInvoke();

            // The IsGameStarted guard makes repeated start broadcasts harmless. StartTime, the
            // OffetTime reset, OnStartMultiplayerGame and the time request happen only once.
            if (!IsGameStarted)
            {
                IsGameStarted = true;

                StartTime = DateTime.UtcNow;

                // The offset stays zero until the server's SendGameTimeServer reply arrives and
                // replaces it.
                OffetTime = Time.Zero;
                OnStartMultiplayerGame?.Invoke(this, EventArgs.Empty);

                // A multiplayer client asks the server for its game time over TCP. The server
                // answers by calling SendGameTimeServer on this component.
                if (World.IsClientMultiplayer())
                {
                    NetworkPacket packet = NetworkPacket.CreatePacket(World, NetworkPacketType.Control);
                    packet.BitStream.Write(new RPC("GetGameTimeServer", this));
                    World.Synchronization.SendPacket(packet, TransportProtocol.TCP);
                }
                World.GetGlobalComponent<HudComponent>()?.RefreshMOBAScore();
            }
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        public void BroadcastEndMultiplayerGame()
        {
            // Clients build the finish event once, guarded by trackClientEnd. Any other case falls
            // through to the server check below.
            if (!World.Synchronization.IsServer && !SimulateOnline && !this.trackClientEnd)
            {
                ClientMobaInteractionEventArgs e = new ClientMobaInteractionEventArgs
                {
                    MobaAction = MobaAction.FINISHED
                };
                // Unlike the start event, this uses null-conditional access, so a missing link or
                // room leaves MatchGUID null instead of throwing.
                if (!SimulateOnline) e.MatchGUID = World.Client.CurrentClientLink?.Room?.Id;
                else e.MatchGUID = "Default";

                if (IsInBeginnerMode)
                    e.MatchGUID = "BeginnerMode";

                e.Players = this.Players;

                // The win is decided by comparing faction names with winningTeamName. A null
                // MyPlayer or faction counts as a loss.
                if (MyPlayer?.Faction?.Name == this.winningTeamName)
                    e.Result = Result.WIN;
                else
                    e.Result = Result.LOSE;

                GameplayComponent gameplay = World.GetGameplay();
                if (gameplay != null)
                {
                    e.GameMode = gameplay.GameMode == GameMode.COOP ? T_GameMode.COOP : T_GameMode.MOBA;
                }
                else
                {
                    e.GameMode = T_GameMode.MOBA;
                }
                // gameplay may be absent here, in which case the co-op details are skipped.
                if (gameplay?.GameMode == GameMode.COOP)
                {
                    if (World.Client.CurrentClientLink?.Room != null)
                    {
                        e.Difficulty = World.Client.CurrentClientLink.Room.GameModeDifficulty();
                        // In co-op with a room present, the result is decided again by comparing
                        // the faction object with WinningFaction, which overrides the name check
                        // above.
                        e.Result = (MyPlayer?.Faction == this.WinningFaction) ? Result.WIN : Result.LOSE;
                        e.CoopBossId = World.Client.CurrentClientLink.Room.GameModeCOOPPreset();
                    }
                }

                e.Lobby = (int?)World.Client.CurrentClientLink.Room?.GetLobbyType() ?? 0;

                // Each chosen talent name has its prefix and suffix stripped, and a comma is added
                // after it. For example, "skills.mobatalents_fire_shortdesc" and
                // "skills.mobatalents_ice_shortdesc" become "fire,ice,". With no talent component
                // the list stays empty.
                string talents = "";
                if (MyPlayer != null)
                {
                    if (MyPlayer.GetComponent<MOBATalentComponent>() != null)
                    {
                        foreach (string talent in MyPlayer.GetComponent<MOBATalentComponent>().ChosenTalentNames)
                        {
                            string talentName = talent.Replace("skills.mobatalents_", "");
                            talentName = talentName.Replace("_shortdesc", "");
                            talents += talentName + ",";
                        }
                    }
                    // AFKTime is only set when MyPlayer exists; otherwise it keeps its default.
                    e.AFKTime = MyPlayer.PlayerStateIdleCount;
                }

                e.TalentList = talents;
                e.TimeSpent = this.GameTime;

                ClientMobaInteractionEvent?.Invoke(this, e);
                this.trackClientEnd = true;
            }
            else if (World.Server is GameServerComponent gameServer)
            {
                // The server begins closing the room without awaiting it, so the forwarding and
                // OnEndMultiplayerGame below run right away.
                gameServer.CloseRoomAfterGameOver(CancellationToken).FireAndForgetTask();
            }

            this.RemoteCall(true, nameof(BroadcastEndMultiplayerGame)).CheckAndInvoke();

            // Unlike start, end has no started or finished guard here, so each call raises
            // OnEndMultiplayerGame again.
            OnEndMultiplayerGame?.Invoke(this, EventArgs.Empty);
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        public void BroadcastCountdownUpdate(int value)
        {
            this.RemoteCall(true, nameof(BroadcastCountdownUpdate)).CheckAndInvoke(value);

            OnCountdownUpdate?.Invoke(this, new CountdownUpdateEvent() { NewValue = value });

            // The vibration fires only on the first countdown update seen by a multiplayer client.
            // The flag is never cleared in this code, so later updates stay silent.
            if (this.startMatchWarningTriggered == false && World.IsClientMultiplayer())
            {
                PlatformInfo.MakeVibrate(VibrationInfo.None);
                this.startMatchWarningTriggered = true;
            }
        }

        /// <summary>
        /// Unlike StartMultiplayerGame, this has no server or offline check and always broadcasts.
        /// </summary>
        [Scriptable]
        public void GenericMultiplayerEvent(string message)
        {
            BroadcastGenericMultiplayerEvent(message);
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        public void BroadcastGenericMultiplayerEvent(string message)
        {
            this.RemoteCall(true, nameof(BroadcastGenericMultiplayerEvent)).CheckAndInvoke(message);

            OnGenericMultiplayerEvent?.Invoke(this, new GenericMessageEvent() { Message = message });
        }

        [Scriptable]
        public GameObject GetCoopBossGameObject()
        {
            // This takes the first BossDragonAnimatorComponent anywhere under the world root and
            // returns its object's parent, or null when none exists.
            BossAnimatorComponent boss = World.Root.AllComponents.OfType<BossDragonAnimatorComponent>().FirstOrDefault();
            if (boss != null)
            {
                return boss.GameObject.Parent;
            }
            return null;
        }

        #endregion

        #region Remote methods

        /// <summary>
        /// The reply carries GameTime in seconds. It goes back only on the channel of the peer that
        /// asked, using the source supplied by the remote layer.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Server | RemoteAttribute.Permission.Client, true, false)]
        public void GetGameTimeServer(RemoteSource source = null)
        {
            NetworkPacket startMultiplayerGamePacket = NetworkPacket.CreatePacket(World, NetworkPacketType.Control);
            startMultiplayerGamePacket.BitStream.Write(new RPC("SendGameTimeServer", this, GameTime.Seconds));
            World.Synchronization.SendPacket(startMultiplayerGamePacket, source.Channel);
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server | RemoteAttribute.Permission.Client, false, false)]
        public void SendGameTimeServer(float gameTime)
        {
            // The offset is server time minus local time. For example, if the server reports 42.5
            // s and local GameTime is 40 s, OffetTime becomes 2.5 s.
            OffetTime = Time.FromSeconds(gameTime) - GameTime;
        }
        #endregion

        #region Multiplayer Methods

        /// <summary>
        /// A null source means the call came from the local side, so the local player is returned.
        /// Otherwise the player is found by the peer's FedId.
        /// </summary>
        public PlayerComponent GetNetworkPlayerForPeer(RemoteSource source)
        {
            if (source is null)
            {
                return MyPlayer;
            }

            return GetPlayer(source.FedId);
        }

        private void Connection_StateChanged(object connectionObj, Connection.ConnectionState previousState, Connection.ConnectionState newState)
        {
            Connection connection = connectionObj as Connection;

            // Only the Closed state does anything. Other transitions leave the subscription in
            // place.
            if (newState == Connection.ConnectionState.Closed)
            {
                PlayerComponent playerComponent = Players.FirstOrDefault(x => x.Connection == connection);
                if (playerComponent == null)
                {
                    return;
                }

                // A MOBA match still in progress keeps the slot filled by turning the departed
                // human into a bot.
                if (IsGameFinished == false
                    && gameplayComp.GameMode == GameMode.MOBA)
                {
                    playerComponent.ReplacePlayerByBot();
                }

                // Players.Any is needed because All is true on an empty sequence. Without it,
                // losing the last player would trigger PreStartGame.
                if (IsPreGameStarted == false && Players.Any())
                {
                    if (Players.All(x => x.State == PlayerState.Running))
                    {
                        PreStartGame();
                    }
                }
                // The handler unsubscribes once the player is handled, so a closed connection is
                // not processed twice.
                connection.StateChanged -= Connection_StateChanged;
            }
        }

        private void Server_ConnectionClosed(object sender, Connection connection)
        {
            PlayerComponent playerComponent = Players.FirstOrDefault(x => x.Connection == connection);

            if (playerComponent is null)
            {
                return;
            }

            // The disconnect flag is true only for MOBA while the lobby is in the start countdown
            // or loading. In any other state or mode it is false.
            playerComponent.DisconnectPlayer((matchmakingComp.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.StartGameCountdown
                                     || matchmakingComp.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.StartGameLoading)
                                     && gameplayComp.GameMode == GameMode.MOBA);

            // A leaver may have been the last player who was not Running, so the pre-start check
            // is repeated here.
            if (IsPreGameStarted == false && Players.Any())
            {
                if (Players.All(x => x.State == PlayerState.Running))
                {
                    PreStartGame();
                }
            }

            GameServerComponent gameServer = World.Server as GameServerComponent;

            if (IsGameFinished == false)
            {
                string roomId = "";
                if (gameServer != null && gameServer.Room != null)
                    roomId = gameServer.Room.Id;
                // When the server has no room, or its room id is empty, the id saved in
                // backupRoomId is used instead.
                if (roomId == "")
                    roomId = backupRoomId;

                // Client Side Connection START
                if (World.Synchronization.IsServer == false && SimulateOnline == false && this.trackClientStart == false)
                {
                    Ixtarex.Engine.TrackingManager.TrackOnlineConnectivity(Ixtarex.Engine.ConnectivityType.ConnectionToServer, Ixtarex.Engine.ConnectivityStatus.Fail, "Server disconnected");
                }
                
                // Client Side Connection END

                GameInteractionEventArgs e = new GameInteractionEventArgs(playerComponent, Players, "Disconnect", GameApplication.Instance.ClientId, roomId, GameTime);
                OnTrackProgressionDisconnectEvent?.Invoke(this, e);
            }

            // In these pre-match lobby states the player is removed outright rather than kept for
            // reconnection.
            if (matchmakingComp.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.WaitingForReady
                || matchmakingComp.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.CharacterSelection
                || matchmakingComp.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.WaitingForPlayers
                || matchmakingComp.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.PendingWaitingForPlayers)
            {
                // Any pending switch to the waiting-for-players state is cancelled before the
                // lobby is changed.
                pendingWaitingForPlayersStateChangeTokenSource?.Cancel();

                playerComponent.GameObject.Destroy();

                // Custom MOBA lobbies stop here after the player is destroyed, so the remaining
                // players are not rolled back.
                if (gameServer != null && (gameServer.Room?.GetLobbyType() == LobbyType.MobaCustom))
                {
                    return;
                }

                // The rollback runs only outside the debug remote flow, only when one is not
                // already running, and only in MOBA. It is started without being awaited.
                if (UseDebugRemoteServerFlow is false
                    && isRollingBackToWaitingForPlayers is false
                    && gameplayComp.GameMode == GameMode.MOBA)
                {
                    RollbackToWaitingForPlayers(UserLobbyState.Undefined).FireAndForgetTask();
                }
            }
        }

        private void Server_ConnectionOpened(object sender, Connection connection)
        {
            // The returned player, or null for a full server, is not used here.
            AddPlayerConnection(connection);
        }

        /// <summary>
        /// The full-server notice is a control request with action ServerFull, sent with the
        /// component's CancellationToken. The result is always true once the send completes.
        /// </summary>
        private async Task<bool> ServerFull(Connection connection, CancellationToken ct)
        {
            JObject response = new JObject
            {
                ["action"] = GameClientComponent.CustomRequestName.ServerFull.ToString()
            };

            await connection.SendControlMessage(Connection.MessageType.Request, response, CancellationToken);

            return true;
        }

        private PlayerComponent AddPlayerConnection(Connection connection)
        {
            // A null connection maps to Credential.Me, the local player.
            Credential playerId = connection?.FedId ?? Credential.Me;
            PlayerProfileComponent playerProfileComponent = World.GetProfileComponent(playerId);

            PlayerComponent playerComponent = GetPlayer(playerId);

            // Fullness is measured before any player is added. For example, with
            // TotalNumberOfPlayers = 6 and six players present, a new peer is refused.
            bool isServerFull = Players.Count() >= TotalNumberOfPlayers;

            // The first connection seen in the Undefined lobby state sets the mode up: co-op,
            // custom MOBA or regular waiting-for-players.
            if (matchmakingComp.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.Undefined)
            {
                if (gameplayComp.GameMode == GameMode.COOP)
                {
                    InitCoopMode();
                }
                else
                {
                    if (gameplayComp.GameMode == GameMode.MOBA)
                    {
                        if ((World.Server as GameServerComponent).Room.GetLobbyType() == LobbyType.MobaCustom)
                        {
                            InitCustomMobaMatch();
                        }
                        else
                        {
                            InitWaitingForPlayersState();
                        }
                    }
                }
            }

            if (playerComponent is null)
            {
                // Only new players are refused when the server is full. A known player
                // reconnecting is always accepted.
                if (isServerFull)
                {
                    ServerFull(connection, connection.CancellationToken).FireAndForgetTask();
                    return null;
                }

                playerComponent = PlayersGameObjectContainer
                    .AddGameObjectFromFile(this.PlayerTemplate,
                    $"Player {playerId}",
                    null, null,
                    CreateOptions.AllowedForAll)
                    .GetComponent<PlayerComponent>();

                playerComponent.InitHumanPlayer(playerId, playerProfileComponent, gameplayComp.GameMode, connection, true);

                playerComponent.State = PlayerState.Connected;

                playerComponent.GameObject.FinishCreate();

                // A player with no MOBA profile section starts at an Elo of 1000.
                playerComponent.EloScore = playerProfileComponent.MobaSection?.EloScore ?? 1000;

                playerComponent.InitPlayerActivityFlag();

                if (gameplayComp.GameMode == GameMode.COOP)
                {
                    SetPlayerInfoFromRoomUserInfo(playerComponent);
                }
            }
            else
            {
                // A returning player is re-initialised with the new connection, and the flag is
                // false. If the match is already running, a full resync is requested.
                playerComponent.InitHumanPlayer(playerId, playerProfileComponent, gameplayComp.GameMode, connection, false);

                if (IsGameStarted)
                {
                    InitialSynchronizationRequested?.Invoke(InitialSyncronizationType.All, null);
                }
            }

            // The subscription is what routes this connection's close to Connection_StateChanged.
            connection.StateChanged += Connection_StateChanged;

            return playerComponent;
        }

        /// <summary>
        /// This copies the hero choice from the room member entry with the same FedId, converting
        /// numeric fields with Convert.ToInt32. It always puts the player in the faction of the
        /// first team in MultiplayerTeamsInfo.
        /// </summary>
        private void SetPlayerInfoFromRoomUserInfo(PlayerComponent player)
        {
            if (World.Server.Room != null)
            {
                RoomUser roomUser = World.Server.Room.GetMemberByFedId((string)player.FedId);
                if (roomUser != null)
                {
                    player.SelectedHeroId = (string)roomUser["selectedHeroId"];
                    player.UniqueID = Convert.ToInt32(roomUser["selectedHeroUniqueId"]);
                    player.SelectedHeroLevel = Convert.ToInt32(roomUser["selectedHeroLevel"]);
                    player.SelectedHeroStar = Convert.ToInt32(roomUser["selectedHeroStar"]);
                    player.Faction = World.EnumerateActiveComponents<FactionComponent>()
                        .FirstOrDefault(x => x.Name == MultiplayerTeamsInfo[0].TeamFaction.Name);

                }
            }
        }

        public GameMode GetMultiplayerGameMode()
        {
            // This returns GameMode.None when there is no gameplay component.
            return gameplayComp?.GameMode ?? GameMode.None;
        }

        [Scriptable]
        public int GetPlayerCountForFaction(string factionName)
        {
            // This dereferences Faction directly, so every player is expected to have a faction
            // when it is called.
            return Players.Count(x => x.Faction.Name == factionName);
        }

        /// <summary>
        /// A player is invalid if it is a bot, is a disconnected human, or (when state is given) is
        /// in a different lobby state. Each invalid player with a connection is sent a
        /// KickFromServer request, awaited one at a time, and then destroyed. All collected
        /// credentials are kicked through the server at the end.
        /// </summary>
        private async Task RemoveAllInvalidPlayers(UserLobbyState state = UserLobbyState.Undefined)
        {
            // The loop works on a copy because destroying player objects can change the Players
            // sequence while it is being walked.
            var players = Players.ToList();
            List<string> toKick = new List<string>();
            for (int i = players.Count - 1; i >= 0; --i)
            {
                if (players[i].IsBot || ((!players[i].IsBot && !players[i].Connection.IsConnected) || (state != UserLobbyState.Undefined && state != players[i].UserCurrentLobbyState)))
                {
                    if (players[i].Connection != null)
                    {
                        toKick.Add((string)players[i].Connection.Credential);
                        JObject request = new JObject
                        {
                            ["action"] = GameClientComponent.CustomRequestName.KickFromServer.ToString()
                        };
                        await players[i].Connection.SendControlMessage(Connection.MessageType.Request, request, CancellationToken);
                    }
                    players[i].GameObject.Destroy();
                }
            }

            // We kick connection in case they exists
            await (World.Server as GameServerComponent).KickPlayers(toKick, CancellationToken);
        }

        private void BroadcastStartMatchError()
        {
            // The flag is set before the send starts, so it is already true while the messages are
            // still going out.
            isBroadcastingStartMatchError = true;
            SendStartMatchErrorMessage().FireAndForgetTask();
        }

        private async Task SendStartMatchErrorMessage()
        {
            // For now just notify to every player connected
            try
            {
                // Only connected players are notified. Any exception is swallowed, which also
                // stops the remaining sends.
                var players = Players.ToList();
                for (int i = players.Count - 1; i >= 0; --i)
                {
                    if (players[i].Connection != null && players[i].Connection.IsConnected)
                    {
                        JObject request = new JObject
                        {
                            ["action"] = GameClientComponent.CustomRequestName.StartMatchError.ToString()
                        };
                        await players[i].Connection.SendControlMessage(Connection.MessageType.Request, request, CancellationToken);

                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private void LoadBotFakeNames()
        {
            // The list is reset before loading. If the file is missing it stays empty, so
            // GetBotPlayerName falls back to the default names.
            BotFakeNames = new List<string>();
            if (TalrolinStream.Exists(BotFakeNamesFile))
            {
                JObject botRoot = JObject.Load(new JsonTextReader(new StringReader(AssetStream.ReadAllText(BotFakeNamesFile))));

                JArray botTypes = botRoot["botName"] as JArray;

                foreach (JToken js in botTypes)
                {
                    BotFakeNames.Add(js.ToString());
                }
            }
        }

        private string GetBotPlayerName(string defaultValue)
        {
            // The names load lazily on first use, so later calls keep drawing from the same list.
            if (BotFakeNames == null)
            {
                LoadBotFakeNames();
            }

            string toReturn = defaultValue;

            if (BotFakeNames.Count > 0)
            {
                // Names are drawn without replacement. For example, with two names loaded, the
                // third bot gets its default "BotPlayerN" name.
                toReturn = BotFakeNames.RandomElement();
                BotFakeNames.Remove(toReturn);
            }

            return toReturn;
        }

        private string GetBotAvatarId(string defaultValue)
        {
            // This picks a random hero that is MOBA-compatible and allowed for bots.
            return gameDatabase.Heroes.Where(x => x.MOBACompatible && x.MOBAData.CanBeUsedByBots).RandomElement().HeroID;
        }

        public void AddGenericBot(bool readyConfirm)
        {
            if (World.IsServer() || SimulateOnline)
            {
                // Bots are counted before the new one is created, so the first bot is
                // "BotPlayer0".
                int numberOfBot = BotPlayers.Count();

                PlayerComponent bot = PlayersGameObjectContainer
                    .AddGameObjectFromFile(this.PlayerTemplate,
                    $"BotPlayer{numberOfBot}",
                    null, null,
                    CreateOptions.AllowedForAll)
                    .GetComponent<PlayerComponent>();

                bot.InitBotPlayer();

                bot.PlayerName = GetBotPlayerName($"BotPlayer{numberOfBot}");
                bot.AvatarHeroId = GetBotAvatarId("mercenary_fire");
                // The avatar and the selected hero come from two separate random draws, so they
                // can differ.
                bot.SelectedHeroId = GetBotAvatarId("mercenary_fire");

                HeroData heroData = gameDatabase.GetHeroData(bot.SelectedHeroId);
                // The star is one below the hero's MinStar, or 0 when the hero has no data.
                bot.SelectedHeroStar = heroData != null ? (heroData.MinStar - 1) : 0;

                bot.GameObject.FinishCreate();
                if (readyConfirm)
                {
                    // Without readyConfirm, the lobby state stays as InitBotPlayer left it.
                    bot.UserCurrentLobbyState = UserLobbyState.ReadyChecked;
                }
                bot.State = PlayerState.Running;
                // The cast assumes a GameServerComponent is present, which matches the server-side
                // branch. With only SimulateOnline it may not hold.
                bot.EloScore = (World.Server as GameServerComponent).MOBABotEloScore;
                bot.IsProfileReleaseFromTS = true;    // Bot release TS
            }
        }

        public void AddGenericBot(JToken botInfo, bool isMobaBot)
        {
            if (World.IsServer() || SimulateOnline)
            {
                int numberOfBot = BotPlayers.Count();

                PlayerComponent bot = PlayersGameObjectContainer
                    .AddGameObjectFromFile(this.PlayerTemplate,
                    $"BotPlayer{numberOfBot}",
                    null, null,
                    CreateOptions.AllowedForAll)
                    .GetComponent<PlayerComponent>();

                bot.InitBotPlayer();

                // The bot's identity and hero choice come from the JSON entry. fed_id,
                // avatarHeroId and selectedHeroId must be present, while the numeric fields are
                // read with SafeGetInt.
                bot.FedId = new Credential(CredentialType.fed_id, botInfo["fed_id"].ToString());
                // The display name still comes from the fake-name list, not from the JSON.
                bot.PlayerName = GetBotPlayerName($"BotPlayer{numberOfBot}");
                bot.AvatarHeroId = botInfo["avatarHeroId"].ToString();
                bot.SelectedHeroId = botInfo["selectedHeroId"].ToString();
                bot.SelectedHeroLevel = botInfo.SafeGetInt("selectedHeroLevel");
                bot.UniqueID = botInfo.SafeGetInt("selectedHeroUniqueId");
                bot.SelectedHeroStar = botInfo.SafeGetInt("selectedHeroStar");

                bot.GameObject.FinishCreate();
                bot.UserCurrentLobbyState = UserLobbyState.Ready;
                bot.State = PlayerState.Running;
                bot.IsProfileReleaseFromTS = true;    // Bot release TS
                // A MOBA bot joins the team named in "team" (default "Player") and is moved from
                // Ready to ReadyChecked.
                if (isMobaBot == true)
                {
                    AssignFactionToPlayer(bot, botInfo.SafeGetString("team", "Player"));
                    bot.UserCurrentLobbyState = UserLobbyState.ReadyChecked;
                }
            }
        }
        #endregion

    }
}
