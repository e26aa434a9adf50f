/*
 * Holds the multiplayer match's tuning properties, the team quick-chat relay, a latency overlay,
 * and developer cheat commands. Each static DebugAxe entry point looks up the world's global
 * MultiplayerComponent and calls a matching Remote instance method. Those methods first go through
 * RemoteCall, and the rest of the body acts only when a source is present or SimulateOnline is
 * set. The acting side also requires a developer profile for the caller's FedId, unless
 * SimulateOnline is set. Quick chat goes SendQuickChatMessage → BroadcastQuickChatMessage, which
 * records the message per faction and sends it as an RPC to every connected player of the sender's
 * faction. QuickChatMessages has keys only after InitQuickChat has run over MultiplayerTeamsInfo.
 */
namespace Game
{
	using System.Collections.Generic;
	using System;
	using System.Linq;
	using System.Diagnostics;
	using Ixtarex;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Diagnostics;
	using Ixtarex.Sequences;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using Ixtarex.Aspects;
	using Ixtarex.OnlinePlatform;
	using Ixtarex.RunnerGame.BeastMode;
	using Ixtarex.Aspects.FastComponentAccess;
	using Connection = Ixtarex.Engine.Connection;
	using BitStream = Ixtarex.Util.BitStream;
	using Random = System.Random;
	using Debug = Ixtarex.Logs.Debug;
	using DebugAxe = Ixtarex.Engine.UI.Diagnostics.DebugAttribute;
	using Permission = Ixtarex.Engine.RemoteAttribute.Permission;
	using LogCategory = Ixtarex.Logs.LogCategory;
	using TransportProtocol = Ixtarex.Engine.TransportProtocol;
	using Vector2 = Ixtarex.Engine.Vector2;
	using Quaternion = Ixtarex.Engine.Quaternion;
	using Vector3 = Ixtarex.Engine.Vector3;
	using Vector4 = Ixtarex.Engine.Vector4;

	public partial class MultiplayerComponent : Component, IFastAccess
	{
		[DebugAxe("Multiplayer")]
		static public bool UseDebugRemoteServerFlow { get; set; } = false;

		[DebugAxe("Multiplayer")]
		static public bool ReduceBotFillingWait { get; set; } = false;
		public static int ForceChampionStars { get; set; } = -1;
		public static int ForceChampionLevel { get; set; } = -1;
		public static float ChampionHealthModifier { get; set; } = 0;
		public static float ChampionAttackModifier { get; set; } = 0;
		public static float ChampionDefenseModifier { get; set; } = 0;

		[FileName("*tx", "*.*")]
		public string PlayerCameraTemplate { get; set; } = "Templates/camera/playercamera.tx";

		[Choice("MOBAHeroID_StringValues")]
		public string DefaultCharacterTemplate { get; set; } = "archergirl_nature";
		public string DefaultFactionName { get; set; } = "Player";

		[FileName("*tx", "*.*")]
		public string PlayerVisualTemplate { get; set; } = "Templates/characters/common/playervisual.tx";

		[FileName("*.tx", "*.*")]
		public string PlayerTemplate { get; set; } = "Templates/moba/player.tx";

		/// <summary>
		/// Each entry's TeamFaction becomes a key of QuickChatMessages in InitQuickChat.
		/// </summary>
		public List<TeamInfos> MultiplayerTeamsInfo { get; set; } = new List<TeamInfos>();

		public List<string> PlayerAINames { get; set; } = new List<string> { "AI/touchcontrol_ai.tx" };

		public int PlayerMinCount { get; set; } = 1;
		public int PlayerMinCountToStartGame { get; set; } = 4;
		public bool FillGameWithBots { get; set; } = true;
		public bool CanPlayerMidJoin { get; set; } = true;

		public int PingGoodThreshold { get; set; } = 60;
		public int PingAverageThreshold { get; set; } = 100;
		public float PingInterval { get; set; } = 5.0f;
		public int PingSampleCount { get; set; } = 10;

		/// <summary>
		/// These delays are in milliseconds, e.g. 30 * 1000 is 30 seconds.
		/// </summary>
		public int DelayForReadycheckingMS { get; set; } = 30 * 1000;
		public int DelayForHeroSelectionMS { get; set; } = 30 * 1000;
		public int GraceDelayTimeToJoinRoom { get; set; } = 30 * 1000; //30s extra time to wait for the client to join the room after starting (before it states them afk). apply also to force pre start timer

