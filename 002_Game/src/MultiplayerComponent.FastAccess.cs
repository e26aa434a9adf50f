/*
 * Exposes the fields, properties and events of MultiplayerComponent through integer tokens, as an
 * implementation of IFastAccess, so that callers can read or write a member by number instead of
 * by name. Both methods first look at the level argument: level 0 means a member declared here,
 * and any other level is handed to a base-class method with the level reduced by one. At level 0,
 * a switch maps each token from 1 to 113 to one member, and any other token throws
 * FastAccessException. SetFastValue casts the boxed object to the member's declared type before
 * assigning it, and it silently ignores ten tokens. GetFastValue returns every one of the 113
 * members boxed as object, including those ten.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Ixtarex.Collections;
using Ixtarex.Engine.Physics;
using DeltaDNA;

using VectorI3 = Ixtarex.Engine.Math.Vector3I;
using Ixtarex.Logs;

namespace Game
{
	public partial class MultiplayerComponent : Component, IFastAccess
	{
#region FastAccess
		/// <summary>
		/// Writes one member chosen by token. The value arrives as object, so each case casts it
		/// back to that member's exact declared type. For value-type members, a null value or a
		/// boxed value of another type makes the cast throw. For reference-type members, null
		/// passes through and is stored. No member is touched when the cast fails, because the cast
		/// runs before the assignment.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value) {
			// Any nonzero level goes to the base class, and that includes negative levels. Only
			// level 0 is resolved against this class's own switch.
			if (level != 0) {
				// The level is reduced by one before it is passed on. For example, a call with
				// level 2 reaches the base method as level 1, and the token is forwarded
				// unchanged. The token numbers in the switch below belong to level 0 only.
				base.__n93c51a8a61f0a7dde6eca4fe(token, level-1, value);
			}
			else {
				// Token numbers are fixed per member, and GetFastValue uses the same number for
				// the same member. Renumbering a case in one method without changing the other
				// would make a written value read back from a different member.
				switch (token) {
					// These ten tokens are valid and do not throw, but a write to them does
					// nothing. The value is never cast or stored, so even a value of the wrong
					// type passes through without any error. GetFastValue still returns a value
					// for each of these tokens.
					case 57: //global::Game.MultiplayerComponent.MOBAHeroID_StringValues
					case 65: //global::Game.MultiplayerComponent.TotalNumberOfPlayers
					case 66: //global::Game.MultiplayerComponent.IsGameFull
					case 88: //global::Game.MultiplayerComponent.PingValue
					case 93: //global::Game.MultiplayerComponent.OwnCharacter
					case 97: //global::Game.MultiplayerComponent.GameTime
					case 108: //global::Game.MultiplayerComponent.IsJoinableOverride
					case 110: //global::Game.MultiplayerComponent.Players
					case 111: //global::Game.MultiplayerComponent.ConnectedPlayers
					case 112: //global::Game.MultiplayerComponent.BotPlayers
						// The break leaves the switch with nothing assigned. The caller gets no
						// signal that the write was dropped.
						break;// modifier must be provided
					// Tokens start at 1. Token 0 falls through to the default case and throws.
					case /*global::Game.MultiplayerComponent.CurrentLobbyStateEndTime*/ 1:
						// Unboxing needs a boxed System.DateTime. A boxed DateTimeOffset or a
						// string holding a date throws instead of being converted.
						this.CurrentLobbyStateEndTime = (System.DateTime)value;
						break;
					case /*global::Game.MultiplayerComponent.currentWaitForPlayerCount*/ 2:
						// An unboxing cast to Int32 accepts only a boxed int. A boxed long or
						// short with the same numeric value, such as 5L, throws
						// InvalidCastException.
						this.currentWaitForPlayerCount = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.BotFakeNames*/ 3:
						// Only the list reference is stored, so the caller and this component then
						// share the same list object. Later changes the caller makes to that list
						// are visible here.
						this.BotFakeNames = (System.Collections.Generic.List<System.String>)value;
						break;
					case /*global::Game.MultiplayerComponent.UsingDebugMobaLevel*/ 4:
						// A boxed bool is required here. Null, or an int such as 1, throws during
						// the cast.
						this.UsingDebugMobaLevel = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.wonSent*/ 5:
						this.wonSent = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.winningTeam*/ 6:
						// A boxed Int32 is required, as for every int member below. Any range
						// limits on the team number are not checked at this point.
						this.winningTeam = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.winningTeamName*/ 7:
						this.winningTeamName = (System.String)value;
						break;
					case /*global::Game.MultiplayerComponent.backupRoomId*/ 8:
						this.backupRoomId = (System.String)value;
						break;
					case /*global::Game.MultiplayerComponent.WinningFaction*/ 9:
						// FactionComponent is a class reference, so null is accepted here and
						// clears the member.
						this.WinningFaction = (global::Game.FactionComponent)value;
						break;
					case /*global::Game.MultiplayerComponent.pingTimer*/ 10:
						// System.Single requires a boxed float. A boxed double such as 0.5 throws
						// even though the number would fit.
						this.pingTimer = (System.Single)value;
						break;
					case /*global::Game.MultiplayerComponent.previousPingTime*/ 11:
						this.previousPingTime = (System.DateTime)value;
						break;
					case /*global::Game.MultiplayerComponent.pingValue*/ 12:
						this.pingValue = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.pingSampleIndex*/ 13:
						// A boxed Int32 is stored as given. Nothing here compares it with
						// PingSampleCount (token 89) or limits it in any way.
						this.pingSampleIndex = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.isChampionSpawned*/ 14:
						this.isChampionSpawned = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.trackClientStart*/ 15:
						this.trackClientStart = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.trackClientEnd*/ 16:
						this.trackClientEnd = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.isReconnect*/ 17:
						this.isReconnect = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.myCharacterRequested*/ 18:
						this.myCharacterRequested = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.gameDatabase*/ 19:
						// The component references under tokens 19 to 24 are replaced as plain
						// assignments. The previous object is not notified, detached or checked by
						// this code.
						this.gameDatabase = (global::Game.GameDatabase)value;
						break;
					case /*global::Game.MultiplayerComponent.multiSync*/ 20:
						this.multiSync = (global::Game.MOBASynchronizationComponent)value;
						break;
					case /*global::Game.MultiplayerComponent.fightManager*/ 21:
						this.fightManager = (global::Game.FightManagerComponent)value;
						break;
					case /*global::Game.MultiplayerComponent.mobaData*/ 22:
						this.mobaData = (global::Game.MOBADataComponent)value;
						break;
					case /*global::Game.MultiplayerComponent.gameplayComp*/ 23:
						this.gameplayComp = (global::Game.GameplayComponent)value;
						break;
					case /*global::Game.MultiplayerComponent.matchmakingComp*/ 24:
						this.matchmakingComp = (global::Game.GameMatchmakingComponent)value;
						break;
					case /*global::Game.MultiplayerComponent.players*/ 25:
						// This sets the lowercase players member, token 25. The capitalised
						// Players member is token 110, which this method ignores.
						this.players = (System.Collections.Generic.List<global::Game.PlayerComponent>)value;
						break;
					case /*global::Game.MultiplayerComponent.toRespawn*/ 26:
						// The tuple element types must match exactly, including
						// Ixtarex.Engine.Time as the third item. A list with any other generic
						// arguments is a different type, and the cast fails.
						this.toRespawn = (System.Collections.Generic.List<System.Tuple<global::Game.PlayerComponent,global::Game.CharacterSpawnInfo,Ixtarex.Engine.Time>>)value;
						break;
					case /*global::Game.MultiplayerComponent.OnTrackCharacterDeathEvent*/ 27:
						// Each delegate member can only be assigned as a whole. Writing it
						// replaces every handler already subscribed, and writing null removes all
						// of them.
						this.OnTrackCharacterDeathEvent = (System.EventHandler<global::Game.MultiplayerComponent.GameInteractionEventArgs>)value;
						break;
					case /*global::Game.MultiplayerComponent.OnTrackProgressionDeathEvent*/ 28:
						this.OnTrackProgressionDeathEvent = (System.EventHandler<global::Game.MultiplayerComponent.GameInteractionEventArgs>)value;
						break;
					case /*global::Game.MultiplayerComponent.OnTrackProgressionDisconnectEvent*/ 29:
						this.OnTrackProgressionDisconnectEvent = (System.EventHandler<global::Game.MultiplayerComponent.GameInteractionEventArgs>)value;
						break;
					case /*global::Game.MultiplayerComponent.OnPlayerReady*/ 30:
						// The non-generic EventHandler cast fails for an EventHandler<T> instance,
						// even one with a matching handler method. Delegate types are not
						// convertible to one another by a cast.
						this.OnPlayerReady = (System.EventHandler)value;
						break;
					case /*global::Game.MultiplayerComponent.OnAllPlayersRunning*/ 31:
						this.OnAllPlayersRunning = (System.EventHandler)value;
						break;
					case /*global::Game.MultiplayerComponent.OnLevelLoaded*/ 32:
						this.OnLevelLoaded = (System.EventHandler)value;
						break;
					case /*global::Game.MultiplayerComponent.OnStartMultiplayerGame*/ 33:
						this.OnStartMultiplayerGame = (System.EventHandler)value;
						break;
					case /*global::Game.MultiplayerComponent.OnClientReconnection*/ 34:
						this.OnClientReconnection = (System.EventHandler)value;
						break;
					case /*global::Game.MultiplayerComponent.OnPreStartMultiplayerGame*/ 35:
						this.OnPreStartMultiplayerGame = (System.EventHandler)value;
						break;
					case /*global::Game.MultiplayerComponent.OnEndMultiplayerGame*/ 36:
						this.OnEndMultiplayerGame = (System.EventHandler)value;
						break;
					case /*global::Game.MultiplayerComponent.OnCountdownUpdate*/ 37:
						// EventHandler<CountdownUpdateEvent> must match exactly. An
						// EventHandler<EventArgs> or an EventHandler for another nested event type
						// throws.
						this.OnCountdownUpdate = (System.EventHandler<global::Game.MultiplayerComponent.CountdownUpdateEvent>)value;
						break;
					case /*global::Game.MultiplayerComponent.OnEnterMobaBeginnerMode*/ 38:
						this.OnEnterMobaBeginnerMode = (System.EventHandler)value;
						break;
					case /*global::Game.MultiplayerComponent.OnGenericMultiplayerEvent*/ 39:
						this.OnGenericMultiplayerEvent = (System.EventHandler<global::Game.MultiplayerComponent.GenericMessageEvent>)value;
						break;
					case /*global::Game.MultiplayerComponent.OnPlayerActivityStateChangedEvent*/ 40:
						// The type argument here is PlayerActivityState itself, not an EventArgs
						// subclass. The delegate passed in must be built with exactly that type
						// argument.
						this.OnPlayerActivityStateChangedEvent = (System.EventHandler<global::Game.PlayerActivityState>)value;
						break;
					case /*global::Game.MultiplayerComponent.InitialSynchronizationRequested*/ 41:
						// This member is an Action with two parameters, not an EventHandler. A
						// value of any other delegate type throws, and null clears the member.
						this.InitialSynchronizationRequested = (System.Action<global::Game.MultiplayerComponent.InitialSyncronizationType,Ixtarex.Engine.RemoteSource>)value;
						break;
					case /*global::Game.MultiplayerComponent.OnMultiplayerFirstFrameProcessed*/ 42:
						this.OnMultiplayerFirstFrameProcessed = (System.EventHandler)value;
						break;
					case /*global::Game.MultiplayerComponent.OnMultiplayerServerStartReconnection*/ 43:
						this.OnMultiplayerServerStartReconnection = (System.EventHandler)value;
						break;
					case /*global::Game.MultiplayerComponent.lastSyncPacketReceived*/ 44:
						// A boxed DateTime is stored as given, with no conversion between time
						// zones or DateTime kinds.
						this.lastSyncPacketReceived = (System.DateTime)value;
						break;
					case /*global::Game.MultiplayerComponent.StartGSMatchMakingEvent*/ 45:
						this.StartGSMatchMakingEvent = (System.EventHandler<global::Game.MultiplayerComponent.StartGSMatchMakingEventArgs>)value;
						break;
					case /*global::Game.MultiplayerComponent.pendingWaitingForPlayersStateChangeTokenSource*/ 46:
						// Only the reference is swapped. Nothing here cancels or disposes the
						// previously stored CancellationTokenSource.
						this.pendingWaitingForPlayersStateChangeTokenSource = (System.Threading.CancellationTokenSource)value;
						break;
					case /*global::Game.MultiplayerComponent.isRollingBackToWaitingForPlayers*/ 47:
						this.isRollingBackToWaitingForPlayers = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.fakeTimeoutForClient*/ 48:
						// The Credential object is stored by reference with no checks.
						this.fakeTimeoutForClient = (Ixtarex.OnlinePlatform.Credential)value;
						break;
					case /*global::Game.MultiplayerComponent.isForcePreStartPending*/ 49:
						this.isForcePreStartPending = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.isFinalisingMatchmaking*/ 50:
						this.isFinalisingMatchmaking = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.isMatchmakingFinalised*/ 51:
						this.isMatchmakingFinalised = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.ClientMobaInteractionEvent*/ 52:
						this.ClientMobaInteractionEvent = (System.EventHandler<global::Game.MultiplayerComponent.ClientMobaInteractionEventArgs>)value;
						break;
					case /*global::Game.MultiplayerComponent.startMatchWarningTriggered*/ 53:
						this.startMatchWarningTriggered = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.isBroadcastingStartMatchError*/ 54:
						this.isBroadcastingStartMatchError = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.EndGSEndFightEvent*/ 55:
						this.EndGSEndFightEvent = (System.EventHandler<global::Game.MultiplayerComponent.EndGSEndFightEventArgs>)value;
						break;
					case /*global::Game.MultiplayerComponent.QuickChatMessages*/ 56:
						// The whole dictionary, keyed by faction, is replaced. Both its key type
						// and the list element type must match exactly for the cast to succeed.
						this.QuickChatMessages = (System.Collections.Generic.Dictionary<global::Game.FactionComponent,System.Collections.Generic.List<global::Game.MultiplayerComponent.ChatMessageInfo>>)value;
						break;
					case /*global::Game.MultiplayerComponent.Factions*/ 58:
						// This replaces the faction list reference, and null is accepted.
						this.Factions = (System.Collections.Generic.List<global::Game.FactionComponent>)value;
						break;
					case /*global::Game.MultiplayerComponent.PlayerCameraTemplate*/ 59:
						// Template names under tokens 59 to 63 are plain strings. Null or empty
						// strings are stored without any check.
						this.PlayerCameraTemplate = (System.String)value;
						break;
					case /*global::Game.MultiplayerComponent.DefaultCharacterTemplate*/ 60:
						this.DefaultCharacterTemplate = (System.String)value;
						break;
					case /*global::Game.MultiplayerComponent.DefaultFactionName*/ 61:
						this.DefaultFactionName = (System.String)value;
						break;
					case /*global::Game.MultiplayerComponent.PlayerVisualTemplate*/ 62:
						this.PlayerVisualTemplate = (System.String)value;
						break;
					case /*global::Game.MultiplayerComponent.PlayerTemplate*/ 63:
						this.PlayerTemplate = (System.String)value;
						break;
					case /*global::Game.MultiplayerComponent.MultiplayerTeamsInfo*/ 64:
						// The element type must be the nested TeamInfos type. A list of any other
						// element type throws.
						this.MultiplayerTeamsInfo = (System.Collections.Generic.List<global::Game.MultiplayerComponent.TeamInfos>)value;
						break;
					case /*global::Game.MultiplayerComponent.UseVisionRangeForVisibility*/ 67:
						this.UseVisionRangeForVisibility = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.PlayerAINames*/ 68:
						this.PlayerAINames = (System.Collections.Generic.List<System.String>)value;
						break;
					case /*global::Game.MultiplayerComponent.PlayerMinCount*/ 69:
						this.PlayerMinCount = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.PlayerMinCountToStartGame*/ 70:
						// Nothing checks the minimum counts under tokens 69 and 70 against each
						// other or against zero.
						this.PlayerMinCountToStartGame = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.FillGameWithBots*/ 71:
						this.FillGameWithBots = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.CanPlayerMidJoin*/ 72:
						this.CanPlayerMidJoin = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.IsGameStarted*/ 73:
						// The state flags under tokens 73 to 76 are written independently. This
						// code does not check them against each other, so any combination can be
						// set.
						this.IsGameStarted = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.IsPreGameStarted*/ 74:
						this.IsPreGameStarted = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.IsGameFinished*/ 75:
						this.IsGameFinished = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.IsInBeginnerMode*/ 76:
						this.IsInBeginnerMode = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.BeginnerModeMaxGameCount*/ 77:
						this.BeginnerModeMaxGameCount = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.BeginnerModeAllyStatModifier*/ 78:
						// The modifiers under tokens 78 to 80 require boxed floats. A boxed double
						// or int throws.
						this.BeginnerModeAllyStatModifier = (System.Single)value;
						break;
					case /*global::Game.MultiplayerComponent.BeginnerModeEnemyStatModifier*/ 79:
						this.BeginnerModeEnemyStatModifier = (System.Single)value;
						break;
					case /*global::Game.MultiplayerComponent.BeginnerModeNeutralStatModifier*/ 80:
						this.BeginnerModeNeutralStatModifier = (System.Single)value;
						break;
					case /*global::Game.MultiplayerComponent.MOBARecallSkillTemplate*/ 81:
						this.MOBARecallSkillTemplate = (System.String)value;
						break;
					case /*global::Game.MultiplayerComponent.COOPReviveSkillTemplate*/ 82:
						this.COOPReviveSkillTemplate = (System.String)value;
						break;
					case /*global::Game.MultiplayerComponent.BotFakeNamesFile*/ 83:
						this.BotFakeNamesFile = (System.String)value;
						break;
					case /*global::Game.MultiplayerComponent.SimulateOnline*/ 84:
						this.SimulateOnline = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.PingGoodThreshold*/ 85:
						this.PingGoodThreshold = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.PingAverageThreshold*/ 86:
						this.PingAverageThreshold = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.PingInterval*/ 87:
						// PingInterval is a float, unlike the int ping thresholds under tokens 85
						// and 86. Each needs a boxed value of its own exact type.
						this.PingInterval = (System.Single)value;
						break;
					case /*global::Game.MultiplayerComponent.PingSampleCount*/ 89:
						this.PingSampleCount = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.LatencyConditionValue*/ 90:
						// The value must be a boxed LatencyCondition, the nested enum type, for
						// the cast to succeed.
						this.LatencyConditionValue = (global::Game.MultiplayerComponent.LatencyCondition)value;
						break;
					case /*global::Game.MultiplayerComponent.MyPlayer*/ 91:
						// PlayerComponent is a reference type, so null is accepted and stored.
						this.MyPlayer = (global::Game.PlayerComponent)value;
						break;
					case /*global::Game.MultiplayerComponent.AvailableHeroesUniqueId*/ 92:
						this.AvailableHeroesUniqueId = (System.Collections.Generic.List<System.String>)value;
						break;
					case /*global::Game.MultiplayerComponent.StartTime*/ 94:
						this.StartTime = (System.DateTime)value;
						break;
					case /*global::Game.MultiplayerComponent.EndTime*/ 95:
						this.EndTime = (System.DateTime)value;
						break;
					case /*global::Game.MultiplayerComponent.OffetTime*/ 96:
						// OffetTime is spelled as declared. The value must be an
						// Ixtarex.Engine.Time instance.
						this.OffetTime = (Ixtarex.Engine.Time)value;
						break;
					case /*global::Game.MultiplayerComponent.DelayForReadycheckingMS*/ 98:
						// The delays under tokens 98 to 103 are plain ints. Negative values are
						// not rejected here.
						this.DelayForReadycheckingMS = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.DelayForHeroSelectionMS*/ 99:
						this.DelayForHeroSelectionMS = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.GraceDelayTimeToJoinRoom*/ 100:
						this.GraceDelayTimeToJoinRoom = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.ForcePreStartDelay*/ 101:
						this.ForcePreStartDelay = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.CountdownBeforeStartingMS*/ 102:
						this.CountdownBeforeStartingMS = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.ClientTimeoutDelay*/ 103:
						this.ClientTimeoutDelay = (System.Int32)value;
						break;
					case /*global::Game.MultiplayerComponent.DelayForBotInput*/ 104:
						// DelayForBotInput takes a Time value, unlike the int delays before it.
						this.DelayForBotInput = (Ixtarex.Engine.Time)value;
						break;
					case /*global::Game.MultiplayerComponent.AutomaticRespawn*/ 105:
						this.AutomaticRespawn = (System.Boolean)value;
						break;
					case /*global::Game.MultiplayerComponent.RespawnHealthPercentage*/ 106:
						this.RespawnHealthPercentage = (System.Single)value;
						break;
					case /*global::Game.MultiplayerComponent.MyCharacter*/ 107:
						// This sets MyCharacter, token 107. OwnCharacter, token 93, is a separate
						// member that this method ignores.
						this.MyCharacter = (Ixtarex.Engine.GameObject)value;
						break;
					case /*global::Game.MultiplayerComponent.PlayersGameObjectContainer*/ 109:
						this.PlayersGameObjectContainer = (Ixtarex.Engine.GameObject)value;
						break;
					case /*global::Game.MultiplayerComponent.CanProcessSynchronizationPacket*/ 113:
						// This is the highest token. Every number from 1 to 113 is handled either
						// by a case or by the ignored group.
						this.CanProcessSynchronizationPacket = (System.Boolean)value;
						break;
					// Any token outside 1 to 113 at level 0 throws FastAccessException with that
					// token. Unlike the ignored group, such a token is never silently accepted.
					default: throw new Ixtarex.Aspects.FastAccessException(token);
				}
			}
		}

		/// <summary>
		/// Reads one member chosen by token, using the same numbers as SetFastValue. Value-type
		/// results are boxed, so the caller gets a copy, and changing the returned object never
		/// changes the member. Reference results such as lists or components are the live objects
		/// themselves.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level) {
			// As in SetFastValue, any nonzero level, including a negative one, is passed to the
			// base class.
			if (level != 0) {
				// The level is reduced by one and the token is forwarded unchanged, and the base
				// method's result is returned as it is.
				return base.__n7e112281d370f3d69a0cd4d1(token, level-1);
			}
			else {
				// Every token from 1 to 113 returns a value here, including the ten that
				// SetFastValue ignores.
				switch (token) {
					case /*global::Game.MultiplayerComponent.CurrentLobbyStateEndTime*/ 1:
						// This DateTime is boxed into a new object on each call.
						return CurrentLobbyStateEndTime;
					case /*global::Game.MultiplayerComponent.currentWaitForPlayerCount*/ 2:
						return currentWaitForPlayerCount;
					case /*global::Game.MultiplayerComponent.BotFakeNames*/ 3:
						// The list itself is returned, not a copy. A caller that adds to it
						// changes this component's list.
						return BotFakeNames;
					case /*global::Game.MultiplayerComponent.UsingDebugMobaLevel*/ 4:
						return UsingDebugMobaLevel;
					case /*global::Game.MultiplayerComponent.wonSent*/ 5:
						return wonSent;
					case /*global::Game.MultiplayerComponent.winningTeam*/ 6:
						return winningTeam;
					case /*global::Game.MultiplayerComponent.winningTeamName*/ 7:
						return winningTeamName;
					case /*global::Game.MultiplayerComponent.backupRoomId*/ 8:
						return backupRoomId;
					case /*global::Game.MultiplayerComponent.WinningFaction*/ 9:
						return WinningFaction;
					case /*global::Game.MultiplayerComponent.pingTimer*/ 10:
						return pingTimer;
					case /*global::Game.MultiplayerComponent.previousPingTime*/ 11:
						return previousPingTime;
					case /*global::Game.MultiplayerComponent.pingValue*/ 12:
						return pingValue;
					case /*global::Game.MultiplayerComponent.pingSampleIndex*/ 13:
						return pingSampleIndex;
					case /*global::Game.MultiplayerComponent.isChampionSpawned*/ 14:
						return isChampionSpawned;
					case /*global::Game.MultiplayerComponent.trackClientStart*/ 15:
						return trackClientStart;
					case /*global::Game.MultiplayerComponent.trackClientEnd*/ 16:
						return trackClientEnd;
					case /*global::Game.MultiplayerComponent.isReconnect*/ 17:
						return isReconnect;
					case /*global::Game.MultiplayerComponent.myCharacterRequested*/ 18:
						return myCharacterRequested;
					case /*global::Game.MultiplayerComponent.gameDatabase*/ 19:
						return gameDatabase;
					case /*global::Game.MultiplayerComponent.multiSync*/ 20:
						return multiSync;
					case /*global::Game.MultiplayerComponent.fightManager*/ 21:
						return fightManager;
					case /*global::Game.MultiplayerComponent.mobaData*/ 22:
						return mobaData;
					case /*global::Game.MultiplayerComponent.gameplayComp*/ 23:
						return gameplayComp;
					case /*global::Game.MultiplayerComponent.matchmakingComp*/ 24:
						return matchmakingComp;
					case /*global::Game.MultiplayerComponent.players*/ 25:
						return players;
					case /*global::Game.MultiplayerComponent.toRespawn*/ 26:
						return toRespawn;
					case /*global::Game.MultiplayerComponent.OnTrackCharacterDeathEvent*/ 27:
						// The current delegate is returned, or null if nothing is subscribed.
						// Invoking the returned delegate calls every handler it held at the time
						// of the read.
						return OnTrackCharacterDeathEvent;
					case /*global::Game.MultiplayerComponent.OnTrackProgressionDeathEvent*/ 28:
						return OnTrackProgressionDeathEvent;
					case /*global::Game.MultiplayerComponent.OnTrackProgressionDisconnectEvent*/ 29:
						return OnTrackProgressionDisconnectEvent;
					case /*global::Game.MultiplayerComponent.OnPlayerReady*/ 30:
						return OnPlayerReady;
					case /*global::Game.MultiplayerComponent.OnAllPlayersRunning*/ 31:
						return OnAllPlayersRunning;
					case /*global::Game.MultiplayerComponent.OnLevelLoaded*/ 32:
						return OnLevelLoaded;
					case /*global::Game.MultiplayerComponent.OnStartMultiplayerGame*/ 33:
						return OnStartMultiplayerGame;
					case /*global::Game.MultiplayerComponent.OnClientReconnection*/ 34:
						return OnClientReconnection;
					case /*global::Game.MultiplayerComponent.OnPreStartMultiplayerGame*/ 35:
						return OnPreStartMultiplayerGame;
					case /*global::Game.MultiplayerComponent.OnEndMultiplayerGame*/ 36:
						return OnEndMultiplayerGame;
					case /*global::Game.MultiplayerComponent.OnCountdownUpdate*/ 37:
						return OnCountdownUpdate;
					case /*global::Game.MultiplayerComponent.OnEnterMobaBeginnerMode*/ 38:
						return OnEnterMobaBeginnerMode;
					case /*global::Game.MultiplayerComponent.OnGenericMultiplayerEvent*/ 39:
						return OnGenericMultiplayerEvent;
					case /*global::Game.MultiplayerComponent.OnPlayerActivityStateChangedEvent*/ 40:
						return OnPlayerActivityStateChangedEvent;
					case /*global::Game.MultiplayerComponent.InitialSynchronizationRequested*/ 41:
						// The Action is returned as object. A caller must cast it back to
						// Action<InitialSyncronizationType, RemoteSource> to invoke it.
						return InitialSynchronizationRequested;
					case /*global::Game.MultiplayerComponent.OnMultiplayerFirstFrameProcessed*/ 42:
						return OnMultiplayerFirstFrameProcessed;
					case /*global::Game.MultiplayerComponent.OnMultiplayerServerStartReconnection*/ 43:
						return OnMultiplayerServerStartReconnection;
					case /*global::Game.MultiplayerComponent.lastSyncPacketReceived*/ 44:
						return lastSyncPacketReceived;
					case /*global::Game.MultiplayerComponent.StartGSMatchMakingEvent*/ 45:
						return StartGSMatchMakingEvent;
					case /*global::Game.MultiplayerComponent.pendingWaitingForPlayersStateChangeTokenSource*/ 46:
						return pendingWaitingForPlayersStateChangeTokenSource;
					case /*global::Game.MultiplayerComponent.isRollingBackToWaitingForPlayers*/ 47:
						return isRollingBackToWaitingForPlayers;
					case /*global::Game.MultiplayerComponent.fakeTimeoutForClient*/ 48:
						return fakeTimeoutForClient;
					case /*global::Game.MultiplayerComponent.isForcePreStartPending*/ 49:
						return isForcePreStartPending;
					case /*global::Game.MultiplayerComponent.isFinalisingMatchmaking*/ 50:
						return isFinalisingMatchmaking;
					case /*global::Game.MultiplayerComponent.isMatchmakingFinalised*/ 51:
						return isMatchmakingFinalised;
					case /*global::Game.MultiplayerComponent.ClientMobaInteractionEvent*/ 52:
						return ClientMobaInteractionEvent;
					case /*global::Game.MultiplayerComponent.startMatchWarningTriggered*/ 53:
						return startMatchWarningTriggered;
					case /*global::Game.MultiplayerComponent.isBroadcastingStartMatchError*/ 54:
						return isBroadcastingStartMatchError;
					case /*global::Game.MultiplayerComponent.EndGSEndFightEvent*/ 55:
						return EndGSEndFightEvent;
					case /*global::Game.MultiplayerComponent.QuickChatMessages*/ 56:
						return QuickChatMessages;
					case /*global::Game.MultiplayerComponent.MOBAHeroID_StringValues*/ 57:
						// This is readable even though a write to token 57 is ignored.
						return MOBAHeroID_StringValues;
					case /*global::Game.MultiplayerComponent.Factions*/ 58:
						return Factions;
					case /*global::Game.MultiplayerComponent.PlayerCameraTemplate*/ 59:
						return PlayerCameraTemplate;
					case /*global::Game.MultiplayerComponent.DefaultCharacterTemplate*/ 60:
						return DefaultCharacterTemplate;
					case /*global::Game.MultiplayerComponent.DefaultFactionName*/ 61:
						return DefaultFactionName;
					case /*global::Game.MultiplayerComponent.PlayerVisualTemplate*/ 62:
						return PlayerVisualTemplate;
					case /*global::Game.MultiplayerComponent.PlayerTemplate*/ 63:
						return PlayerTemplate;
					case /*global::Game.MultiplayerComponent.MultiplayerTeamsInfo*/ 64:
						return MultiplayerTeamsInfo;
					case /*global::Game.MultiplayerComponent.TotalNumberOfPlayers*/ 65:
						// TotalNumberOfPlayers and IsGameFull under tokens 65 and 66 are read
						// here, but SetFastValue accepts and discards writes to them.
						return TotalNumberOfPlayers;
					case /*global::Game.MultiplayerComponent.IsGameFull*/ 66:
						return IsGameFull;
					case /*global::Game.MultiplayerComponent.UseVisionRangeForVisibility*/ 67:
						return UseVisionRangeForVisibility;
					case /*global::Game.MultiplayerComponent.PlayerAINames*/ 68:
						return PlayerAINames;
					case /*global::Game.MultiplayerComponent.PlayerMinCount*/ 69:
						return PlayerMinCount;
					case /*global::Game.MultiplayerComponent.PlayerMinCountToStartGame*/ 70:
						return PlayerMinCountToStartGame;
					case /*global::Game.MultiplayerComponent.FillGameWithBots*/ 71:
						return FillGameWithBots;
					case /*global::Game.MultiplayerComponent.CanPlayerMidJoin*/ 72:
						return CanPlayerMidJoin;
					case /*global::Game.MultiplayerComponent.IsGameStarted*/ 73:
						return IsGameStarted;
					case /*global::Game.MultiplayerComponent.IsPreGameStarted*/ 74:
						return IsPreGameStarted;
					case /*global::Game.MultiplayerComponent.IsGameFinished*/ 75:
						return IsGameFinished;
					case /*global::Game.MultiplayerComponent.IsInBeginnerMode*/ 76:
						return IsInBeginnerMode;
					case /*global::Game.MultiplayerComponent.BeginnerModeMaxGameCount*/ 77:
						return BeginnerModeMaxGameCount;
					case /*global::Game.MultiplayerComponent.BeginnerModeAllyStatModifier*/ 78:
						return BeginnerModeAllyStatModifier;
					case /*global::Game.MultiplayerComponent.BeginnerModeEnemyStatModifier*/ 79:
						return BeginnerModeEnemyStatModifier;
					case /*global::Game.MultiplayerComponent.BeginnerModeNeutralStatModifier*/ 80:
						return BeginnerModeNeutralStatModifier;
					case /*global::Game.MultiplayerComponent.MOBARecallSkillTemplate*/ 81:
						return MOBARecallSkillTemplate;
					case /*global::Game.MultiplayerComponent.COOPReviveSkillTemplate*/ 82:
						return COOPReviveSkillTemplate;
					case /*global::Game.MultiplayerComponent.BotFakeNamesFile*/ 83:
						return BotFakeNamesFile;
					case /*global::Game.MultiplayerComponent.SimulateOnline*/ 84:
						return SimulateOnline;
					case /*global::Game.MultiplayerComponent.PingGoodThreshold*/ 85:
						return PingGoodThreshold;
					case /*global::Game.MultiplayerComponent.PingAverageThreshold*/ 86:
						return PingAverageThreshold;
					case /*global::Game.MultiplayerComponent.PingInterval*/ 87:
						return PingInterval;
					case /*global::Game.MultiplayerComponent.PingValue*/ 88:
						// PingValue, token 88, is read-only through this interface. The lowercase
						// pingValue, token 12, is both readable and writable.
						return PingValue;
					case /*global::Game.MultiplayerComponent.PingSampleCount*/ 89:
						return PingSampleCount;
					case /*global::Game.MultiplayerComponent.LatencyConditionValue*/ 90:
						return LatencyConditionValue;
					case /*global::Game.MultiplayerComponent.MyPlayer*/ 91:
						return MyPlayer;
					case /*global::Game.MultiplayerComponent.AvailableHeroesUniqueId*/ 92:
						return AvailableHeroesUniqueId;
					case /*global::Game.MultiplayerComponent.OwnCharacter*/ 93:
						// OwnCharacter, token 93, cannot be written through SetFastValue. Use
						// MyCharacter, token 107, to write a character object.
						return OwnCharacter;
					case /*global::Game.MultiplayerComponent.StartTime*/ 94:
						return StartTime;
					case /*global::Game.MultiplayerComponent.EndTime*/ 95:
						return EndTime;
					case /*global::Game.MultiplayerComponent.OffetTime*/ 96:
						return OffetTime;
					case /*global::Game.MultiplayerComponent.GameTime*/ 97:
						// GameTime, token 97, is readable only, while OffetTime, token 96, is also
						// writable.
						return GameTime;
					case /*global::Game.MultiplayerComponent.DelayForReadycheckingMS*/ 98:
						return DelayForReadycheckingMS;
					case /*global::Game.MultiplayerComponent.DelayForHeroSelectionMS*/ 99:
						return DelayForHeroSelectionMS;
					case /*global::Game.MultiplayerComponent.GraceDelayTimeToJoinRoom*/ 100:
						return GraceDelayTimeToJoinRoom;
					case /*global::Game.MultiplayerComponent.ForcePreStartDelay*/ 101:
						return ForcePreStartDelay;
					case /*global::Game.MultiplayerComponent.CountdownBeforeStartingMS*/ 102:
						return CountdownBeforeStartingMS;
					case /*global::Game.MultiplayerComponent.ClientTimeoutDelay*/ 103:
						return ClientTimeoutDelay;
					case /*global::Game.MultiplayerComponent.DelayForBotInput*/ 104:
						return DelayForBotInput;
					case /*global::Game.MultiplayerComponent.AutomaticRespawn*/ 105:
						return AutomaticRespawn;
					case /*global::Game.MultiplayerComponent.RespawnHealthPercentage*/ 106:
						return RespawnHealthPercentage;
					case /*global::Game.MultiplayerComponent.MyCharacter*/ 107:
						return MyCharacter;
					case /*global::Game.MultiplayerComponent.IsJoinableOverride*/ 108:
						// IsJoinableOverride, token 108, is read here but ignored by SetFastValue.
						return IsJoinableOverride;
					case /*global::Game.MultiplayerComponent.PlayersGameObjectContainer*/ 109:
						return PlayersGameObjectContainer;
					case /*global::Game.MultiplayerComponent.Players*/ 110:
						// Players, ConnectedPlayers and BotPlayers under tokens 110 to 112 are
						// readable only. Of the player lists, only the lowercase players, token
						// 25, can be written.
						return Players;
					case /*global::Game.MultiplayerComponent.ConnectedPlayers*/ 111:
						return ConnectedPlayers;
					case /*global::Game.MultiplayerComponent.BotPlayers*/ 112:
						return BotPlayers;
					case /*global::Game.MultiplayerComponent.CanProcessSynchronizationPacket*/ 113:
						// The highest readable token, 113, matches the highest one in
						// SetFastValue.
						return CanProcessSynchronizationPacket;
					// Unknown tokens at level 0 throw rather than returning null, so a null result
					// always comes from a member that is actually null.
					default: throw new Ixtarex.Aspects.FastAccessException(token);
				}
			}
		}
#endregion FastAccess
	}
}
