/*
 * Adds to the multiplayer component a lazily built lookup from member-name tokens to numeric
 * codes, plus the nested event-argument, team, chat and enum types that its events and
 * synchronization use. The lookup map is filled once under a type-wide lock, then reused; keys it
 * does not hold are handed on to Component's matching static method one level higher. The argument
 * classes are plain property bags. Any property that a chosen constructor does not set stays at
 * its default value.
 */
using Ixtarex.Sequences;
using Game.ConfigurationFiles;
using Game.Managers;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;

namespace Game
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	using Ixtarex.Engine;
	using Ixtarex.Engine.Math;
	using Ixtarex.OnlinePlatform;
	using Game.Tracking;
	
	public partial class MultiplayerComponent : Component, IFastAccess
	{
#region Fast Token Generated
#pragma warning disable 414
		/// <summary>
		/// Stays null until the first nrv call. After that it holds every member name of this type,
		/// each keyed by type key and name, mapped to its 1-based position in the name array.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// On a static method, Synchronized locks on the type, so only one caller at a time can run
		/// the null check and build. The map is therefore built only once.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static new int nrv(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
            // Lazy build: the first call pays for filling the map; later calls only do the lookup.
            if(__FastAccessMap == null)
            {
                const string typeKey = "[Game.dll]Game.MultiplayerComponent";
                string[] memberNames =
                {
                    "CurrentLobbyStateEndTime", "currentWaitForPlayerCount", "BotFakeNames", "UsingDebugMobaLevel",
                    "wonSent", "winningTeam", "winningTeamName", "backupRoomId", "WinningFaction",
                    "pingTimer", "previousPingTime", "pingValue", "pingSampleIndex", "isChampionSpawned",
                    "trackClientStart", "trackClientEnd", "isReconnect", "myCharacterRequested", "gameDatabase",
                    "multiSync", "fightManager", "mobaData", "gameplayComp", "matchmakingComp", "players",
                    "toRespawn", "OnTrackCharacterDeathEvent", "OnTrackProgressionDeathEvent",
                    "OnTrackProgressionDisconnectEvent", "OnPlayerReady", "OnAllPlayersRunning", "OnLevelLoaded",
                    "OnStartMultiplayerGame", "OnClientReconnection", "OnPreStartMultiplayerGame",
                    "OnEndMultiplayerGame", "OnCountdownUpdate", "OnEnterMobaBeginnerMode",
                    "OnGenericMultiplayerEvent", "OnPlayerActivityStateChangedEvent",
                    "InitialSynchronizationRequested", "OnMultiplayerFirstFrameProcessed",
                    "OnMultiplayerServerStartReconnection", "lastSyncPacketReceived", "StartGSMatchMakingEvent",
                    "pendingWaitingForPlayersStateChangeTokenSource", "isRollingBackToWaitingForPlayers",
                    "fakeTimeoutForClient", "isForcePreStartPending", "isFinalisingMatchmaking",
                    "isMatchmakingFinalised", "ClientMobaInteractionEvent", "startMatchWarningTriggered",
                    "isBroadcastingStartMatchError", "EndGSEndFightEvent", "QuickChatMessages",
                    "MOBAHeroID_StringValues", "Factions", "PlayerCameraTemplate", "DefaultCharacterTemplate",
                    "DefaultFactionName", "PlayerVisualTemplate", "PlayerTemplate", "MultiplayerTeamsInfo",
                    "TotalNumberOfPlayers", "IsGameFull", "UseVisionRangeForVisibility", "PlayerAINames",
                    "PlayerMinCount", "PlayerMinCountToStartGame", "FillGameWithBots", "CanPlayerMidJoin",
                    "IsGameStarted", "IsPreGameStarted", "IsGameFinished", "IsInBeginnerMode",
                    "BeginnerModeMaxGameCount", "BeginnerModeAllyStatModifier", "BeginnerModeEnemyStatModifier",
                    "BeginnerModeNeutralStatModifier", "MOBARecallSkillTemplate", "COOPReviveSkillTemplate",
                    "BotFakeNamesFile", "SimulateOnline", "PingGoodThreshold", "PingAverageThreshold",
                    "PingInterval", "PingValue", "PingSampleCount", "LatencyConditionValue", "MyPlayer",
                    "AvailableHeroesUniqueId", "OwnCharacter", "StartTime", "EndTime", "OffetTime", "GameTime",
                    "DelayForReadycheckingMS", "DelayForHeroSelectionMS", "GraceDelayTimeToJoinRoom",
                    "ForcePreStartDelay", "CountdownBeforeStartingMS", "ClientTimeoutDelay", "DelayForBotInput",
                    "AutomaticRespawn", "RespawnHealthPercentage", "MyCharacter", "IsJoinableOverride",
                    "PlayersGameObjectContainer", "Players", "ConnectedPlayers", "BotPlayers",
                    "CanProcessSynchronizationPacket"
                };

                // The map is filled in a local and stored in the static field only when complete,
                // so the field is either null or fully populated.
                var map = new Dictionary<FastTokenKey, int>(memberNames.Length);
                for (int i = 0; i < memberNames.Length; ++i)
                {
                    // Codes start at 1 rather than 0: the first name maps to 1, and "wonSent",
                    // fifth in the array, maps to 5.
                    map[new FastTokenKey(typeKey, memberNames[i])] = i + 1;
                }
                __FastAccessMap = map;
            }

            // A key not declared here is passed to Component's matching static method with level
            // raised by one. Each step up the type chain adds one to the level carried in the
            // result.
            if(!__FastAccessMap.TryGetValue (fastTokenKey, out var res))
            {
                return Component.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            // The index sits in the low 24 bits and the level in the bits above. For "wonSent" at
            // level 2 the result is 5 | (2 << 24) = 33554437. A level of 128 or more reaches the
            // sign bit and gives a negative value.
            return res | (level << 24);
		}
#pragma warning restore 414
#endregion
		
		#region Events
		/// <summary>
		/// Pairs a faction with how many players belong to it; both properties are freely settable.
		/// </summary>
		public class TeamInfos
		{
			public  FactionComponent TeamFaction { get; set; } 
			public int NumberOfPlayers { get; set; }
		}

		/// <summary>
		/// Two constructors fill disjoint parts. The first describes a kill through Attacker and
		/// Killed, leaving Player and Reason null. The second describes one player with a reason,
		/// leaving Attacker and Killed null. Handlers must check which group is set.
		/// </summary>
		public class GameInteractionEventArgs : EventArgs
		{
			public DamageReceivedEventArgs Attacker { get; private set; }
			public HealthComponent Killed { get; private set; }
			public IEnumerable<PlayerComponent> Players { get; private set; }
			
			public string ClientId { get; private set; }
			
			public string RoomId { get; private set; }
			
			public Time TotalTime { get; private set; }
			
			public string Reason { get; private set; }
			
			public PlayerComponent Player { get; private set; }
			
			public GameInteractionEventArgs(DamageReceivedEventArgs attacker, HealthComponent killed,
				IEnumerable<PlayerComponent> players, String clientId, String roomId, Time totalTime)
			{
				this.Attacker = attacker;
				this.Killed = killed;
				this.Players = players;
				this.ClientId = clientId;
				this.RoomId = roomId;
				this.TotalTime = totalTime;
			}
			
			/// <summary>
			/// Unlike the other constructor, this one sets Reason and Player and never touches
			/// Attacker or Killed.
			/// </summary>
			public GameInteractionEventArgs(PlayerComponent player, IEnumerable<PlayerComponent> players, string reason, String clientId, String roomId, Time totalTime)
			{
				this.Player = player;
				this.Players = players;
				this.ClientId = clientId;
				this.RoomId = roomId;
				this.TotalTime = totalTime;
				this.Reason = reason;
			}
		}

		/// <summary>
		/// Carries the new countdown value as a plain integer; nothing here bounds or checks it.
		/// </summary>
		[Scriptable]
		public class CountdownUpdateEvent : EventArgs
		{
			public int NewValue { get; set; }
		}

		/// <summary>
		/// Wraps a single free-form text message for handlers.
		/// </summary>
		[Scriptable]
		public class GenericMessageEvent : EventArgs
		{
			public string Message { get; set; }
		}
		
		/// <summary>
		/// The parameterless constructor leaves ClientID and MatchGUID null and every team count
		/// and average at 0.
		/// </summary>
		public class StartGSMatchMakingEventArgs : EventArgs
		{
			public String ClientID { get; set;}

			//MATCH GUID
			public String MatchGUID { get; set;}

			//Number of Bots in Team A			
			public int NbBotsA { get; set;}
			
						
			//Number of Bots in Team B
			public int NbBotsB { get; set;}

			//Number of Users in Team A
			public int NbUserA { get; set;}
			
			//Number of Users in Team B
			public int NbUserB { get; set;}
			
			//Average Points Team A
			public int NbAvgA { get; set;}
			
			//Average Points Team B
			public int NbAvgB { get; set;}

			public StartGSMatchMakingEventArgs(String cId, String mUid)
			{
				this.ClientID = cId;
				this.MatchGUID = mUid;
			}

			/// <summary>
			/// Leaves all properties at their defaults, so the caller must set them afterwards.
			/// </summary>
			public StartGSMatchMakingEventArgs()
            {

            }
		}

		/// <summary>
		/// Bundles per-client match telemetry. The constructor starts counts at 0 and strings at
		/// empty, and Difficulty at Normal; the caller fills in the rest.
		/// </summary>
		public class ClientMobaInteractionEventArgs : EventArgs
		{
			// Players AFK Time
			public int AFKTime { get; set; }
			public IEnumerable<PlayerComponent> Players { get; set;}
			
			public int JoinEvent { get; set;}
			
			public Time LoadingTime { get; set;}
			
			public int Lobby { get; set; }
			
			public String MatchGUID { get; set; }
			
			public MobaAction MobaAction { get; set; }

			public Result Result { get; set; }
			
			public Time TimeSpent { get; set; }
			
			public T_GameMode GameMode {get; set;}

			public Difficulty Difficulty { get; set; }
			
			public String TalentList { get; set; }
			
			public String CoopBossId { get; set; }

            /// <summary>
            /// MobaAction, Result and GameMode are not assigned here and keep their type defaults.
            /// Players is null, not an empty sequence.
            /// </summary>
            public ClientMobaInteractionEventArgs()
			{
				this.AFKTime = 0;
				this.Players = null;
				this.JoinEvent = 0;
				this.LoadingTime = default(Time);
				this.Lobby = 0;
				// Strings start empty rather than null, so consumers can read them without a null
				// check.
				this.MatchGUID = "";
				this.TimeSpent = default(Time);
				Difficulty = Difficulty.Normal;
				TalentList = "";
				CoopBossId = "";
			}
		}

		/// <summary>
		/// Extends the start-of-match counts with per-team kill totals and the winning team.
		/// </summary>
		public class EndGSEndFightEventArgs : EventArgs
        {
			public String ClientID { get; set;}

			//MATCH GUID
			public String MatchGUID { get; set;}

			//Number of Bots in Team A			
			public int NbBotsA { get; set;}
			
						
			//Number of Bots in Team B
			public int NbBotsB { get; set;}

			//Number of Users in Team A
			public int NbUserA { get; set;}
			
			//Number of Users in Team B
			public int NbUserB { get; set;}
			
			//Average Points Team A
			public int NbAvgA { get; set;}
			
			//Average Points Team B
			public int NbAvgB { get; set;}

			//Kills Team A (number)
			public int KillsA { get; set;}
			
			//Kills Team B (number)
			public int KillsB { get; set;}

			/// <summary>
			/// The winning team is a plain integer; nothing in this class ties it to a particular
			/// team numbering.
			/// </summary>
			public int WinnigTeam { get; set;}
			

			public EndGSEndFightEventArgs(String cId, String mUid)
			{
				this.ClientID = cId;
				this.MatchGUID = mUid;
			}

			/// <summary>
			/// As with the start-event arguments, all strings stay null and all counts stay 0 until
			/// set.
			/// </summary>
			public EndGSEndFightEventArgs()
            {

            }
		}

		#endregion Events

		#region Fields
        /// <summary>
        /// Records which player sent a quick chat message and the identifier of that message.
        /// </summary>
        public class ChatMessageInfo
        {
	        public PlayerComponent Sender { get; set; }
            public string MessageId { get; set; }
        }
        #endregion Fields
    
        /// <summary>
        /// Enumeration for type of synchronization used in multiplayer component
        /// All:            all the parts of the received synchronization packet will be synchronized
        /// PropertyOnly:   only entity properties will be synced (MyPlayer for example)
        /// CurrentStateOnly: only networked state machines current state will be synced
        /// </summary>
        public enum InitialSyncronizationType
        {
			All,
	        PropertyOnly, 
            CurrentStateOnly,
            /// <summary>
            /// Has no entry in the summary above; its handling is not defined in this class.
            /// </summary>
            NewPlayerConnected
        }

        /// <summary>
        /// Three ordered latency grades; nothing here maps ping values onto them.
        /// </summary>
        public enum LatencyCondition
        {
	        Good,
	        Average,
	        Bad
        }
	}
}
