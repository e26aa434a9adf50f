/*
 * Runs the group-play team flow on the shared GameplayServerLink, whose filters, server location,
 * TeamRoom, TeamLobby and TeamRoomUser it reads and writes. An incoming invite is either declined
 * or marked received, and then the invited room is searched for in up to two attempts. A team
 * automatch runs matchmaking, builds the room user from the room found, logs into that room's
 * lobby, and then starts a background fetch of room info. A ready flag is sent as room-user data.
 * TeamAutomatch must fill TeamRoom before the user is built and the lobby login reads its host and
 * port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Debug = Ixtarex.Logs.Debug;

namespace Game
{
	public partial class GameClientComponent
	{
		#region Enums

		public enum ClientConnectedState
		{
			Unknown                             , //0
			Connected                           , //1
			Paused                              , //2
			TryingToReachServer                 , //3
			Reconnecting                        , //4
			Disconnected                        , //5
			/// <summary>
			/// Alias with the same value (1) as Connected, so code can use either name.
			/// </summary>
			ConnectedToServer = Connected,
		}

		public enum CustomRequestName
		{
			/// <summary>
			/// Starts at 14, so the next members take 15 to 18 in order.
			/// </summary>
			LobbyUpdated = 14,
			ReconnectionCompleted,
			KickFromServer,
			ServerFull,
			StartMatchError
		}

	    public enum AutoMatchState
	    {
	        None,
            Matchmaking,
            ConnectingToLobby,
            MatchJoined
	    }

        public enum GroupPlayErrorType
        {
            Unknown,
            CouldNotFindRoom,
            IdleDisbandRoom,
            DisconnectFromMatchLobby,
            RoomFull,
            PlayerKicked,
            MatchmakingRequestFailed,
            MobaServerConnectionError,
            MobaCustomServerConnectionError,
            CreateGroupRequestFailed,
            ServerConnectionError,
            StartMatchError,
            StartCustomMobaMatchError,
            EventNotAvailable,
            MatchError_COOP,
            MatchError_MOBA,
            GroupPlayEnded,
            InvalidRoomId
        }

        public enum GroupInviteType
        {
            GroupPlay,
            MatchRoom
        }

        public enum GroupInviteFriendStatus
        {
            Pending,
            Received,
            Accepted,
            Declined,
            DeclineInArena,
            DeclineInMoba,
            DeclineNoInvite,
            DeclineMobaModeLock,
            DeclineMobaNoChampion,
            DeclineCoopModeLock,
            DeclineRevisionMissmatch,
            DeclineRestrictedPlayer,
            DeclineLowBR,
            DeclineInGuildwar,
            NotFound,
            InThisRoom,
            DeclineInTournament,
            DeclineInModeChange
        }
		#endregion
		#region Group Invitations

	    /// <summary>
	    /// Expects roomId, gameMode, inviteType and fedId in the message. A missing or unknown enum
	    /// text makes Enum.Parse throw, and the outer catch swallows it, so a malformed invite is
	    /// dropped with no answer sent.
	    /// </summary>
	    private async Task ReceivedGroupPlayInvitationInternal(JObject messageData, CancellationToken ct)
	    {
	        try
	        {
                if (messageData.HasValues)
                {
                    var inviteRoomId = messageData["roomId"].ToString();
                    var inviteRoomGameMode = (GameMode) System.Enum.Parse(typeof (GameMode), messageData["gameMode"]?.ToString());
                    var inviteType = (GroupInviteType) System.Enum.Parse(typeof (GroupInviteType), messageData["inviteType"]?.ToString());

                    // Find if we can process group invite
                    if (!CanReceiveInvite || GameplayServerLink.Room != null)
                    {
                        // The invite is declined when invites are blocked or a gameplay room is
                        // already joined.
                        PendingAnswerGroupPlayInvitation(GroupInviteFriendStatus.DeclineInMoba, messageData["fedId"].ToString(), inviteRoomId);
                        return;
                    }
                    else if (GameMatchmaking.CurrentLobbyState != GameMatchmakingComponent.MultiplayerLobbyState.None)
                    {
                        // A matchmaking lobby that is not idle also declines, with the same status
                        // as the check above.
                        PendingAnswerGroupPlayInvitation(GroupInviteFriendStatus.DeclineInMoba, messageData["fedId"].ToString(), inviteRoomId);
                        return;
                    }

                    // Receipt is confirmed to the sender before the room search starts.
                    PendingAnswerGroupPlayInvitation(GroupInviteFriendStatus.Received, messageData["fedId"].ToString(), inviteRoomId);

                    // Cleared so filters from an earlier search cannot narrow this one.
                    GameplayServerLink.Settings.FindTeamRoomFilters.Clear();

                    if (inviteType == GroupInviteType.GroupPlay)
                    {
                        // Matches only group-play rooms that are open, not started, not full, and
                        // whose id is the invited one.
                        GameplayServerLink.Settings.FindTeamRoomFilters["_groupPlay"] = new RoomFilter(1);
                        GameplayServerLink.Settings.FindTeamRoomFilters["_closed"] = new RoomFilter(0);
                        GameplayServerLink.Settings.FindTeamRoomFilters["_started"] = new RoomFilter(0);
                        GameplayServerLink.Settings.FindTeamRoomFilters["full"] = new RoomFilter(false);
                        GameplayServerLink.Settings.FindTeamRoomFilters["id"] = new RoomFilter(inviteRoomId);
                    }
                    else if (inviteType == GroupInviteType.MatchRoom)
                    {
                        // Match-room invites search the regular room list, so these filters go
                        // into FindRoomFilters.
                        GameplayServerLink.Settings.FindRoomFilters["full"] = new RoomFilter(false);
                        GameplayServerLink.Settings.FindRoomFilters["id"] = new RoomFilter(inviteRoomId);
                    }

                    var retryCount = 0;
                    var isRoomFound = false;

                    // Home region by default; a local remote server replaces it when enabled.
                    GameplayServerLink.Settings.ServerLocation = ClientComponent.ServerLocation.HomeRegion;
                    if(UseLocalRemoteServer)
                    {
                        GameplayServerLink.Settings.ServerLocation = ClientComponent.ServerLocation.RemoteServer;
                    }

                    // At most two attempts. For example, attempt 0 finds nothing, waits 500 ms,
                    // attempt 1 finds nothing, waits 500 ms again, and the loop ends with
                    // isRoomFound still false.
                    while (retryCount < 2)
                    {
                        try
                        {
                            if (inviteType == GroupInviteType.GroupPlay)
                            {
                                await FindTeamRooms(GameplayServerLink, ct);
                            }
                            else if (inviteType == GroupInviteType.MatchRoom)
                            {
                                await FindRooms(GameplayServerLink, ct);
                            }
                        }
                        catch (OperationCanceledException) { }
                        catch (Exception) { }

                        // The search result is read from the link's lists, which are checked even
                        // after a failed or cancelled search.
                        Room inviteRoom = null;

                        if (inviteType == GroupInviteType.GroupPlay)
                        {
                            inviteRoom = GameplayServerLink.AvailableTeamRooms.FirstOrDefault();
                        }
                        else if (inviteType == GroupInviteType.MatchRoom)
                        {
                            inviteRoom = GameplayServerLink.AvailableRooms.FirstOrDefault();
                        }

                        // A room with no members counts as not found, so the invite is not shown.
                        if (inviteRoom != null && inviteRoom.Members.Any())
                        {
                            var args = new GroupPlayRoomInviteEventArgs(messageData);
                            // Listeners get the raw invite message, not the room that was found.
                            GroupPlayRoomInviteReceived?.Invoke(this, args);
                            isRoomFound = true;
                            break;
                        }

                        retryCount++;
                        // The delay takes no token, so cancellation does not shorten it.
                        await Task.Delay(500);
                    }

                    // The popup appears only when the flag is on and the profile is a developer
                    // one; other players see nothing.
                    if (!isRoomFound && GameClientComponent.EnableRoomNotFoundPopup)
                    {
                        var playerProfile = this.World.GetProfile();
                        if (playerProfile != null && playerProfile.IsDeveloper)
                        {
                            var hudComponent = this.World.GetGlobalComponent<HudComponent>();
                            hudComponent?.OnShowErrorPopup?.Invoke("Group Not Found", "You just received an invite to a multiplayer group that does not exist anymore. This message should only appear in developer mode. If you see this message, there is a bug!", false,
                                                                   new List<HudComponent.ButtonAction>
                                                                   {
                                                                   new HudComponent.ButtonAction { TextId = "menu.common_btn_ok", Callback = (string r) => {} }
                                                                   });
                        }
                    }
                }
	        }
	        catch (OperationCanceledException) { }
	        catch (Exception) { }
	    }

	    #endregion

		#region Auto Match

	    /// <summary>
	    /// Logs the link into its team room's lobby only if no lobby exists yet; an existing lobby
	    /// is reused as it is.
	    /// </summary>
	    public async Task ConnectToTeamLobby(ClientLink link, CancellationToken ct = new CancellationToken())
	    {
	        try
	        {
	            // An unset token is replaced by the component's own token so the login can still
	            // be cancelled.
	            if (ct == default(CancellationToken))
	            {
	                ct = CancellationToken;
	            }

	            if (link.TeamLobby == null)
	            {
	                // TeamLobby is assigned before Login completes. If login fails or is
	                // cancelled, it is cleared, so a later call logs in again.
	                link.TeamLobby = new Lobby(Authentication.Session);
	                try
	                {
	                    // Reads the lobby host and port from TeamRoom and logs in as
	                    // Settings.TeamRoomUser, so both must be set first.
	                    await link.TeamLobby.Login(link.TeamRoom.LobbyHost, link.TeamRoom.LobbyPort, link.Settings.TeamRoomUser, ct);
	                }
	                catch
	                {
	                    link.TeamLobby = null;
	                    throw;
	                }
	                // Cancellation after a successful login throws but keeps TeamLobby set, so a
	                // later call does not log in again.
	                ct.ThrowIfCancellationRequested();
	            }
	        }
	        catch (OperationCanceledException)
	        {
                throw;
	        }
	        catch (Exception)
	        {
	            throw;
	        }
	    }

        /// <summary>
        /// Works on GameplayServerLink for each step.
        /// </summary>
        public async Task StartTeamAutomatch(ClientLink link, CancellationToken ct, string replayTeamId)
        {
            UserInterfaceRequestResponse respond = new UserInterfaceRequestResponse();
            respond.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            // Cleared so the ConnectToTeamLobby call below always performs a fresh login.
            GameplayServerLink.TeamLobby = null;

            try
            {
                JObject autoMatchMetadata = null;

                // The link id and replay team id are sent as automatch metadata; replayTeamId may
                // be null.
                autoMatchMetadata = JObject.FromObject(new { GameplayServerLink.Id, ReplayTeamId = replayTeamId });

                // Invoked without a null check, so a missing subscriber throws and the catch
                // reports CouldNotFindRoom.
                GroupPlayTeamAutomatchStarted.Invoke(this, null);
                await TeamAutomatch(GameplayServerLink, autoMatchMetadata, ct);

                ct.ThrowIfCancellationRequested();

                // Built from the TeamRoom that TeamAutomatch assigned; the lobby login uses this
                // user.
                GameplayServerLink.Settings.TeamRoomUser = MakeGroupPlayUser(GameplayServerLink.TeamRoom);
                await ConnectToTeamLobby(GameplayServerLink, ct);

                ct.ThrowIfCancellationRequested();

                // Listeners learn whether this client owns the team room.
                GroupPlayTeamAutomatchFound.Invoke(this, GameplayServerLink.IsTeamRoomOwner);

                // GetTeamRoomInfoFromServer
                MoreAsync.FireAndForgetTask(StartGetGroupPlayTeamRoomInfo(CancellationToken));
            }
            catch (Exception)
            {
                // Every failure, cancellation included, is reported as CouldNotFindRoom and is not
                // rethrown.
                GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.CouldNotFindRoom);
            }
	    }

        #endregion

	    #region Team Room
	    /// <summary>
	    /// Sends IsReady as team-room user data under the current user's credential. Errors are
	    /// swallowed, so the caller cannot tell whether the update arrived.
	    /// </summary>
	    public async Task UpdateIsReadyGroupPlay(bool ready)
	    {
	        try
	        {
	            await UpdateTeamRoomUser(GameplayServerLink,
	                                     GameplayServerLink.TeamRoomUser.Credential,
	                                     JObject.FromObject(new { IsReady = ready }),
	                                     CancellationToken);
	        }
	        catch
	        {
	        }
	    }

        #endregion
    }
}