		public int BeginnerModeMaxGameCount { get; set; } = 1;
		public float BeginnerModeAllyStatModifier { get; set; } = 1.0f;
		public float BeginnerModeEnemyStatModifier { get; set; } = 1.0f;
		public float BeginnerModeNeutralStatModifier { get; set; } = 1.0f;

		public int ForcePreStartDelay { get; set; } = 180;//180 seconds. delay until pre race is force started if not all players have joined the arena
		public int ClientTimeoutDelay { get; set; } = 20*1000;// 20s, time that it will wait affter not reciving any messages from client to timeout it

		[FileName("All", "*.tx")]
		public string MOBARecallSkillTemplate { get; set; } = "Skills/mobasummonerskill/mobasummonerskill_recall.tx";
		public Time DelayForBotInput { get; set; } = Time.FromSeconds(1);

		public bool AutomaticRespawn { get; set; } = true;
		public float RespawnHealthPercentage { get; set; } = 1.0f;

		public string BotFakeNamesFile { get; set; } = "Config/BotFakeNames.json";

		String winningTeamName = "";
		String backupRoomId = "";

		List<PlayerComponent> players = new List<PlayerComponent>();
		List<Tuple<PlayerComponent, CharacterSpawnInfo, Time>> toRespawn = new List<Tuple<PlayerComponent, CharacterSpawnInfo, Time>>();

		[DebugAxe("Multiplayer")]
		static public bool UsePlayerPartySpawner { get; set; } = false;

		/// <summary>
		/// Set by SendFakeClientTimeout to the calling client's FedId, and null until then.
		/// </summary>
		public Credential fakeTimeoutForClient = null;

		/// <summary>
		/// Quick-chat history per faction; a faction has a list only if it was in
		/// MultiplayerTeamsInfo when InitQuickChat last ran.
		/// </summary>
		Dictionary<FactionComponent, List<ChatMessageInfo>> QuickChatMessages = new Dictionary<FactionComponent, List<ChatMessageInfo>>();

		/// <summary>
		/// Clears all keys first, then adds one empty list per team faction; a faction listed twice
		/// just gets its list replaced, so it still has one entry.
		/// </summary>
		private void InitQuickChat()
		{
			QuickChatMessages.Clear();
			foreach(var team in MultiplayerTeamsInfo)
			{
				QuickChatMessages[team.TeamFaction] = new List<ChatMessageInfo>();
			}
		}

		/// <summary>
		/// Keeps the keys and empties each list; factions without a key are skipped rather than
		/// added.
		/// </summary>
		private void ResetQuickChat()
		{
			foreach(var team in MultiplayerTeamsInfo)
			{
				if(QuickChatMessages.ContainsKey(team.TeamFaction))
				{
					QuickChatMessages[team.TeamFaction].Clear();
				}
			}
		}

		/// <summary>
		/// Messages sent before the game has started are dropped without notice.
		/// </summary>
		public void SendQuickChatMessage(string messageId)
		{
			if (IsGameStarted)
				BroadcastQuickChatMessage(messageId);
		}

		[Remote(Permission.Runtime, Permission.Server, direct: true, once: false)]
		void BroadcastQuickChatMessage(string messageId, RemoteSource source = null)
		{
			// When ShouldInvoke is true, the call is passed on with messageId and this invocation
			// stops; the code below runs with source set, and source.FedId identifies the sender.
			var remoteCall = this.RemoteCall();
			if(remoteCall.ShouldInvoke)
			{
				remoteCall.Invoke(messageId);
				return;
			}

			// An unknown FedId means nothing is recorded and nothing is sent.
			var player = GetPlayer(source.FedId);
			if(player != null)
			{
				// The relay below runs even when the sender's faction has no history list; only
				// the recording is skipped.
				if (QuickChatMessages.ContainsKey(player.Faction))
				{
					QuickChatMessages[player.Faction].Add(new ChatMessageInfo { Sender = player, MessageId = messageId });
				}

				SendQuickChatMessageToFactionPlayers(player, messageId);
			}
		}

