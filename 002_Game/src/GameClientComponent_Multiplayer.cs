/*
 * Handles the multiplayer side of the game client: tearing down matchmaking, querying and
 * registering session alerts, joining and polling a group-play team room, and sending and
 * answering group-play invitations. The team-room methods share state on GameplayServerLink
 * (Settings, TeamRoom, TeamLobby, TeamRoomUser, AvailableTeamRooms). They report problems through
 * the GroupPlayRoomError event, usually followed by ResetGroupPlay. JoinGroupPlayTeamRoom fills
 * the link settings, joins, marks the user ready and then calls GetGroupPlayTeamRoomInfos.
 * GetGroupPlayTeamRoomInfo refreshes a joined room and checks membership, event availability and
 * whether the leader's battle has begun. AnswerGroupPlayInvitation filters an incoming invitation
 * and passes the matching available room to JoinGroupPlayTeamRoom.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixtarex.Engine;
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Sequences;
    using Ixtarex.Util;
    using Newtonsoft.Json.Linq;
    using System.Net.Sockets;

    public partial class GameClientComponent : ClientComponent
    {
        /// <summary>
        /// Leaving the room is tried first, and any failure is ignored. The finally block therefore
        /// still runs the local teardown in order: cancel the start-match token source,
        /// StoptGetAutomatchRoomInfo, close any lobby, clear Room, then cancel matchmaking.
        /// isUserAction is only passed through to GameMatchmaking.CancelMatchmaking.
        /// </summary>
        public async Task StopMatchMaking(bool isUserAction = false)
        {
            try
            {
                await GameplayServerLink.LeaveRoom(CancellationToken);
            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    // Only a source that exists and is not yet cancelled is cancelled and
                    // disposed. Errors from this step are swallowed so the rest of the teardown
                    // still runs.
                    if (StartMultiplayerMatchTokenSource != null && !StartMultiplayerMatchTokenSource.IsCancellationRequested)
                    { Ixtarex.Util.MoreAsync.CancelAndDispose(ref StartMultiplayerMatchTokenSource); }
                }
                catch (Exception)
                {
                }


				StoptGetAutomatchRoomInfo();


				if (GameplayServerLink.Lobby != null)
				{
					GameplayServerLink.CloseLobby();
				}

				// Room is cleared after the lobby is closed, so later code sees no current room
				// even if LeaveRoom failed.
				GameplayServerLink.Room = null;

				GameMatchmaking.CancelMatchmaking(isUserAction);
			}
		}

        /// <summary>
        /// Does nothing when the user has no GameHolosSessionsComponent. Any exception from the
        /// lookup ends the task quietly instead of faulting it.
        /// </summary>
        public async Task CheckForHolosSessionAlerts(List<Credential> credentialList, CancellationToken ct)
        {
            try
            {
                var holosSessionsComponent = World.Social.GetUserComponent<GameHolosSessionsComponent>();

            if(holosSessionsComponent != null)
            {
                    var holosSessions = await holosSessionsComponent.FindHolosSessions(credentialList, ct);
                }
            }
            catch(Exception ex){}
        }

        public async Task StartHolosSessionAlerts(List<Credential> credentialList, CancellationToken ct)
        {
            try
            {
                var holosSessionsComponent = World.Social.GetUserComponent<GameHolosSessionsComponent>();

                if (holosSessionsComponent != null)
                {
                    // Targets are set before RegisterTargetsForHolosSessionAlert is called.
                    // Registration runs whatever value the set call returns.
                    bool result = await holosSessionsComponent.SetHolosSessionAlertTargets(credentialList, true, ct);
                    await holosSessionsComponent.RegisterTargetsForHolosSessionAlert(ct);
                }
            }
            catch (Exception ex) { }
        }



        /// <summary>
        /// Room info is fetched only while a team room exists and its lobby is logged in; otherwise
        /// ShowDummyRoom is used.
        /// </summary>
        public async Task GetGroupPlayTeamRoomInfo(CancellationToken ct)
        {
            if (GameplayServerLink.TeamRoom != null && GameplayServerLink.TeamLobby != null && GameplayServerLink.TeamLobby.IsLoggedIn)
            {
                // The linked source cancels when either ct is cancelled or the timeout passes, so
                // one token covers both. The timeout is 10 * 1000 ms, which is 10 seconds.
                var timeoutCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct);

                try
                {
                    timeoutCancellationTokenSource.CancelAfter(10 * 1000);

                    await GameplayServerLink.GetTeamRoomInfo(timeoutCancellationTokenSource.Token);
                }
                catch (OperationCanceledException)
                {
                    // A cancellation counts as a timeout only while
                    // GetGroupPlayTeamRoomInfoCancellationTokenSource exists and is not cancelled.
                    // If that source was itself cancelled, no error is raised here.
                    if (this.GetGroupPlayTeamRoomInfoCancellationTokenSource != null && !this.GetGroupPlayTeamRoomInfoCancellationTokenSource.IsCancellationRequested)
                    {
                        this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.CouldNotFindRoom);
                        this.ResetGroupPlay();
                    }
                }
                catch (Exception ex)
                {
                    // For any other failure, ResetGroupPlay gets true only for a SocketException,
                    // and the error is raised after the reset.
                    ResetGroupPlay(ex is SocketException);
                    this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.CouldNotFindRoom);
                }
                finally
                {
                    timeoutCancellationTokenSource?.Dispose();
                }

                // ct was cancelled but it's not because of a timeout i.e. player joined a match (or something)
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                // Execution reaches this check even after an error was handled above. A team room
                // that is null at this point is reported as Unknown and group play is reset.
                if (GameplayServerLink.TeamRoom == null)
                {
                    this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.Unknown);
                    this.ResetGroupPlay();

                    return;
                }
                else
                {
                    // The player is found by matching FedId against the room members. If no valid
                    // match exists, the player counts as removed: PlayerKicked is raised and
                    // ResetGroupPlay is called with true.
                    var me = GameplayServerLink.TeamRoom.Members.FirstOrDefault(x => Equals(x.FedId, Authentication.FedId));

                    if (me != null && me.IsValid)
                    {
                        var uiRoomInfo = GetUIRoomInfo(GameplayServerLink.TeamRoom);

                        // ct is checked again before logging and raising events, so a poll that
                        // has been cancelled raises no update.
                        if (ct.IsCancellationRequested)
                        {
                            return;
                        }

                        DebugLogRoomInfo(uiRoomInfo);


                        if (CurrentGameMode == GameMode.COOP)
                        {
                            // COOP group play needs the boss event to be active. A missing profile
                            // component gives null, which is not true, so it also ends group play.
                            if((PlayerProfileSceneExtension.GetProfileComponent(World))?.IsCOOPBossEventActive() != true)
                            {
                                CoopEventNotAvailable();
                                ResetGroupPlay();
                                return;
                            }
                        }

                        GroupPlayRoomInfoUpdate?.Invoke(this, new GroupPlayRoomEventArgs(GameplayServerLink.TeamRoom));

                        // Only a non-owner follows the leader. When IsGroupPlayBattleStarted is
                        // set, it copies a MobaCustom lobby type into CurrentLobbyType and raises
                        // GroupPlayRoomStartJoinMatch. The owner only gets the update event.
                        if (!Equals(this.Authentication.FedId, GameplayServerLink.TeamRoom.Owner.FedId))
                        {
                            // I am following the Leader, so I must check the status of the match
                            if (IsGroupPlayBattleStarted)
                            {
                                if(GameplayServerLink.TeamRoom.GetLobbyType() == LobbyType.MobaCustom)
                                {
                                    CurrentLobbyType = LobbyType.MobaCustom;
                                }


                                GroupPlayRoomStartJoinMatch?.Invoke(this, null);
                            }
                        }
                    }
                    else
                    {
                        this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.PlayerKicked);
                        this.ResetGroupPlay(true);
                    }
                }
            }
            else
            {
                ShowDummyRoom();
            }
        }

        /// <summary>
        /// Copies the room id, a user built by MakeGroupPlayUser, and the lobby host and port into
        /// the link settings before JoinTeamRoom. A null room raises CouldNotFindRoom and resets
        /// group play.
        /// </summary>
        public async Task JoinGroupPlayTeamRoom(Ixtarex.OnlinePlatform.Room room, CancellationToken ct)
        {
            if (room != null)
            {
                this.GameplayServerLink.Settings.TeamRoomId = room.Id;
                this.GameplayServerLink.Settings.TeamRoomUser = MakeGroupPlayUser(room);

                this.GameplayServerLink.Settings.TeamLobbyHost = room.LobbyHost;
                this.GameplayServerLink.Settings.TeamLobbyPort = room.LobbyPort;

                try
                {
                    await JoinTeamRoom(this.GameplayServerLink, ct);

                    // These cancellation checks throw OperationCanceledException. The catch below
                    // handles it like any other failure that is not an
                    // AnubisRequestFailedException: it raises CouldNotFindRoom and resets.
                    ct.ThrowIfCancellationRequested();

                    if (this.GameplayServerLink.TeamRoom != null)
                    {
                        if (this.GameplayServerLink.TeamRoomUser != null)
                        {
                            // Marks this player ready in the team room, but only when the link has
                            // a TeamRoomUser.
                            await UpdateTeamRoomUser(this.GameplayServerLink, this.GameplayServerLink.TeamRoomUser.Credential, JObject.FromObject(new
                            {
                                ready = true
                            }), ct);

                            ct.ThrowIfCancellationRequested();
                        }

                        // Checked after joining and readying, so a COOP room with no active boss
                        // event is left through ResetGroupPlay before any update is raised.
                        if (CurrentGameMode == GameMode.COOP)
                        {
                            if ((PlayerProfileSceneExtension.GetProfileComponent(World))?.IsCOOPBossEventActive() != true)
                            {
                                CoopEventNotAvailable();
                                ResetGroupPlay();
                                return;
                            }
                        }

                        // trigger the event before getting room info update, so the UI could initiate the to-be-overwritten RoomInfos
                        GroupPlayRoomInfoUpdate?.Invoke(this, new GroupPlayRoomEventArgs(this.GameplayServerLink.TeamRoom));

                        GetGroupPlayTeamRoomInfos();
                    }
                    else
                    {
                        this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.CouldNotFindRoom);
                        this.ResetGroupPlay();
                    }
                }
                catch (Exception ex)
                {
                    // Only an AnubisRequestFailedException whose response code is exactly
                    // "room_full" becomes RoomFull. Every other failure becomes CouldNotFindRoom.
                    if (ex is AnubisRequestFailedException)
                    {
                        var response = (ex as AnubisRequestFailedException).Response;
                        if (!response["code"].IsNullOrEmpty() && response["code"].ToString() == "room_full")
                        {
                            this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.RoomFull);
                        }
                        else
                        {
                            this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.CouldNotFindRoom);
                        }
                    }
                    else
                    {
                        this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.CouldNotFindRoom);
                    }

                    this.ResetGroupPlay(ex is SocketException);

                    return;
                }
            }
            else
            {
                this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.CouldNotFindRoom);
                this.ResetGroupPlay();

                return;
            }
        }

        /// <summary>
        /// An empty list sends nothing. The sender's profile and OnlinePlatform transport come from
        /// the credential `from`. mobaScore falls back to "0" when the profile has no MobaSection,
        /// and isFriend is sent as "1" or "0". Posts are awaited one at a time, so an exception
        /// stops the remaining recipients, and every exception is swallowed.
        /// </summary>
        public async Task SendInviteMessage(List<InviteFriendInfo> recipients, DtInfo bestDonator, Credential from)
        {
            try
            {
                if (recipients.Any())
                {
                    var playerProfile = PlayerProfileSceneExtension.GetProfileComponent(this.World, from);
                    var me = this.World.Messaging?.GetUserComponent<MessagingSessionComponent>(from);
                    var transport = me?.GetTransport(MessagingTransportType.OnlinePlatform);

                    foreach (var recipient in recipients)
                    {
                        Dictionary<string, string> messageData = new Dictionary<string, string>
                        {
                            ["from"] = playerProfile.SocialPlayerName,
                            ["fedId"] = (string)playerProfile.FedId,
                            ["playerLevel"] = playerProfile.GetPlayerLevel().ToString(),
                            ["avatarHeroId"] = playerProfile.GetHeroRep().HeroID,
                            ["mobaScore"] = playerProfile.MobaSection?.EloScore.ToString() ?? "0",
                            ["created"] = DateTime.UtcNow.ToISO8601(),
                            ["title"] = "",
                            ["type"] = "groupPlayInvitation",
                            ["roomId"] = recipient.RoomId,
                            ["gameMode"] = recipient.GameMode.ToString(),
                            ["inviteType"] = recipient.InviteType.ToString(),
                            ["multiplayerDifficulty"] = recipient.MultiplayerDifficulty.ToString(),
                            ["serverRevision"] = Ixtarex.Engine.GameApplication.Instance.Revision.ToString(),
                            ["isFriend"] = recipient.IsFriend ? "1" : "0"
                        };

                        // The message text is empty and the post is one-way; all invitation
                        // details travel in the attachment dictionary.
                        bool success = await transport.PostMessage(recipient.FriendCredential, "", oneWay: true, attachment: messageData);
                    }
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception) { }
        }



        /// <summary>
        /// Sends a reply to one invitation, with type "groupPlayInvitationAnswer" and answerType as
        /// the enum name. An invalid recipient sends nothing, and exceptions are swallowed as in
        /// the list overload.
        /// </summary>
        public async Task SendInviteMessage(Credential recipient, Credential from, GroupInviteFriendStatus answerType, string roomId)
        {
            try
            {
                if (recipient.IsValid)
                {
                    var playerProfile = PlayerProfileSceneExtension.GetProfileComponent(this.World, from);
                    var me = this.World.Messaging?.GetUserComponent<MessagingSessionComponent>(from);
                    var transport = me?.GetTransport(MessagingTransportType.OnlinePlatform);

                    Dictionary<string, string> messageData = new Dictionary<string, string>
                    {
                        ["from"] = playerProfile.SocialPlayerName,
                        ["fedId"] = (string)playerProfile.FedId,
                        ["playerLevel"] = playerProfile.GetPlayerLevel().ToString(),
                        ["avatarHeroId"] = playerProfile.GetHeroRep().HeroID,
                        ["mobaScore"] = playerProfile.MobaSection?.EloScore.ToString() ?? "0",
                        ["created"] = DateTime.UtcNow.ToISO8601(),
                        ["title"] = "",
                        ["type"] = "groupPlayInvitationAnswer",
                        ["roomId"] = roomId,
                        ["answerType"] = answerType.ToString(),
                    };

                    string message = "";
                    bool success = await transport.PostMessage(recipient, message, oneWay: true, attachment: messageData);
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception) { }
        }

        public async Task AnswerGroupPlayInvitation(JObject messageData, Credential from, CancellationToken ct)
        {
            string acceptOnly = messageData["acceptOnly"].ToObject<string>();
            string cancelCurrentFriendInvitation = messageData["cancelCurrentFriendInvitation"].ToObject<string>();

            InviteFriendInfo inviteFriendInfo = InviteFriendInfo.Load(messageData);
          

            // A message flagged inviteAnswerManaged as true ends the method before any UI or join.
            if (messageData.TryGetValue("inviteAnswerManaged", out var inviteAnswerManagedObj))
            {
                bool inviteAnswerManaged = inviteAnswerManagedObj.ToObject<bool>();

                if (inviteAnswerManaged)
                {
                    return;
                }
            }

            // Repeats of a cached ProcessId within 20 seconds are ignored. For example, an entry
            // stamped 15 seconds ago gives 15 < 20, so the method returns. An entry stamped 25
            // seconds ago is re-stamped with the current time, and the invite goes ahead. An id
            // not in the cache is not added here.
            if (_cachedInviteFriendsProcessIds.ContainsKey(inviteFriendInfo.ProcessId))
            {
                var dt = _cachedInviteFriendsProcessIds[inviteFriendInfo.ProcessId];

                if (!(DateTime.Now.Subtract(dt) >= TimeSpan.FromSeconds(20)))
                {
                    return;
                }

                _cachedInviteFriendsProcessIds[inviteFriendInfo.ProcessId] = DateTime.Now;
            }

            // The invite message is shown with GroupPlayRoomInviteMessageTimer before the join is
            // attempted.
            World.Browser.ShowGroupPlayInviteMessage(ct, messageData, GroupPlayRoomInviteMessageTimer);


            try
            {
                // An id not found among the team rooms the link found gives null, which JoinGroupPlayTeamRoom
                // reports as CouldNotFindRoom.
                await JoinGroupPlayTeamRoom(room: GameplayServerLink.AvailableTeamRooms.FirstOrDefault(x => x.Id == inviteFriendInfo.RoomId), ct);

            }
            catch (Exception ex)
            {
                // Exceptions that escape the join, such as a missing gameplay server link, are
                // reported as InvalidRoomId.
                this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.InvalidRoomId);
                this.ResetGroupPlay();
            }
        }
    }
}
