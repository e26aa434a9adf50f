/*
 * Lets a caller read or write this component's members by integer token instead of by name,
 * through the IFastAccess interface. SetFastValue and GetFastValue take the same token and level
 * pair. A nonzero level is passed on to a base-class method with one subtracted, so only level 0
 * is resolved in this class. The two switches share one numbering, so a value written under a
 * token reads back from the same member under that token. A few tokens can be read but not
 * written, and any token neither switch lists raises FastAccessException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	public partial class GameClientComponent : ClientComponent, IFastAccess
	{
		#region IFastAccess implementation

		/// <summary>
		/// Writes value into the member that token names at level 0. Each case casts value to that
		/// member's exact type, so the caller must pass the right boxed type. A boxed int sent for
		/// a float member, or null sent for a non-nullable value type, fails at the cast and leaves
		/// the member unchanged.
		/// </summary>
		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// Level counts how many steps up the class chain the token belongs to. A call with
			// level 2 reaches the base method with level 1, and only a call with level 0 reaches
			// the switch below.
			if (level != 0)
			{
				// The return keeps a forwarded write from also being matched against this class's
				// tokens, which would assign a second member that happens to share the number.
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			// Tokens 1 to 79 assign members directly, and tokens 80 to 119 use this.-qualified
			// members. The gaps in the second range are the tokens handled by the empty group just
			// below.
			switch (token)
			{
				// Writes to these tokens are accepted and ignored without an exception, while
				// GetFastValue still returns a value for each of them. For example, setting token
				// 89 does nothing, but reading token 89 returns GameplayServerLink.
				case 83:
				case 89:
				case 90:
				case 91:
				case 95:
				case 96:
				case 97:
				case 98:
				case 101:
				case 102:
				case 103:
				case 116:
				case 117:
				case 118:
					break;
				case 1:
					// Unboxing to bool needs a boxed bool: a boxed int 1 or a null value throws
					// before the assignment.
					isUpdatingPrivacy = (bool)value;
					break;
				case 2:
					connectedState = (ClientConnectedState)value;
					break;
				case 3:
					debugDisplayCmp = (DebugDisplayComponent)value;
					break;
				case 4:
					connectingToServer = (bool)value;
					break;
				case 5:
					reconnectingToServer = (bool)value;
					break;
				case 6:
					showingErrorPopup = (bool)value;
					break;
				case 7:
					// Assigning a delegate replaces all handlers attached so far rather than
					// adding one. Passing null removes every subscriber from OnRoomListReady, and
					// cases 7 to 17 and 62 to 77 behave the same way for their events.
					OnRoomListReady = (EventHandler<List<UIRoomInfo>>)value;
					break;
				case 8:
					OnAutomatchJoined = (EventHandler<UIRoomInfo>)value;
					break;
				case 9:
					OnRoomCreated = (EventHandler<UIRoomInfo>)value;
					break;
				case 10:
					OnRoomJoined = (EventHandler<UIRoomInfo>)value;
					break;
				case 11:
					OnRoomReady = (EventHandler<UIRoomInfo>)value;
					break;
				case 12:
					OnRoomError = (EventHandler<UIRoomInfo>)value;
					break;
				// Tokens 80 and up address the properties of this class that wrap its fields.
				case 13:
					// Token 2 writes the connectedState field directly, token 81 goes through the
					// ConnectedState property and its side effects.
					OnWaitingForReady = (EventHandler)value;
					break;
				case 14:
					WaitingForReadyStateChanged = (EventHandler<bool>)value;
					break;
				case 15:
					StartReloadMultiplayerLevel = (EventHandler<GameMode>)value;
					break;
				case 16:
					StartReconnectionToMultiplayerServer = (EventHandler)value;
					break;
				case 17:
					StartGameServerConnection = (EventHandler)value;
					break;
				case 18:
					// ContructionTime takes an exact boxed int; a boxed long or short throws here
					// even when it fits.
					ContructionTime = (int)value;
					break;
				case 19:
					dlcSlot = (string)value;
					break;
				case 20:
					WatingForReadyLoopCancellationTokenSource = (CancellationTokenSource)value;
					break;
				case 21:
					isCheckTSConnectionTaskRunning = (bool)value;
					break;
				case 22:
					socketError = (bool)value;
					break;
				case 23:
					// JToken is a reference type, so null passes the cast and clears lastRoomInfo.
					// The same holds for the string, list, task-source and cancellation-source
					// cases.
					lastRoomInfo = (JToken)value;
					break;
				case 24:
					lastRoomUser = (JToken)value;
					break;
				case 25:
					lastUserFaction = (string)value;
					break;
				case 26:
					ReconnectingToGS = (bool)value;
					break;
				case 27:
					WasInMultiplayerGame = (bool)value;
					break;
				case 28:
					HasPendingMultiplayerErrorMsg = (bool)value;
					break;
				case 29:
					PreviousMultiplayerGameMode = (GameMode)value;
					break;
				case 30:
					isResumingTS = (bool)value;
					break;
				case 31:
					dlcTaskCompletionSource = (TaskCompletionSource<bool>)value;
					break;
				case 32:
					isFirstTime = (bool)value;
					break;
				case 33:
					isFakeOnlineError = (bool)value;
					break;
				case 34:
					// The SharedTask instance is stored as given, so the caller and this component
					// then refer to the same reconnect task.
					reconnectTask = (SharedTask<ResultWithException>)value;
					break;
				case 35:
					ServerClientId = (string)value;
					break;
				case 36:
					everBeenConnected = (bool)value;
					break;
				case 37:
					popupShown = (bool)value;
					break;
				case 38:
					// lastConnectTime is a DateTime value type, so null or any other boxed type
					// throws here.
					lastConnectTime = (DateTime)value;
					break;
				case 39:
					eveStatusTaskSource = (TaskCompletionSource<bool>)value;
					break;
				case 40:
					firstTimeInShowEarlyPopup = (bool)value;
					break;
				case 41:
					noInternetTaskSource = (TaskCompletionSource<bool>)value;
					break;
				case 42:
					matchmakingCancellationToken = (CancellationTokenSource)value;
					break;
				case 43:
					StartMultiplayerMatchTokenSource = (CancellationTokenSource)value;
					break;
				case 44:
					currentAutomatchState = (AutoMatchState)value;
					break;
				case 45:
					ClientMobaInteractionEvent = (EventHandler<string>)value;
					break;
				case 46:
					getAutomatchRoomInfoCancellationTokenSource = (CancellationTokenSource)value;
					break;
				case 47:
					isLaunchingGame = (bool)value;
					break;
				case 48:
					AutomatchTokenSource = (CancellationTokenSource)value;
					break;
				case 49:
					AutomatchStopByUser = (bool)value;
					break;
				case 50:
					MultiplayerCharacter = (int)value;
					break;
				case 51:
					MultiplayerSelectedHeroId = (string)value;
					break;
				case 52:
					MultiplayerSelectedUniqueHeroId = (int)value;
					break;
				case 53:
					MultiplayerSelectedHeroLevel = (int)value;
					break;
				case 54:
					MultiplayerSelectedHeroStar = (int)value;
					break;
				case 55:
					MobaTeamName = (string)value;
					break;
				case 56:
					MobaAvatarHeroId = (string)value;
					break;
				case 57:
					roomOwnerCanReceiveInvite = (bool)value;
					break;
				case 58:
					friendsToInvite = (List<InviteFriendInfo>)value;
					break;
				case 59:
					invitedFriends = (List<InvitedFriendInfo>)value;
					break;
				case 60:
					GetGroupPlayTeamRoomInfoCancellationTokenSource = (CancellationTokenSource)value;
					break;
				case 61:
					inviteSentConfirmation = (List<InviteSentConfirmationInfo>)value;
					break;
				case 62:
					ClearCacheReplayInfo = (EventHandler)value;
					break;
				case 63:
					GroupPlayRoomCreationStarted = (EventHandler)value;
					break;
				case 64:
					GroupPlayRoomCreated = (EventHandler)value;
					break;
				case 65:
					GroupPlayRoomStartJoinMatch = (EventHandler)value;
					break;
				case 66:
					GroupPlayRoomInviteAccepted = (EventHandler<GroupPlayRoomInviteAcceptedEventArgs>)value;
					break;
				case 67:
					GroupPlayRoomInviteReceived = (EventHandler)value;
					break;
				case 68:
					GroupPlayRoomInviteAnswerReceived = (EventHandler)value;
					break;
				case 69:
					GroupPlayRoomInfoUpdate = (EventHandler)value;
					break;
				case 70:
					GroupPlayRoomExit = (EventHandler)value;
					break;
				case 71:
					GroupPlayTeamAutomatchStarted = (EventHandler)value;
					break;
				case 72:
					GroupPlayTeamAutomatchFound = (EventHandler<bool>)value;
					break;
				case 73:
					GroupPlayCoopReplayAutomatchStarted = (EventHandler)value;
					break;
				case 74:
					GroupPlayCoopReplayAutomatchFound = (EventHandler<bool>)value;
					break;
				case 75:
					GroupPlayRoomError = (EventHandler<GroupPlayErrorType>)value;
					break;
				case 76:
					IdleRoomCanReceiveInviteTokenSource = (CancellationTokenSource)value;
					break;
				case 77:
					FriendInteraction = (EventHandler<GameSocialComponent.FriendInteractionEventArgs>)value;
					break;
				case 78:
					pendingAnswers = (List<GroupPlayInvitationAnswer>)value;
					break;
				case 79:
					StartTeamAutomatchTokenSource = (CancellationTokenSource)value;
					break;
				case 80:
					// From here on, assignments go through this.-qualified members rather than the
					// fields listed above, so whatever those members do on assignment runs as part
					// of the write.
					this.DelayBeforeMakingRoomPublicSec = (int)value;
					break;
				case 81:
					this.ConnectedState = (ClientConnectedState)value;
					break;
				case 82:
					this.GameplayServerId = (string)value;
					break;
				case 84:
					this.PrivateMatchRoomCapacity = (int)value;
					break;
				case 85:
					this.AllowReconnection = (bool)value;
					break;
				case 86:
					this.LastRequestExeption = (string)value;
					break;
				case 87:
					this.IsOptionalUpdate = (bool)value;
					break;
				case 88:
					this.IsLinkingProfiles = (bool)value;
					break;
				case 92:
					this.CurrentGameMode = (GameMode)value;
					break;
				case 93:
					this.MultiplayerDifficulty = (Difficulty)value;
					break;
				case 94:
					this.CurrentLobbyType = (LobbyType)value;
					break;
				case 99:
					this.GameMatchmaking = (GameMatchmakingComponent)value;
					break;
				case 100:
					this.EnableTransactionServerInMatchmaking = (bool)value;
					break;
				case 104:
					// ServerProcessId is cast to int?, so null is accepted here and stored as no
					// value, unlike the plain int cases.
					this.ServerProcessId = (int?)value;
					break;
				case 105:
					this.IsProfileReleaseFromTS = (bool)value;
					break;
				case 106:
					this.GroupPlayTeamRoomCapacity = (int)value;
					break;
				case 107:
					// The group-play delay members expect a boxed float, so a boxed double such as
					// 2.5 throws at the cast even though the number fits.
					this.GroupPlayInviteTimeoutSec = (float)value;
					break;
				case 108:
					this.GroupPlayNextInviteDelaySec = (float)value;
					break;
				case 109:
					this.GroupPlayReceivedNextInviteDelaySec = (float)value;
					break;
				case 110:
					this.GroupPlayInvalidStateNextInviteDelaySec = (float)value;
					break;
				case 111:
					this.GroupPlayNextInviteDeclineDelaySec = (float)value;
					break;
				case 112:
					this.GroupPlayNextInviteBlockDelaySec = (float)value;
					break;
				case 113:
					this.GroupPlayIdleRoomDelaySec = (float)value;
					break;
				case 114:
					this.GroupPlayAutoDeclineDelaySec = (float)value;
					break;
				case 115:
					// GroupPlayRoomTimeoutSec takes an int, unlike the float delay members around
					// it, so callers must box an int for token 115.
					this.GroupPlayRoomTimeoutSec = (int)value;
					break;
				case 119:
					this.EnableClientFixForTeamAutomatchRaceCondition = (bool)value;
					break;
				// Tokens 0, negative numbers, any number above 119, and any number not listed in a
				// case all end here. This includes numbers that only a base class understands but
				// that arrived with level 0.
				default:
					throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Reads the member that token names at level 0 and returns it boxed as object. Value-type
		/// members such as bools, ints, enums and DateTime come back as new boxes, so changing the
		/// returned object does not change the component.
		/// </summary>
		object IFastAccess.GetFastValue (int token, int level)
		{
			// Same level rule as in SetFastValue: any level other than 0 is handed up with one
			// subtracted and this switch is skipped.
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			// Every token from 1 to 119 has a case here, including the ones SetFastValue ignores.
			// A token readable here is therefore not always writable.
			switch (token)
			{
				case 1:
					return isUpdatingPrivacy;
				case 2:
					return connectedState;
				case 3:
					return debugDisplayCmp;
				case 4:
					return connectingToServer;
				case 5:
					return reconnectingToServer;
				case 6:
					return showingErrorPopup;
				case 7:
					// A delegate member is returned as its current delegate, or null when nothing
					// is attached. The caller can invoke it or hand it back to SetFastValue under
					// the same token.
					return OnRoomListReady;
				case 8:
					return OnAutomatchJoined;
				case 9:
					return OnRoomCreated;
				case 10:
					return OnRoomJoined;
				case 11:
					return OnRoomReady;
				case 12:
					return OnRoomError;
				case 13:
					return OnWaitingForReady;
				case 14:
					return WaitingForReadyStateChanged;
				case 15:
					return StartReloadMultiplayerLevel;
				case 16:
					return StartReconnectionToMultiplayerServer;
				case 17:
					return StartGameServerConnection;
				case 18:
					return ContructionTime;
				case 19:
					return dlcSlot;
				case 20:
					return WatingForReadyLoopCancellationTokenSource;
				case 21:
					return isCheckTSConnectionTaskRunning;
				case 22:
					return socketError;
				case 23:
					return lastRoomInfo;
				case 24:
					return lastRoomUser;
				case 25:
					return lastUserFaction;
				case 26:
					return ReconnectingToGS;
				case 27:
					return WasInMultiplayerGame;
				case 28:
					return HasPendingMultiplayerErrorMsg;
				case 29:
					return PreviousMultiplayerGameMode;
				case 30:
					return isResumingTS;
				case 31:
					return dlcTaskCompletionSource;
				case 32:
					return isFirstTime;
				case 33:
					return isFakeOnlineError;
				case 34:
					return reconnectTask;
				case 35:
					return ServerClientId;
				case 36:
					return everBeenConnected;
				case 37:
					return popupShown;
				case 38:
					return lastConnectTime;
				case 39:
					return eveStatusTaskSource;
				case 40:
					return firstTimeInShowEarlyPopup;
				case 41:
					return noInternetTaskSource;
				case 42:
					return matchmakingCancellationToken;
				case 43:
					return StartMultiplayerMatchTokenSource;
				case 44:
					return currentAutomatchState;
				case 45:
					return ClientMobaInteractionEvent;
				case 46:
					return getAutomatchRoomInfoCancellationTokenSource;
				case 47:
					return isLaunchingGame;
				case 48:
					return AutomatchTokenSource;
				case 49:
					return AutomatchStopByUser;
				case 50:
					return MultiplayerCharacter;
				case 51:
					return MultiplayerSelectedHeroId;
				case 52:
					return MultiplayerSelectedUniqueHeroId;
				case 53:
					return MultiplayerSelectedHeroLevel;
				case 54:
					return MultiplayerSelectedHeroStar;
				case 55:
					return MobaTeamName;
				case 56:
					return MobaAvatarHeroId;
				case 57:
					return roomOwnerCanReceiveInvite;
				case 58:
					return friendsToInvite;
				case 59:
					return invitedFriends;
				case 60:
					return GetGroupPlayTeamRoomInfoCancellationTokenSource;
				case 61:
					return inviteSentConfirmation;
				case 62:
					return ClearCacheReplayInfo;
				case 63:
					return GroupPlayRoomCreationStarted;
				case 64:
					return GroupPlayRoomCreated;
				case 65:
					return GroupPlayRoomStartJoinMatch;
				case 66:
					return GroupPlayRoomInviteAccepted;
				case 67:
					return GroupPlayRoomInviteReceived;
				case 68:
					return GroupPlayRoomInviteAnswerReceived;
				case 69:
					return GroupPlayRoomInfoUpdate;
				case 70:
					return GroupPlayRoomExit;
				case 71:
					return GroupPlayTeamAutomatchStarted;
				case 72:
					return GroupPlayTeamAutomatchFound;
				case 73:
					return GroupPlayCoopReplayAutomatchStarted;
				case 74:
					return GroupPlayCoopReplayAutomatchFound;
				case 75:
					return GroupPlayRoomError;
				case 76:
					return IdleRoomCanReceiveInviteTokenSource;
				case 77:
					return FriendInteraction;
				case 78:
					return pendingAnswers;
				case 79:
					return StartTeamAutomatchTokenSource;
				case 80:
					return DelayBeforeMakingRoomPublicSec;
				case 81:
					// Token 81 reads through ConnectedState, while token 2 reads the
					// connectedState field directly.
					return ConnectedState;
				case 82:
					return this.GameplayServerId;
				case 83:
					// Tokens 83, 89 to 91, 95 to 98, 101 to 103 and 116 to 118 exist only on this
					// read side; writing them with SetFastValue has no effect.
					return ReconnectingToServer;
				case 84:
					return PrivateMatchRoomCapacity;
				case 85:
					return AllowReconnection;
				case 86:
					return this.LastRequestExeption;
				case 87:
					return IsOptionalUpdate;
				case 88:
					return IsLinkingProfiles;
				case 89:
					return GameplayServerLink;
				case 90:
					return TransactionServerLink;
				case 91:
					return IsInMultiplayerGame;
				case 92:
					return CurrentGameMode;
				case 93:
					return MultiplayerDifficulty;
				case 94:
					return CurrentLobbyType;
				case 95:
					return ClientIdVersion;
				case 96:
					return ServerClientIdVersion;
				case 97:
					return UpTime;
				case 98:
					return DlcSlot;
				case 99:
					return this.GameMatchmaking;
				case 100:
					return EnableTransactionServerInMatchmaking;
				case 101:
					return DLCTask;
				case 102:
					return IsCurrentLinkTransactionServer;
				case 103:
					return IsCurrentLinkGameServer;
				case 104:
					// ServerProcessId is an int?, so a read can return null when it holds no
					// value, and callers must not unbox the result straight to int.
					return ServerProcessId;
				case 105:
					return IsProfileReleaseFromTS;
				case 106:
					return GroupPlayTeamRoomCapacity;
				case 107:
					return GroupPlayInviteTimeoutSec;
				case 108:
					return GroupPlayNextInviteDelaySec;
				case 109:
					return GroupPlayReceivedNextInviteDelaySec;
				case 110:
					return GroupPlayInvalidStateNextInviteDelaySec;
				case 111:
					return GroupPlayNextInviteDeclineDelaySec;
				case 112:
					return GroupPlayNextInviteBlockDelaySec;
				case 113:
					return GroupPlayIdleRoomDelaySec;
				case 114:
					return GroupPlayAutoDeclineDelaySec;
				case 115:
					return GroupPlayRoomTimeoutSec;
				case 116:
					return CanReceiveInvite;
				case 117:
					return CanAcceptInvite;
				case 118:
					return IsGroupPlayBattleStarted;
				case 119:
					return EnableClientFixForTeamAutomatchRaceCondition;
				// As in SetFastValue, any token outside 1 to 119 at level 0 throws with the token
				// attached, so a caller can tell which number was not found.
				default:
					throw new FastAccessException(token);
			}
		}

		#endregion IFastAccess implementation

	}
}