		void SendQuickChatMessageToFactionPlayers(PlayerComponent from,string messageId)
		{
			// The faction members are copied with ToList before sending; the sender matches its
			// own faction, so it receives its own message too.
			foreach (var player in (from p in Players where p.Faction == @from.Faction select p).ToList())
			{
				// Comparing to true skips both a null connection and one that is no longer
				// connected.
				if (player.Connection?.IsConnected == true)
				{
					SendQuickChatMessageToPlayer(from, messageId, player.Connection);
				}
			}
		}

		void SendQuickChatMessageToPlayer(PlayerComponent from, string messageId, Connection connection)
		{
			// The RPC carries the name of the public two-argument overload below, along with the
			// sender and message id, and goes out ReliableOrdered to this single connection.
			var packet = NetworkPacket.CreatePacket(World,NetworkPacketType.RPC);
			packet.BitStream.Write(new RPC(nameof(SendQuickChatMessageToPlayer), this, from, messageId));
			World.Synchronization.SendPacket(packet, connection, TransportProtocol.ReliableOrdered);
		}

		[Remote(Permission.Server, Permission.Runtime)]
		public void SendQuickChatMessageToPlayer(PlayerComponent from, string messageId)
		{
			this.RemoteCall().CheckAndInvoke(from, messageId);
		}

		[DebugAxe("Multiplayer")]
		public static void SendQuickChatMessageCheat()
		{ 
			GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>()?.SendQuickChatMessage("test");
		}

		/// <summary>
		/// Static handle of the overlay text, shared by all instances; -1 means no label exists.
		/// DisplayLatencyInfos toggles it and ShowMultiplayerDebugInfos writes to it.
		/// </summary>
		static int LabelId = -1;
		/// <summary>
		/// Rebuilds the whole overlay string on each call and does nothing while no label exists or
		/// no DebugDisplayComponent is present.
		/// </summary>
		private void ShowMultiplayerDebugInfos()
		{
			if (LabelId != -1)
			{
				var debugDisplay = World.GetGlobalComponent<DebugDisplayComponent>();
				if (debugDisplay != null)
				{
					string strInfos = "";
					if(World.Client.CurrentClientLink != null)
					{
						strInfos += $"Latency(RTT) : {World.Client.CurrentClientLink.RTT}\n";

						if(MyPlayer != null)
						{
							// Shows -1 when the player has no character object or no
							// CharacterComponent.
							strInfos += $"AutoAttackSkill : {MyPlayer.CharacterObject?.GetComponent<CharacterComponent>()?.AutoAttackSkill.LastTriggeredSkilllatency ?? -1}\n";
						}

						strInfos += $"Team : {MyPlayer?.Faction?.Name ?? "null"}\n";
						strInfos += $"IsInactive : {MyPlayer?.IsPlayerWasInative() }\n";

						//server-client drift stuff
						strInfos += $"Ping : {PingValue}\n";
						strInfos += $"LatencyCondition : {LatencyConditionValue}\n";
						strInfos += $"ServerAVG Lat: {multiSync?.SetFrameIdLatencyAvg}({multiSync?.ServerFPSAvg})\n";
						strInfos += $"ServerMax Lat: {multiSync?.SetFrameIdLatencyMax.Latency}({multiSync?.SetFrameIdLatencyMax.FPS})\n";
						strInfos += $"ServerMinLat: {multiSync?.SetFrameIdLatencyMin.Latency}({multiSync?.SetFrameIdLatencyMin.FPS})\n";

						strInfos += $"PacketDrop: {multiSync?.DropedSyncPacket}\n";

						strInfos += $"FPS: {World.RenderStats.FPS}\n";

						strInfos += $"Host: {World.Client.CurrentClientLink.Room?.ControllerHost}\n";

						if(MyPlayer != null)	{
							// The respawn delay comes from the current GameTime and the player's
							// level, and only its whole-seconds part is shown.
							strInfos += $"Respawn time: {mobaData.CalculateRespawnDelay(GameTime, MyPlayer.Level).Seconds}s";
						}
					}
					else
					{
						// Without a client link only this line is shown, so no player, ping or
						// server data appears.
						strInfos += "gs not connected\n";
					}
					debugDisplay.SetText(LabelId, strInfos);
				}
			}
		}

