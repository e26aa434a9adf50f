/*
 * Runs the client side of group play: it builds the local player's room record, creates, finds,
 * joins and leaves team rooms and match rooms through GameplayServerLink, and queues friend
 * invitations. State is shared through GameplayServerLink.TeamRoom, Room and Settings, through the
 * friendsToInvite, invitedFriends and inviteSentConfirmation lists, through the
 * roomOwnerCanReceiveInvite flag, and through two cancellation token sources. Queued invitations
 * wait in friendsToInvite until each has a RoomId, which SetInviteRoomInfo fills once a room
 * exists. ProcessInvitationQueue then sends them and moves them into invitedFriends, where
 * UpdateGroupPlay expires them. Outcomes reach listeners through events, and many failure paths
 * end in ResetGroupPlay, which drops the team room and the pending queue.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
	public partial class GameClientComponent : ClientComponent
    {
        /// <summary>
        /// Builds the RoomUser record sent when creating or joining a room, layering profile, hero,
        /// rating and team fields onto MakeRoomUser's base record. With no room it describes a
        /// fresh team room owner, so _entry is 0.
        /// </summary>
        private RoomUser MakeGroupPlayUser(Room room = null)
        {
            var user = MakeRoomUser();

            if (room == null)
            {
                user["_entry"] = 0;
            }
            else
            {
                // _entry is the time in milliseconds between room creation and now, using server
                // time when a connection reports it and local UTC otherwise. For example, a room
                // created at 12:00:00 and a server time of 12:00:05.250 give 5250; the fraction of
                // a millisecond is cut off by the int cast.
                user["_entry"] = (int)((TransactionServerLink?.Connection?.ServerTime ?? DateTime.UtcNow)
                        - Convert.ToDateTime(room.Created)).TotalMilliseconds;
            }

            var profile = World.GetProfile();
            // id, name and level are written only when a profile with a FedId exists; otherwise
            // those keys keep whatever MakeRoomUser put there.
            if (profile != null && profile.FedId != null)
            {
                user["id"] = profile.FedId.FormattedCredential;
                user["name"] = profile.SocialPlayerName;
                user["level"] = profile.GetPlayerLevel();
            }

            user["avatarHeroId"] = profile?.GetHeroRep()?.HeroID ?? "";

            // In COOP the level shown is the active hero's level, replacing the player level. It
            // is written whenever a hero id exists, even if the FedId branch above was skipped.
            if (CurrentGameMode == GameMode.COOP)
            {
                if (!string.IsNullOrEmpty(profile?.GetHeroRep()?.HeroID))
                {
                    user["level"] = profile?.GetHeroRep().Level;
                }
            }

            // battleRating becomes null when there is no profile, while mobaScore falls back to 0.
            user["battleRating"] = profile?.GetPlayerProfileBattleRating();
            user["mobaScore"] = profile?.MobaSection?.EloScore ?? 0;

            // Both ready flags start false; callers that create or show their own team room set
            // _ready to true afterwards.
            user["lobbyReady"] = false;
            user["_ready"] = false;

            // Only custom MOBA lobbies balance teams on join, by placing the user on the team with
            // the fewest players. Every other case, including a null room, uses the fixed "Player"
            // team.
            if (room != null && room.GetLobbyType() == LobbyType.MobaCustom) 
            {
                user["team"] = FindTeamWithLowestPlayerCount(room);
            } else 
            {
                user["team"] = "Player";
            }

            return user;
        }

        /// <summary>
        /// Housekeeping step: it prunes expired or already-satisfied invitations, flushes pending
        /// invitation answers and manages the idle-owner timer on each call.
        /// </summary>
        private void UpdateGroupPlay()
        {
            // The loop walks backwards so that RemoveAt only shifts entries that have already been
            // visited.
            for (int index = invitedFriends.Count - 1; index >= 0; index--)
            {
                if (invitedFriends[index].ExpireTime <= DateTime.UtcNow)
                {
                    invitedFriends.RemoveAt(index);
                }
                else if (GameplayServerLink.TeamRoom != null &&
                    GameplayServerLink.TeamRoom.Members.Count(x => x.FedId == invitedFriends[index].FriendCredential) > 0)
                {
                    // Friend may have joined the group without accepting/declining invitation
                    invitedFriends.RemoveAt(index);
                }
            }

            // Sent-invite confirmations are only time-limited; unlike invitedFriends, room
            // membership does not remove them.
            for(int index = inviteSentConfirmation.Count - 1; index >= 0; index -- )
            {
                if (inviteSentConfirmation[index].ExpireTime <= DateTime.UtcNow)
                {
                    inviteSentConfirmation.RemoveAt(index);
                }
            }

            SendPendingAnswerGroupPlayInvitation();

            // A room owner who is alone, with nothing invited or queued, starts one delayed task
            // that later sets roomOwnerCanReceiveInvite. The non-null token source stops a second
            // task from starting on later calls. If any of those conditions stops holding while
            // the timer exists, the flag is cleared and the timer cancelled.
            if (GameplayServerLink.TeamRoom != null && GameplayServerLink.IsTeamRoomOwner)
            {
                if (GameplayServerLink.TeamRoom.Members.Count == 1 && invitedFriends.Count == 0 && friendsToInvite.Count == 0)
                {
                    if (IdleRoomCanReceiveInviteTokenSource == null)
                    {
                        IdleRoomCanReceiveInviteTokenSource = new CancellationTokenSource();
                        MoreAsync.FireAndForgetTask(IdleRoomCanReceiveintive(IdleRoomCanReceiveInviteTokenSource.Token));
                    }
                }
                else if(IdleRoomCanReceiveInviteTokenSource != null)
                {
                    roomOwnerCanReceiveInvite = false;
                    MoreAsync.CancelAndDispose(ref IdleRoomCanReceiveInviteTokenSource);
                }
            }
        }

        /// <summary>
        /// One-shot idle timer started by UpdateGroupPlay. After GroupPlayIdleRoomDelaySec seconds
        /// it marks the lone owner as able to receive invites, unless it has been cancelled in the
        /// meantime.
        /// </summary>
        private async Task IdleRoomCanReceiveintive(CancellationToken ct)
        {
            try
            {
                // The delay itself is not given the token, so cancellation takes effect only after
                // the full wait, at the check below. For example, a value of 30 waits 30000 ms.
                await Task.Delay(TimeSpan.FromMilliseconds(GroupPlayIdleRoomDelaySec * 1000));

                ct.ThrowIfCancellationRequested();

                roomOwnerCanReceiveInvite = true;
            }
            finally
            {
                // Clearing the field on every exit path lets UpdateGroupPlay arm a new timer on a
                // later call.
                IdleRoomCanReceiveInviteTokenSource = null;
            }
        }

        /// <summary>
        /// Creates a group-play team room owned by this player if none exists. If one already
        /// exists, it only stamps its id onto queued invitations.
        /// </summary>
        private async Task CreateGroupPlayTeamRoom(CancellationToken ct)
        {
            if (GameplayServerLink.TeamRoom == null)
            {
                try
                {
                    if (GroupPlayRoomCreationStarted != null)
                    {
                        GroupPlayRoomCreationStarted(this, null);
                    }

                    // These room flags are the same values FindGroupPlayTeamRoomById filters on
                    // (_groupPlay 1, _closed 0, _started 0), which is what makes this room
                    // findable by invitees.
                    GameplayServerLink.Settings.TeamRoomInfo["_groupPlay"] = 1;
                    GameplayServerLink.Settings.TeamRoomInfo["_closed"] = 0;
                    GameplayServerLink.Settings.TeamRoomInfo["_started"] = 0;
                    GameplayServerLink.Settings.TeamRoomInfo["capacity"] = GetTeamRoomCapacity();
                    GameplayServerLink.Settings.TeamRoomInfo["name"] = string.Format("{0} team room", Authentication.FedId);
                    GameplayServerLink.Settings.TeamRoomUser = MakeGroupPlayUser();
                    // The owner enters the room already marked ready.
                    GameplayServerLink.Settings.TeamRoomUser["_ready"] = true;

                    await CreateTeamRoom(ct, GameplayServerLink, null, new TimeSpan(0, 0, GroupPlayRoomTimeoutSec));

                    ct.ThrowIfCancellationRequested();

                    if (GameplayServerLink.TeamRoom != null)
                    {
                        // If automatch started while the room was being created, the new room is
                        // released again instead of being used for invitations.
                        if (currentAutomatchState != AutoMatchState.None)
                        {
                            await StopGetGroupPlayTeamRoomInfo(ct);
                            ResetGroupPlay();
                        }
                        else
                        {
                            SetInviteRoomInfo();

                            if (GroupPlayRoomCreated != null)
                            {
                                GroupPlayRoomCreated(this, null);
                            }

                            // An owner who now has a room is no longer treated as available for
                            // invitations.
                            roomOwnerCanReceiveInvite = false;
                        }
                    }
                    else
                    {
                        ResetGroupPlay();
                    }

                }
                catch (Exception e)
                {
                    // A socket exception passes true, so TeamRoom is cleared before the exit event
                    // fires; the creation failure is reported after the reset.
                    ResetGroupPlay(e is System.Net.Sockets.SocketException);

                    if (GroupPlayRoomError != null)
                    {
                        GroupPlayRoomError(this, GroupPlayErrorType.CreateGroupRequestFailed);
                    }
                }
            }
            else
            {
                SetInviteRoomInfo();
            }
        }

        /// <summary>
        /// Room size: in COOP, if the main profile has an active boss event, its capacity for the
        /// current difficulty's name is used. Every other case falls back to
        /// GroupPlayTeamRoomCapacity.
        /// </summary>
        private int GetTeamRoomCapacity()
        {
            if (CurrentGameMode == GameMode.COOP)
            {
                var profile = World.TS_GetMainProfile();
                if (profile != null)
                {
                    return profile.GetActiveCOOPBossEvent()?.DifficultyCapacity[MultiplayerDifficulty.ToString()] ?? GroupPlayTeamRoomCapacity;
                }
            }
            return GroupPlayTeamRoomCapacity;
        }

        /// <summary>
        /// Joins a specific match room by copying its id, lobby host and port into Settings before
        /// JoinRoom, then moves matchmaking into searching. A null room or a failed join is
        /// reported as CouldNotFindRoom.
        /// </summary>
        private async Task JoinMatchRoom(Room room, CancellationToken ct)
        {
            try
            {
                if (room != null)
                {
                    GameplayServerLink.Settings.RoomId = room.Id;
                    GameplayServerLink.Settings.RoomUser = MakeGroupPlayUser(room);

                    GameplayServerLink.Settings.LobbyHost = room.LobbyHost;
                    GameplayServerLink.Settings.LobbyPort = room.LobbyPort;

                    await JoinRoom(GameplayServerLink, ct);

                    ct.ThrowIfCancellationRequested();

                    // JoinRoom can finish without a room, so success is judged by
                    // GameplayServerLink.Room rather than by the absence of an exception.
                    if (GameplayServerLink.Room != null)
                    {
                        if (GroupPlayRoomInviteAccepted != null)
                        {
                            GroupPlayRoomInviteAccepted(this, new GroupPlayRoomInviteAcceptedEventArgs
                            {
                                GameMode = CurrentGameMode,
                                InviteType = GroupInviteType.MatchRoom,
                                Room = GameMatchmaking.CreateLobbyInfo(GameplayServerLink.Room),
                                MultiplayerDifficulty = room.GameModeDifficulty()
                            });
                        }

                        // The lobby state is set before automatch info polling starts.
                        GameMatchmaking.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.SearchingForMatch;
                        StartGetAutomatchRoomInfo();
                    }
                    else
                    {
                        if (GroupPlayRoomError != null)
                        {
                            GroupPlayRoomError(this, GroupPlayErrorType.CouldNotFindRoom);
                        }
                    }
                }
                else
                {
                    if (GroupPlayRoomError != null)
                    {
                        GroupPlayRoomError(this, GroupPlayErrorType.CouldNotFindRoom);
                    }
                }
            }
            catch (Exception e)
            {
                // Only a request failure whose response code is "room_full" is reported as
                // RoomFull; any other failure, including a missing code, becomes CouldNotFindRoom.
                if (e is Ixtarex.Engine.AnubisRequestFailedException)
                {
                    Newtonsoft.Json.Linq.JObject error = (e as AnubisRequestFailedException).Response;
                    if (!error["code"].IsNullOrEmpty() && error["code"].ToString() == "room_full")
                    {
                        if (GroupPlayRoomError != null)
                        {
                            GroupPlayRoomError(this, GroupPlayErrorType.RoomFull);
                        }
                    }
                    else
                    {
                        if (GroupPlayRoomError != null)
                        {
                            GroupPlayRoomError(this, GroupPlayErrorType.CouldNotFindRoom);
                        }
                    }
                }
                else
                {
                    if (GroupPlayRoomError != null)
                    {
                        GroupPlayRoomError(this, GroupPlayErrorType.CouldNotFindRoom);
                    }
                }
                
                // The reset runs after the error event, so error listeners still see the current
                // team room.
                ResetGroupPlay(e is System.Net.Sockets.SocketException);
            }
        }

        /// <summary>
        /// Leaves the team room. The finally block clears the ready flag, stops polling and resets
        /// local state even when leaving fails or is cancelled, so local state never keeps the old
        /// room.
        /// </summary>
        private async Task ExitGroupPlayTeamRoom(CancellationToken ct)
        {
            if (GameplayServerLink.TeamRoom != null)
            {
                try
                {
                    await LeaveTeamRoom(GameplayServerLink, ct);
                }
                catch (OperationCanceledException)
                {

                }
                catch (Exception)
                {

                }
                finally
                {
                    await StopGetGroupPlayTeamRoomInfo(ct);
                    ResetGroupPlay();
                }
            }
        }

        /// <summary>
        /// Only the owner can kick. The fedId is first turned into the group user credential the
        /// server expects, and failures or cancellation end the call without a report.
        /// </summary>
        private async Task KickUserFromGroupPlayTeamRoom(string fedId, CancellationToken ct)
        {
            if (GameplayServerLink.TeamRoom != null)
            {
                try
                {
                    if (GameplayServerLink.IsTeamRoomOwner)
                    {
                        await KickUserFromTeamRoom(GameplayServerLink, GetGroupUserCredentialFromFedId(fedId), ct);
                    }
                }
                catch (OperationCanceledException)
                {

                }
                catch (Exception)
                {

                }
                finally
                {

                }
            }
        }

        /// <summary>
        /// Tears down local group-play state. killRoomFirst decides whether GroupPlayRoomExit
        /// listeners see TeamRoom already null (true) or still see the old room (false). Afterwards
        /// the player can receive invites again and queued invitations are dropped; invitedFriends
        /// is left to expire in UpdateGroupPlay.
        /// </summary>
        public void ResetGroupPlay(bool killRoomFirst = false)
        {
            if (killRoomFirst)
            {
                GameplayServerLink.TeamRoom = null;
            }

            if (GroupPlayRoomExit != null)
            {
                GroupPlayRoomExit(this, null);
            }

            if (!killRoomFirst)
            {
                GameplayServerLink.TeamRoom = null;
            }
            
            GameplayServerLink.TeamLobby?.Close();

            roomOwnerCanReceiveInvite = true;
            friendsToInvite.Clear();
        }

        /// <summary>
        /// After a failure, this puts a placeholder team room user in Settings so the player still
        /// has a ready record to display.
        /// </summary>
        private void ShowDummyRoom()
        {
            GenerateDummyGroupPlayUser();
        }

        /// <summary>
        /// Starts team-room polling once. A non-null token source means polling is already running,
        /// and the call then does nothing.
        /// </summary>
        private async Task StartGetGroupPlayTeamRoomInfo(CancellationToken ct)
        {
            try
            {
                if (GetGroupPlayTeamRoomInfoCancellationTokenSource == null)
                {
                    GenerateDummyGroupPlayUser();

                    if (GameplayServerLink.TeamRoomUser != null)
                    {
                        // The server is told this user is ready before polling begins.
                        await UpdateTeamRoomUser(GameplayServerLink, GameplayServerLink.TeamRoomUser.Credential, Newtonsoft.Json.Linq.JObject.FromObject(new { _ready = true }), ct);
                        ct.ThrowIfCancellationRequested();
                    }

                    // Polling gets its own token source, separate from ct, so
                    // StopGetGroupPlayTeamRoomInfo can end it independently of the caller.
                    GetGroupPlayTeamRoomInfoCancellationTokenSource = new CancellationTokenSource();

                    await GetGroupPlayTeamRoomInfo(GetGroupPlayTeamRoomInfoCancellationTokenSource.Token);
                }
            }
            catch (OperationCanceledException)
            {

            }
            catch (Exception e)
            {
                await StopGetGroupPlayTeamRoomInfo(ct);

                ResetGroupPlay(e is System.Net.Sockets.SocketException);
                ShowDummyRoom();
            }
        }

        private async Task EnterGroupPlayTeamRoom(CancellationToken ct)
        {
            await StartGetGroupPlayTeamRoomInfo(ct);
        }

        /// <summary>
        /// Does nothing when a team room user already exists, so repeated calls keep the first
        /// record.
        /// </summary>
        private void GenerateDummyGroupPlayUser()
        {
            if (GameplayServerLink.Settings.TeamRoomUser == null)
            {
                GameplayServerLink.Settings.TeamRoomUser = MakeGroupPlayUser();
                GameplayServerLink.Settings.TeamRoomUser["_ready"] = true;
            }
        }

        /// <summary>
        /// Reverses StartGetGroupPlayTeamRoomInfo: it marks the user not ready on the server when a
        /// room still exists, ignores failures of that call, then cancels and releases the polling
        /// token source.
        /// </summary>
        private async Task StopGetGroupPlayTeamRoomInfo(CancellationToken ct)
        {
            if (GameplayServerLink.TeamRoomUser != null)
            {
                try
                {
                    if (GameplayServerLink.TeamRoom != null)
                    {
                        await UpdateTeamRoomUser(GameplayServerLink, GameplayServerLink.TeamRoomUser.Credential, Newtonsoft.Json.Linq.JObject.FromObject(new { _ready = false }), ct);
                    }
                }
                catch (OperationCanceledException)
                {

                }
                catch (Exception)
                {

                }
            }

            if (GetGroupPlayTeamRoomInfoCancellationTokenSource != null)
            {
                MoreAsync.CancelAndDispose(ref GetGroupPlayTeamRoomInfoCancellationTokenSource);
            }
        }

        /// <summary>
        /// Performs one refresh of the team room. A room that is gone afterwards is reported as
        /// GroupPlayEnded, and an existing room raises GroupPlayRoomUpdatedEvent.
        /// </summary>
        private async Task DoGroupPlayGetTeamRoomInfo(CancellationToken ct)
        {
            try
            {
                await GetTeamRoomInfo(GameplayServerLink, ct);

                ct.ThrowIfCancellationRequested();

                if (GameplayServerLink.TeamRoom == null)
                {
                    if (GroupPlayRoomError != null)
                    {
                        GroupPlayRoomError(this, GroupPlayErrorType.GroupPlayEnded);
                    }
                }
                else
                {
                    if (GroupPlayRoomUpdatedEvent != null)
                    {
                        GroupPlayRoomUpdatedEvent(this, null);
                    }
                }
            }
            catch(Exception e)
            {
                ResetGroupPlay(e is System.Net.Sockets.SocketException);
                ShowDummyRoom();
            }
        }

        /// <summary>
        /// Finds a team room by id: it leaves any current team room, searches with the same flags
        /// CreateGroupPlayTeamRoom sets plus the id, then joins the first match.
        /// </summary>
        private async Task FindGroupPlayTeamRoomById(string roomId, GameMode gameMode, Difficulty difficulty, CancellationToken ct)
        {
            try
            {
                if (GameplayServerLink.TeamRoom != null)
                {
                    await ExitGroupPlayTeamRoom(ct);
                }

                // Filters are cleared first so that criteria from an earlier search cannot narrow
                // this one.
                GameplayServerLink.Settings.FindTeamRoomFilters.Clear();
                GameplayServerLink.Settings.FindTeamRoomFilters["_groupPlay"] = new RoomFilter(1);
                GameplayServerLink.Settings.FindTeamRoomFilters["_closed"] = new RoomFilter(0);
                GameplayServerLink.Settings.FindTeamRoomFilters["_started"] = new RoomFilter(0);
                GameplayServerLink.Settings.FindTeamRoomFilters["id"] = new RoomFilter(roomId);

                await FindTeamRooms(GameplayServerLink, ct);
                if (ct.IsCancellationRequested)
                {
                    return;
                }
            }
            catch(OperationCanceledException)
            {

            }
            catch(Exception)
            {

            }

            // Search errors are swallowed above, so the result is read from AvailableTeamRooms
            // whether or not the search completed.
            Room room = GameplayServerLink.AvailableTeamRooms?.FirstOrDefault();
            if (room != null)
            {
                if (!room.Full)
                {
                    // The accepted event fires before the join, letting listeners switch to the
                    // invite's mode and difficulty first.
                    if (GroupPlayRoomInviteAccepted != null)
                    {
                        GroupPlayRoomInviteAccepted(this, new GroupPlayRoomInviteAcceptedEventArgs 
                        {
                            GameMode = gameMode,
                            InviteType = GroupInviteType.GroupPlay,
                            MultiplayerDifficulty = difficulty
                        });
                    }
                        
                    await JoinGroupPlayTeamRoom(room, ct);
                }
                else
                {
                    if (GroupPlayRoomError != null)
                    {
                        GroupPlayRoomError(this, GroupPlayErrorType.RoomFull);
                    }
                }
            }
            else
            {
                if (GroupPlayRoomError != null)
                {
                    GroupPlayRoomError(this, GroupPlayErrorType.CouldNotFindRoom);
                }
            }
        }

        /// <summary>
        /// Finds a match room by id among rooms that are not full and are joinable, then hands the
        /// first result to JoinMatchRoom, which reports its own errors.
        /// </summary>
        private async Task FindMatchRoomById(string roomId, GameMode gameMode, Difficulty difficulty, CancellationToken ct)
        {
            try
            {
                GameplayServerLink.Settings.FindRoomFilters.Clear();
                GameplayServerLink.Settings.FindRoomFilters["full"] = new RoomFilter(false);
                GameplayServerLink.Settings.FindRoomFilters["id"] = new RoomFilter(roomId);
                GameplayServerLink.Settings.FindRoomFilters["_joinable"] = new RoomFilter(1);

                await FindRooms(GameplayServerLink, ct);
                if (ct.IsCancellationRequested)
                {
                    return;
                }
            }
            catch (OperationCanceledException)
            {

            }
            catch (Exception)
            {

            }

            Room room = GameplayServerLink.AvailableRooms?.FirstOrDefault();
            if (room != null)
            {
                await JoinMatchRoom(room, ct);
            }
            else
            {
                if (GroupPlayRoomError != null)
                {
                    GroupPlayRoomError(this, GroupPlayErrorType.CouldNotFindRoom);
                }
            }
        }

        /// <summary>
        /// Sends queued invitations only once every entry has a room id. Each recipient then
        /// becomes a Pending invitedFriends entry that expires after GetInviteTimeoutDelay(Pending)
        /// seconds, and the queue is emptied.
        /// </summary>
        private void ProcessInvitationQueue()
        {
            if (AllInviteReady())
            {
                var toInvite = friendsToInvite.ToList();
                toInvite.ForEach(x =>
                {
                    // Room ids are re-read at send time: GroupPlay invitations point at the team
                    // room and other invitation types point at the match room.
                    x.RoomId = (x.InviteType == GroupInviteType.GroupPlay) ? GameplayServerLink.TeamRoom?.Id : GameplayServerLink.Room?.Id;
                });

                SendGroupPlayInvitations(Authentication.FedId, toInvite);

                foreach (var invitedFriend in friendsToInvite)
                {
                    invitedFriends.Add(new InvitedFriendInfo
                    {
                        FriendCredential = invitedFriend.FriendCredential,
                        Status = GroupInviteFriendStatus.Pending,
                        ExpireTime = DateTime.UtcNow.AddSeconds(GetInviteTimeoutDelay(GroupInviteFriendStatus.Pending)),
                        InviteGameMode = invitedFriend.GameMode
                    });
                }

                friendsToInvite.Clear();
            }
        }

        /// <summary>
        /// Stamps queued invitations with the current room id. A missing room leaves the id null,
        /// which keeps AllInviteReady false until a room exists.
        /// </summary>
        private void SetInviteRoomInfo()
        {
            friendsToInvite.ForEach(x =>
            {
                x.RoomId = (x.InviteType == GroupInviteType.GroupPlay) ? GameplayServerLink.TeamRoom?.Id : GameplayServerLink.Room?.Id;
            });
        }

        /// <summary>
        /// An empty queue counts as not ready, so nothing is sent and nothing is added to
        /// invitedFriends.
        /// </summary>
        private bool AllInviteReady()
        {
            return (friendsToInvite.Count > 0) &&
                (friendsToInvite.Where(x => string.IsNullOrEmpty(x.RoomId)).Count() == 0);
        }

        public event EventHandler<GameSocialComponent.FriendInteractionEventArgs> FriendInteraction;

        /// <summary>
        /// Remote entry point. On a client it first raises FriendInteraction once per recipient,
        /// with a COOP invite action in COOP and a MOBA invite action in every other mode. It then
        /// either forwards the call through the remote call or runs the local async overload.
        /// </summary>
        [Remote]
        private void SendGroupPlayInvitations(Credential from, List<InviteFriendInfo> recipients)
        {
            var remoteCall = this.RemoteCall();

            if (!World.IsServer())
            {
                foreach (var recipient in recipients)
                {
                    GameSocialComponent.FriendInteractionEventArgs args = new GameSocialComponent.FriendInteractionEventArgs();
                    if (CurrentGameMode == GameMode.COOP)
                    {
                        args.Action = Game.Tracking.FriendAction.INVITE_FRIEND_PLAY_COOP;
                    }
                    else
                    {
                        args.Action = Game.Tracking.FriendAction.INVITE_FRIEND_PLAY_MOBA;
                    }
                    args.Cred = recipient.FriendCredential;
                    if (FriendInteraction != null)
                    {
                        FriendInteraction(this, args);
                    }
                }
            }

            if (remoteCall.ShouldInvoke)
            {
                remoteCall.Invoke(from, recipients);
            }
            else
            {
                MoreAsync.FireAndForgetTask(SendGroupPlayInvitations(from, recipients, CancellationToken));
            }
        }

        private async Task SendGroupPlayInvitations(Credential from, List<InviteFriendInfo> recipients, CancellationToken cancellationToken)
        {
        }

        /// <summary>
        /// Remote entry point that the server or an authenticated user may call; it either forwards
        /// the answer or handles it locally.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.AuthenticatedUser)]
        private void SendGroupPlayInvitationAnswer(Credential from, Credential recipient, string teamRoomId, GroupInviteFriendStatus answerType)
        {
            var remoteCall = this.RemoteCall();

            if (remoteCall.ShouldInvoke)
            {
                remoteCall.Invoke(from, recipient, teamRoomId, answerType);
            }
            else
            {
                MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(from, recipient, teamRoomId, answerType, CancellationToken));
            }
        }

        /// <summary>
        /// The answer is passed to matchmaking as an int only when the team room id is known
        /// locally; for an unknown room id the answer is not sent.
        /// </summary>
        private async Task SendGroupPlayInvitationAnswer(Credential from, Credential recipient, string roomId, GroupInviteFriendStatus answerType, CancellationToken cancellationToken)
        {
            Room room = GameplayServerLink.FindTeamRoomByID(roomId);
            if (room != null)
            {
                await GameMatchmaking.SendGroupPlayInvitationAnswer(from, recipient, (int)answerType);
            }
        }
    }
}
