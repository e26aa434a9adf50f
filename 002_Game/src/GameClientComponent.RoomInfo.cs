/*
 * Turns room and room-member attributes from the gameplay server link into display values, and
 * sends the local player's lobby data and bot changes back to that room. UIPlayerInfo and
 * UIRoomInfo wrap a RoomUser or Room and read attributes again on every property access, passing
 * names and clans through World.Localization when it is present. The three Defer methods run as
 * cancellable async tasks: each writes attributes and then awaits GameplayServerLink.UpdateUser or
 * UpdateRoom, and swallows any exception. jwx lazily builds a fixed table from (assembly-qualified
 * type, member name) keys to indices 1 to 119 and tags each hit with a level.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Morpheme;
using Ixtarex.Templates;
using Ixtarex.OnlinePlatform;
using Game.Factions;
using Game.Shops;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.DeltaDNA;
using System.Net.Http;
using Newtonsoft.Json;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Game
{
	public partial class GameClientComponent : ClientComponent, IFastAccess
	{
		/// <summary>
		/// Read-only view of one room member for UI use; it stores only the RoomUser reference, so
		/// each property reflects the attributes at the time it is read, not when the struct was
		/// made.
		/// </summary>
		public struct UIPlayerInfo
		{
			/// <summary>
			/// Used only to reach Localization for the name and clan properties.
			/// </summary>
			private World world;
			public RoomUser roomUser;

			public UIPlayerInfo(RoomUser _roomUser, World world)
			{
				roomUser = _roomUser;
				this.world = world;
			}

			public string credential => roomUser.FedId.ToString();
			/// <summary>
			/// Falls back to the raw name when Localization is null or when ApplyFontAsLengthEncode
			/// returns null.
			/// </summary>
			public string name => world.Localization?.ApplyFontAsLengthEncode(roomUser.Name) ?? roomUser.Name;
			/// <summary>
			/// Same fallback as name, applied to the "_clan" attribute, which is read a second time
			/// on the fallback path.
			/// </summary>
			public string clan => world.Localization?.ApplyFontAsLengthEncode(roomUser.GetAttribute<string>("_clan")) ?? roomUser.GetAttribute<string>("_clan");
			public string emblem => roomUser.GetAttribute<string>("_emblem");
			/// <summary>
			/// Avatar, level, trophies and ready all come from underscore-prefixed member
			/// attributes, each looked up again on every access.
			/// </summary>
			public Dictionary<string, object> avatar => roomUser.GetAttribute<Dictionary<string, object>>("_avatar");
			public int level => roomUser.GetAttribute<int>("_level");
			public int trophies => roomUser.GetAttribute<int>("_trophies");
			public bool ready => roomUser.GetAttribute<bool>("_ready");
		}

		/// <summary>
		/// Display wrapper over a Room; only IsValid tolerates a null room, so the other members
		/// should be read only after IsValid returns true.
		/// </summary>
		public class UIRoomInfo
		{
			private World world;
			private Room room;

			public UIRoomInfo(Room _room, World world)
			{
				room = _room;
				this.world = world;
			}

			/// <summary>
			/// False both when no room was given and when the room reports itself invalid.
			/// </summary>
			public bool IsValid => room?.IsValid ?? false;
			public string roomId => room.Id;
			public string owner => room.Owner?.Name;
			public string ownerFedId
			{
				get
				{
					// Owner may be absent, so FedId is lifted to a nullable Credential and null is
					// returned instead of a string.
					Credential? fedId = room.Owner?.FedId;
					// Uses the explicit Credential-to-string conversion, while
					// UIPlayerInfo.credential uses ToString instead.
					return fedId.HasValue ? (string)fedId.Value : null;
				}
			}
			/// <summary>
			/// Private-match settings live in room attributes: the map id here and the join code in
			/// codeId below.
			/// </summary>
			public string map => room.GetAttribute<string>("privateMatchMapId");
			public int capacity => room.Capacity;
			public int count => room.Members.Count;
			public List<RoomUser> roomMembers => room.Members;
			public string codeId => room.GetAttribute<string>("privateMatchCodeId");
			/// <summary>
			/// Null when the room has no "_clan" attribute; otherwise the clan is localized with
			/// the same fallback to the raw value used by UIPlayerInfo.clan.
			/// </summary>
			public string clan => room.HasAttribute("_clan") ? (world.Localization?.ApplyFontAsLengthEncode(room.GetAttribute<string>("_clan")) ?? room.GetAttribute<string>("_clan")) : null;
			/// <summary>
			/// Derived from clan, so it is true only when the attribute exists and yields a
			/// non-null string.
			/// </summary>
			public bool clanOnly => clan != null;
			/// <summary>
			/// Filters members whose "privateMatchTeam" equals teamName and sorts them ascending by
			/// "privateMatchEntry"; for example, entries 2, 0, 1 come back in the order 0, 1, 2. A
			/// new list is returned, empty when nobody is on that team.
			/// </summary>
			public List<RoomUser> GetTeamMembers(string teamName) => room.Members.Where(x => x.GetAttribute<string>("privateMatchTeam") == teamName)
																	.OrderBy(x => x.GetAttribute<int>("privateMatchEntry")).ToList();
		}

		/// <summary>
		/// Holds one reply to a group-play invite; a fresh instance means Declined with empty FedId
		/// and RoomId until fields are filled in.
		/// </summary>
		private class GroupPlayInvitationAnswer
		{
			public GroupInviteFriendStatus AnswerType = GroupInviteFriendStatus.Declined;
			public string FedId = "";
			public string RoomId = "";
		}

		/// <summary>
		/// Copies the hero selection, lobby state and profile level and battle rating into the
		/// shared Settings.RoomUser dictionary, then sends that whole dictionary to the server in
		/// one UpdateUser call.
		/// </summary>
		protected async Task DeferUpdateData(CancellationToken ct)
		{
			try
			{
				PlayerProfileComponent playerProfile = World.GetGlobalComponent<PlayerProfileComponent>();

				// These indexer writes replace earlier values in Settings.RoomUser, so repeated
				// calls send the latest selection rather than adding entries.
				GameplayServerLink.Settings.RoomUser["selectedHeroId"] = MultiplayerSelectedHeroId;
				GameplayServerLink.Settings.RoomUser["selectedHeroUniqueId"] = MultiplayerSelectedUniqueHeroId;
				GameplayServerLink.Settings.RoomUser["selectedHeroStar"] = MultiplayerSelectedHeroStar;
				GameplayServerLink.Settings.RoomUser["selectedHeroLevel"] = MultiplayerSelectedHeroLevel;
				GameplayServerLink.Settings.RoomUser["lobbyState"] = GameMatchmaking.MyLobbyState;

				// When no PlayerProfileComponent is registered, level and battleRating are stored
				// as null instead of being skipped.
				GameplayServerLink.Settings.RoomUser["level"] = playerProfile?.GetPlayerLevel();
				GameplayServerLink.Settings.RoomUser["battleRating"] = playerProfile?.GetPlayerProfileBattleRating();

				await GameplayServerLink.UpdateUser(GameplayServerLink.Settings.RoomUser, ct);

				// The exception it raises falls into the empty catch below, so a cancelled or
				// failed update still ends as a completed task and callers see no error.
				ct.ThrowIfCancellationRequested();
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Adds bots for the hero with the given unique id by writing the resulting bot list to the
		/// room's "bots" attribute.
		/// </summary>
		protected async Task DeferAddBotToRoom(CancellationToken ct, int uniqueId)
		{
			// FirstOrDefault yields null when no owned hero has this UniqueID, which the guard
			// below treats as nothing to do.
			var hero = World.GetGlobalComponent<PlayerProfileComponent>().Heroes.Where(x => x.UniqueID == uniqueId).FirstOrDefault();
			// int.MinValue in MultiplayerCharacter acts as the "no character chosen" marker; in
			// that case, or with no hero, no room update is sent.
			if (MultiplayerCharacter == int.MinValue || hero == null)
			{
				return;
			}

			try
			{
				int heroCount;
				// AddNewBot also reports through heroCount how many members it adds, which the
				// capacity check below relies on.
				var newBots = AddNewBot(hero, out heroCount);
				var attributes = new Dictionary<string, object>() { { "bots", newBots } };
				// Records the current room owner's FedId beside the bot list; a missing owner
				// throws here and is swallowed by the catch, so no update is sent.
				attributes.Add("botsOwner", GameplayServerLink.Room.Owner.FedId.ToString());
				// Closes the room when the bots fill it: with 3 members, heroCount 1 and capacity
				// 4, 3 + 1 >= 4, so "_joinable" is set to 0.
				if (GameplayServerLink.Room.Members.Count + heroCount >= GameplayServerLink.Room.Capacity)
				{
					attributes.Add("_joinable", 0);
				}

				// The bot list, owner and any joinable flag go out together in a single UpdateRoom
				// call.
				await GameplayServerLink.UpdateRoom(attributes, ct);

				// Any cancellation exception here is caught below, so the task completes normally.
				ct.ThrowIfCancellationRequested();
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Replaces the bot identified by botId with one built from the chosen hero, using the same
		/// guards as DeferAddBotToRoom. The member count does not change, so "_joinable" is left
		/// alone.
		/// </summary>
		protected async Task DeferModifyBotInRoom(CancellationToken ct, int uniqueId, string botId)
		{
			var hero = World.GetGlobalComponent<PlayerProfileComponent>().Heroes.Where(x => x.UniqueID == uniqueId).FirstOrDefault();
			if (MultiplayerCharacter == int.MinValue || hero == null)
			{
				return;
			}

			try
			{
				// ModifyBot returns the full updated bot list, which overwrites the room's "bots"
				// attribute in a single call.
				var newBots = ModifyBot(botId, hero);
				var attributes = new Dictionary<string, object>() { { "bots", newBots } };
				attributes.Add("botsOwner", GameplayServerLink.Room.Owner.FedId.ToString());

				await GameplayServerLink.UpdateRoom(attributes, ct);

				ct.ThrowIfCancellationRequested();
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// Synchronized on a static method locks the type itself, so the first-call table build and
		/// later lookups never overlap across threads.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static int jwx(FastTokenKey fastTokenKey, int level)
		{
			// Built only on the first call and then reused; the initial capacity of 119 matches
			// the number of entries listed.
			if (__FastAccessMap == null) __FastAccessMap = new Dictionary<FastTokenKey, int>(119)
			{
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "isUpdatingPrivacy")] = 1,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "connectedState")] = 2,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "debugDisplayCmp")] = 3,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "connectingToServer")] = 4,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "reconnectingToServer")] = 5,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "showingErrorPopup")] = 6,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "OnRoomListReady")] = 7,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "OnAutomatchJoined")] = 8,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "OnRoomCreated")] = 9,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "OnRoomJoined")] = 10,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "OnRoomReady")] = 11,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "OnRoomError")] = 12,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "OnWaitingForReady")] = 13,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "WaitingForReadyStateChanged")] = 14,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "StartReloadMultiplayerLevel")] = 15,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "StartReconnectionToMultiplayerServer")] = 16,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "StartGameServerConnection")] = 17,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "ContructionTime")] = 18,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "dlcSlot")] = 19,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "WatingForReadyLoopCancellationTokenSource")] = 20,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "isCheckTSConnectionTaskRunning")] = 21,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "socketError")] = 22,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "lastRoomInfo")] = 23,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "lastRoomUser")] = 24,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "lastUserFaction")] = 25,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "ReconnectingToGS")] = 26,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "WasInMultiplayerGame")] = 27,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "HasPendingMultiplayerErrorMsg")] = 28,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "PreviousMultiplayerGameMode")] = 29,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "isResumingTS")] = 30,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "dlcTaskCompletionSource")] = 31,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "isFirstTime")] = 32,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "isFakeOnlineError")] = 33,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "reconnectTask")] = 34,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "ServerClientId")] = 35,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "everBeenConnected")] = 36,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "popupShown")] = 37,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "lastConnectTime")] = 38,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "eveStatusTaskSource")] = 39,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "firstTimeInShowEarlyPopup")] = 40,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "noInternetTaskSource")] = 41,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "matchmakingCancellationToken")] = 42,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "StartMultiplayerMatchTokenSource")] = 43,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "currentAutomatchState")] = 44,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "ClientMobaInteractionEvent")] = 45,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "getAutomatchRoomInfoCancellationTokenSource")] = 46,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "isLaunchingGame")] = 47,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "AutomatchTokenSource")] = 48,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "AutomatchStopByUser")] = 49,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "MultiplayerCharacter")] = 50,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "MultiplayerSelectedHeroId")] = 51,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "MultiplayerSelectedUniqueHeroId")] = 52,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "MultiplayerSelectedHeroLevel")] = 53,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "MultiplayerSelectedHeroStar")] = 54,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "MobaTeamName")] = 55,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "MobaAvatarHeroId")] = 56,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "roomOwnerCanReceiveInvite")] = 57,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "friendsToInvite")] = 58,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "invitedFriends")] = 59,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GetGroupPlayTeamRoomInfoCancellationTokenSource")] = 60,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "inviteSentConfirmation")] = 61,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "ClearCacheReplayInfo")] = 62,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayRoomCreationStarted")] = 63,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayRoomCreated")] = 64,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayRoomStartJoinMatch")] = 65,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayRoomInviteAccepted")] = 66,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayRoomInviteReceived")] = 67,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayRoomInviteAnswerReceived")] = 68,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayRoomInfoUpdate")] = 69,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayRoomExit")] = 70,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayTeamAutomatchStarted")] = 71,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayTeamAutomatchFound")] = 72,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayCoopReplayAutomatchStarted")] = 73,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayCoopReplayAutomatchFound")] = 74,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayRoomError")] = 75,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "IdleRoomCanReceiveInviteTokenSource")] = 76,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "FriendInteraction")] = 77,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "pendingAnswers")] = 78,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "StartTeamAutomatchTokenSource")] = 79,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "DelayBeforeMakingRoomPublicSec")] = 80,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "ConnectedState")] = 81,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GameplayServerId")] = 82,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "ReconnectingToServer")] = 83,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "PrivateMatchRoomCapacity")] = 84,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "AllowReconnection")] = 85,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "LastRequestExeption")] = 86,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "IsOptionalUpdate")] = 87,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "IsLinkingProfiles")] = 88,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GameplayServerLink")] = 89,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "TransactionServerLink")] = 90,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "IsInMultiplayerGame")] = 91,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "CurrentGameMode")] = 92,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "MultiplayerDifficulty")] = 93,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "CurrentLobbyType")] = 94,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "ClientIdVersion")] = 95,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "ServerClientIdVersion")] = 96,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "UpTime")] = 97,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "DlcSlot")] = 98,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GameMatchmaking")] = 99,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "EnableTransactionServerInMatchmaking")] = 100,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "DLCTask")] = 101,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "IsCurrentLinkTransactionServer")] = 102,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "IsCurrentLinkGameServer")] = 103,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "ServerProcessId")] = 104,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "IsProfileReleaseFromTS")] = 105,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayTeamRoomCapacity")] = 106,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayInviteTimeoutSec")] = 107,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayNextInviteDelaySec")] = 108,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayReceivedNextInviteDelaySec")] = 109,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayInvalidStateNextInviteDelaySec")] = 110,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayNextInviteDeclineDelaySec")] = 111,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayNextInviteBlockDelaySec")] = 112,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayIdleRoomDelaySec")] = 113,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayAutoDeclineDelaySec")] = 114,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "GroupPlayRoomTimeoutSec")] = 115,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "CanReceiveInvite")] = 116,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "CanAcceptInvite")] = 117,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "IsGroupPlayBattleStarted")] = 118,
				[new FastTokenKey("[Game.dll]Game.GameClientComponent", "EnableClientFixForTeamAutomatchRaceCondition")] = 119,
			};
			// Keys not in this table are passed to the ClientComponent method with level + 1, so
			// each step up the hierarchy raises the level it tags on a hit.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out var value))
			{
				value = ClientComponent.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				// Puts the level into the bits from 24 upward, above the index: key
				// "connectedState" (index 2) at level 1 returns 2 | (1 << 24) = 16777218.
				value |= (level << 24);
			}
			// On a miss, the base method's result is returned as is, without further tagging here.
			return value;
		}
	}
}