		[DebugAxe("Multiplayer")]
		public static void DisplayLatencyInfos()
		{
			var debugDisplay = GameApplication.Instance.World.GetGlobalComponent<DebugDisplayComponent>();
			if (debugDisplay != null)
			{
				// The first call turns the debug texts on and creates an empty label; the next
				// call deletes it and resets the handle to -1.
				if (LabelId == -1)
				{
					DebugDisplayComponent.ShowDebugDisplayTexts = true;
					LabelId = debugDisplay.CreateText("");
				}
				else
				{
					debugDisplay.DeleteText(LabelId);
					LabelId = -1;
				}
			}
		}

		[DebugAxe("Multiplayer")]
		public static void PlayerGodMode()
		{
			// Like the wrappers below, this does nothing when the world has no
			// MultiplayerComponent.
			GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>()?.SendPlayerGodModeCheat();
		}
		[DebugAxe("Multiplayer")]
		public static void PlayerDamageCheat()
		{
			GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>()?.SendPlayerDamageCheat();
		}
		[DebugAxe("Multiplayer")]
		public static void PlayerAutoMode()
		{
			GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>()?.SendPlayerAutoModeCheat();
		}
		[DebugAxe("Multiplayer")]
		public static void ChampionsLevelUpCheat()
		{
			GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>()?.SendChampionsLevelUpCheat();
		}
		[DebugAxe("Multiplayer")]
		public static void SkipTimeCheat()
		{
			GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>()?.SendSkipTimeCheat();
		}
		[DebugAxe("Multiplayer")]
		public static void ResetBeginnerModeMOBAFlag()
		{
			PlayerProfileComponent playerProfileComponent = GameApplication.Instance.World.GetGlobalComponent<PlayerProfileComponent>();
			// The request task is started with the world's cancellation token and is not awaited,
			// so its result and any failure are not seen here.
			playerProfileComponent?.ResetBeginnerModeMOBAFlagRequest(GameApplication.Instance.World.CancellationToken).FireAndForgetTask();
		}
		[DebugAxe("Multiplayer")]
		public static void SkipBeginnerModeMOBA()
		{
			PlayerProfileComponent playerProfileComponent = GameApplication.Instance.World.GetGlobalComponent<PlayerProfileComponent>();
			playerProfileComponent?.SkipBeginnerModeMOBARequest(GameApplication.Instance.World.CancellationToken).FireAndForgetTask();
		}
		[DebugAxe("Multiplayer")]
		public static void DebugFakeRequest()
		{
			PlayerProfileComponent playerProfileComponent = GameApplication.Instance.World.GetGlobalComponent<PlayerProfileComponent>();
			GameClientComponent gameClients = GameApplication.Instance.World.GetGlobalComponent<GameClientComponent>();
			// Sends the fake request with the value 7000 and the world's cancellation token,
			// without awaiting it.
			playerProfileComponent?.DebugFakeRequest(7000, GameApplication.Instance.World.CancellationToken).FireAndForgetTask();
		}

		[DebugAxe("Multiplayer")]
		public static void FakeClientTimeout()
		{
			GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>()?.SendFakeClientTimeout();
		}

		/// <summary>
		/// Maps display names to level ids for the DebugMethodParam picker of DebugMobaLevel; a new
		/// dictionary is built on every read.
		/// </summary>
		[DebugAxe("Multiplayer")]
		public static Dictionary<string, object> DebugLevelIndexValue
		{
			get
			{
				return new Dictionary<string, object>
				{
					{"moba", 0 },
					{"mobabeta", 1 },
				};
			}
		}

		[DebugAxe("Multiplayer")]
		public static void DebugMobaLevel([DebugMethodParam("DebugLevelIndexValue")] int id)
		{
			DebugLevelIndex = id;
		}

		/// <summary>
		/// Written only by DebugMobaLevel; the picker offers 0 or 1.
		/// </summary>
		public static int DebugLevelIndex { get; private set; } = 0;

		[DebugAxe("Multiplayer")]
		public static void TriggerCrashManaged()
		{
			// The mode argument picks the crash kind in SendTriggerCrash: 0 managed, 1 native, 2
			// the caller's Morpheme network.
			GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>()?.SendTriggerCrash(0);
		}

		[DebugAxe("Multiplayer")]
		public static void TriggerCrashNative()
		{
			GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>()?.SendTriggerCrash(1);
		}

		[DebugAxe("Multiplayer")]
		public static void TriggerCrashMorpheme()
		{
			GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>()?.SendTriggerCrash(2);
		}

		[Remote(Permission.Runtime, Permission.Server, direct: true, once: false)]
		public void SendPlayerGodModeCheat(RemoteSource source = null)
		{
			// When CheckAndInvoke returns true, the call is handled through RemoteCall and this
			// body stops; the same pattern opens each cheat below.
			if (this.RemoteCall().CheckAndInvoke() == true)
			{
				return;
			}

			// With SimulateOnline the developer check is skipped and the local MyPlayer is the
			// target; otherwise the caller found by source.FedId must have a developer profile.
			if (source != null || SimulateOnline == true)
			{
				if (SimulateOnline || World.GetProfileComponent(source.FedId)?.IsDeveloper == true)
				{
					var player = SimulateOnline ? MyPlayer : GetPlayer(source.FedId);
					if (player != null && player.Character != null)
					{
						// Both flags are flipped on every call, so calling twice restores the
						// starting state.
						player.Character.Health.GodModeCheat = player.Character.Health.GodModeCheat == false;
						player.Character.Health.Invulnerable = !player.Character.Health.Invulnerable;
					}
				}
			}
		}

		[Remote(Permission.Runtime, Permission.Server, direct: true, once: false)]
		public void SendPlayerDamageCheat(RemoteSource source = null)
		{
			if (this.RemoteCall().CheckAndInvoke() == true)
			{
				return;
			}

			if (source != null || SimulateOnline == true)
			{
				if (SimulateOnline ||  World.GetProfileComponent(source.FedId)?.IsDeveloper == true)
				{
					var player = SimulateOnline ? MyPlayer : GetPlayer(source.FedId);
					if (player != null && player.Character != null)
					{
						// Toggles the character's damage multiplier cheat flag for the calling
						// player only.
						player.Character.MobaCheatDamageMultiplier = !player.Character.MobaCheatDamageMultiplier;
					}
				}
			}
		}

		[Remote(Permission.Runtime, Permission.Server, direct: true, once: false)]
		public void SendPlayerAutoModeCheat(RemoteSource source = null)
		{
			if (this.RemoteCall().CheckAndInvoke() == true)
			{
				return;
			}

			if (source != null || SimulateOnline == true)
			{
				if (SimulateOnline || World.GetProfileComponent(source.FedId)?.IsDeveloper == true)
				{
					var player = SimulateOnline ? MyPlayer : GetPlayer(source.FedId);
					// The null checks are inside ToogleAutoModeForPlayer, so a FedId with no
					// player is ignored there.
					ToogleAutoModeForPlayer(player);
				}
			}
		}

		public void ToogleAutoModeForPlayer(PlayerComponent player)
		{
			if (player != null && player.Character != null)
			{
				player.ToogleAutoMode();
			}
		}

		[Remote(Permission.Runtime, Permission.Server, direct: true, once: false)]
		public void SendChampionsLevelUpCheat(RemoteSource source = null)
		{
			if (this.RemoteCall().CheckAndInvoke() == true)
			{
				return;
			}

			if (source != null || SimulateOnline == true)
			{
				if (SimulateOnline || World.GetProfileComponent(source.FedId)?.IsDeveloper == true)
				{
					// Applies to every player in the match, not just the caller.
					foreach (var player in Players)
					{
						if (player != null && player.Character != null)
						{
							// Players already at MaxLevel are skipped.
							if (player.Level < World.GetGlobalComponent<MOBADataComponent>().MaxLevel)
							{
								// Levels is indexed from level 1 at index 0: a level 3 player
								// gains Levels[2].XPForNextLevel added to their current XP.
								player.XP = player.XP + World.GetGlobalComponent<MOBADataComponent>().Levels[player.Level - 1].XPForNextLevel;
							}
						}
					}
				}
			}
		}

		[Remote(Permission.Runtime, Permission.Server, direct: true, once: false)]
		public void SendSkipTimeCheat (RemoteSource source = null)
		{
			if (this.RemoteCall().CheckAndInvoke() == true)
			{
				return;
			}

			if (source != null || SimulateOnline == true)
			{
				if (SimulateOnline || World.GetProfileComponent(source.FedId)?.IsDeveloper == true)
				{
					// Moves StartTime five minutes earlier; the GameTime in seconds that results
					// is then sent in a SendGameTimeServer RPC over ReliableOrdered with no target
					// connection given.
					StartTime = StartTime.AddMinutes(-5);

					var packet = NetworkPacket.CreatePacket(World, NetworkPacketType.RPC);
					packet.BitStream.Write(new RPC("SendGameTimeServer", this, GameTime.Seconds));
					World.Synchronization.SendPacket(packet, TransportProtocol.ReliableOrdered);
				}
			}
		}

		[Remote(Permission.Runtime, Permission.Server, direct: true, once: false)]
		public void SendFakeClientTimeout(RemoteSource source = null)
		{
			if (this.RemoteCall().CheckAndInvoke() == true)
			{
				return;
			}

			if (source != null || SimulateOnline == true)
			{
				if (SimulateOnline || World.GetProfileComponent(source.FedId)?.IsDeveloper == true)
				{
					// With SimulateOnline and no source, this stores default instead of a caller
					// id.
					fakeTimeoutForClient = source?.FedId ?? default;
				}
			}
		}

		[Remote(Permission.Runtime, Permission.Server, direct: true, once: false)]
		public void WinMultiplayerCheat(FactionComponent clientFaction, bool win, RemoteSource source = null)
		{
			if (this.RemoteCall().CheckAndInvoke(clientFaction, win) == true)
			{
				return;
			}

			if (source != null || SimulateOnline == true)
			{
				if (SimulateOnline || World.GetProfileComponent(source.FedId)?.IsDeveloper == true)
				{
					if (win)
					{
						// On a win, clientFaction is passed to EndFight.
						fightManager.EndFight(clientFaction, null);
					}
					else
					{
						// On a loss, the first active faction that is an enemy of clientFaction is
						// passed instead; if none is found, FirstOrDefault gives null and EndFight
						// receives null.
						FactionComponent enemyfaction = World.EnumerateActiveComponents<FactionComponent>().Where(x => x.IsEnemy(clientFaction)).FirstOrDefault();
						fightManager.EndFight(enemyfaction, null);
					}
				}
			}
		}

		[Remote(Permission.Runtime, Permission.Server, direct: true, once: false)]
		public void SendTriggerCrash(int mode, RemoteSource source = null)
		{
			if (this.RemoteCall().CheckAndInvoke(mode) == true)
			{
				return;
			}

			// Unlike the other cheats there is no SimulateOnline path; the source's profile must
			// be a developer.
			if (World.GetProfileComponent(source.FedId)?.IsDeveloper == true)
			{
				GameServerComponent server = World.Server as GameServerComponent;

				if (mode == 0)
					server.TriggerServerCrashManaged();
				else if (mode == 1)
					server.TriggerServerCrashNative();
				else if (mode == 2)
				{
					PlayerComponent player = GetPlayer(source.FedId);
					// Mode 2 disposes the Morpheme network of the caller's character; modes other
					// than 0, 1 and 2 do nothing.
					World.GetGlobalComponent<MorphemeSystemComponent>().GetCharacterNetwork(player.Character.Morpheme.MorphemeNetworkPath, false).Dispose();
				}
			}
		}

		[DebugAxe("Multiplayer")]
		public static void Win()
		{
			MultiplayerComponent multiplayerComponent = GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>();
			// Called with no source, so RemoteCall handles the routing; Lose below follows the
			// same path with win false.
			if (multiplayerComponent?.MyPlayer?.Faction != null)
				multiplayerComponent.WinMultiplayerCheat(multiplayerComponent.MyPlayer.Faction, true);
		}
		[DebugAxe("Multiplayer")]
		public static void Lose()
		{
			MultiplayerComponent multiplayerComponent = GameApplication.Instance.World.GetGlobalComponent<MultiplayerComponent>();
			if (multiplayerComponent != null && multiplayerComponent.MyPlayer != null && multiplayerComponent.MyPlayer.Faction != null)
				multiplayerComponent.WinMultiplayerCheat(multiplayerComponent.MyPlayer.Faction, false);
		}

		[DebugAxe("Multiplayer")]
		public static void ActivateLocalMultiplayer()
		{
			// Sets both flags; nothing here sets them back.
			GameClientComponent.UseLocalRemoteServer = true;
			UseDebugRemoteServerFlow = true;
		}
	}
}
