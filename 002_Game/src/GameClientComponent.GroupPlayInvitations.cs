/*
 * Holds debug switches for multiplayer testing, thin public wrappers that start group-play tasks
 * without awaiting them, and the invitation exchange between players. Outgoing invites go through
 * SendGroupPlayInvitation into the friendsToInvite queue, unless invitedFriends already holds a
 * cooldown entry for that friend and mode. Incoming invites enter
 * InboxComponent_GroupPlayInvitationReceived, which may hand the message on through RemoteCall,
 * and then GroupPlayInvitationReceived, which either shows the popup or sends a decline status
 * back. Answers to our own invites arrive at InboxComponent_GroupPlayInvitationAnswerReceived,
 * which uses GetInviteTimeoutDelay to refresh or drop the invitedFriends cooldown entries. The
 * lists invitedFriends, friendsToInvite, inviteSentConfirmation and pendingAnswers are instance
 * state shared by these paths.
 */
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.AI;
using Ixtarex.Engine.AI.General.Sensors;
using Ixtarex.Engine.AI.General.Sensors.Conditions;
using Ixtarex.Engine.AI.Movements;
using Ixtarex.Engine.Animations;
using Ixtarex.Engine.Audio;
using Ixtarex.Engine.Cinematics;
using Ixtarex.Engine.Components.Ability;
using Ixtarex.Engine.Components.Ability.Composition.Decides;
using Ixtarex.Engine.Components.Ability.Request;
using Ixtarex.Engine.Components.AI;
using Ixtarex.Engine.Components.Animations;
using Ixtarex.Engine.Components.Graphics;
using Ixtarex.Engine.Components.Movement;
using Ixtarex.Engine.Components.Physics.Collisions;
using Ixtarex.Engine.Components.Physics.Collisions.Task;
using Ixtarex.Engine.Components.Physics.Collisions.Task.Cast;
using Ixtarex.Engine.Components.Physics.Vision;
using Ixtarex.Engine.Components.Sound.FMOD.Extras;
using Ixtarex.Engine.Components.Sound.Occlusions.Subsystems;
using Ixtarex.Engine.Components.Sound.Reverbs.Subsystems;
using Ixtarex.Engine.Components.Sound.Snapshots.Subsystems;
using Ixtarex.Engine.Composables;
using Ixtarex.Engine.Controllers;
using Ixtarex.Engine.Extensions.Geometry;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.Graphics.Sprites;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Morpheme;
using Ixtarex.Engine.Physics;
using Ixtarex.Engine.Rendering;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controllers;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Guis;
using Ixtarex.Engine.UI.Guis.Events;
using Ixtarex.Engine.Visual;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Authentication;
using Ixtarex.OnlinePlatform.Loot;
using Ixtarex.OnlinePlatform.Subscription;
using Ixtarex.OnlinePlatform.UGC;
using Ixtarex.Sequences;
using Ixtarex.Sequences.Conditions;
using Ixtarex.Sequences.Inputs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Util.Tweener;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Game;

namespace Game
{
	using Permission = Ixtarex.Engine.RemoteAttribute.Permission;
    public partial class GameClientComponent : ClientComponent
    {
        #region Debug

        /// <summary>
        /// The switches in this region are static, so one value applies to every instance of the
        /// component and keeps its setting for the lifetime of the process.
        /// </summary>
        [Debug("Multiplayer")]
        public static bool UseLocalRemoteServer { get; set; } = false;

        [Debug("Multiplayer")]
        public static bool OverrideMatchmakingServerId { get; set; } = false;

        /// <summary>
        /// This switch starts enabled, while the other boolean switches in this region default to
        /// false.
        /// </summary>
        [Ixtarex.Engine.UI.Diagnostics.Debug("Debug")]
        public static bool ShowHackPopup { get; set; } = true;

        [Debug("CustomMoba")]
        public static bool DebugCustomMobaMatch { get; set; } = false;

        [Debug("Multiplayer")]
        public static bool TestReconnect { get; set; } = false;

        private static int LabelId = -1;
        /// <summary>
        /// When true, a false result from StoreInvitation in GroupPlayInvitationReceived no longer
        /// sends DeclineNoInvite, and the invite goes on to the remaining checks.
        /// </summary>
        [Debug("Multiplayer")]
        public static bool DisableInviteCooldown { get; set; } = false;

        [Debug("Multiplayer")]
        public static bool EnableRoomNotFoundPopup { get; set; } = false;

        /// <summary>
        /// DebugStartTeamAutomatchId sets this value and DebugStartTeamAutomatch reads it; it is
        /// sent as a decimal string, so 3 becomes "3" and the default 0 becomes "0".
        /// </summary>
        public static int DebugTeamAutomatchId { get; set; } = 0;

        public static int DebugMatchmakingDelay { get; set; } = 0;

        private static string friendFedId = "fed_id:00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// Finds the global GameClientComponent through the application's world, because a static
        /// method has no instance, and starts a team automatch with the debug id.
        /// </summary>
        [Debug("Multiplayer")]
        public static void DebugStartTeamAutomatch()
        {
            GameApplication.Instance.World.GetGlobalComponent<GameClientComponent>().StartTeamAutomatch(DebugTeamAutomatchId.ToString());
        }

        /// <summary>
        /// The getter builds a new dictionary on every read, mapping menu labels to ids; "disable"
        /// maps to 0, the same value DebugTeamAutomatchId starts with.
        /// </summary>
        public static Dictionary<string, object> DebugStartTeamAutomatchIdValue
        {
            get
            {
                return new Dictionary<string, object>() {
                    { "disable", 0 },
                    { "1", 1 },
                    { "2", 2 },
                    { "3", 3 },
                    { "5", 5 },
                };
            }
        }

        /// <summary>
        /// The string given to DebugMethodParam must match the name of the property that supplies
        /// the choices, so renaming that property breaks this link without any compile error.
        /// </summary>
        [Debug("Multiplayer")]
        public static void DebugStartTeamAutomatchId([DebugMethodParam("DebugStartTeamAutomatchIdValue")]int id)
        {
            DebugTeamAutomatchId = id;
        }

        #endregion

        /// <summary>
        /// The string argument is ignored; the flag is cleared first so a later failure can show
        /// its popup again, then a new connect is started with the component's token and is not
        /// awaited.
        /// </summary>
        void Authentication_OpenSessionFailed(string r)
        {
            showingErrorPopup = false;
            MoreAsync.FireAndForgetTask(World.Client.Connect(CancellationToken), "Components\\Online\\GameClientComponent.cs", "Authentication_OpenSessionFailed", 711);
        }

        /// <summary>
        /// Returns the Handshaking task as it is, without awaiting it, so the caller sees that
        /// task's completion and any fault it raises.
        /// </summary>
        Task Network_HandshakeRequest(ClientLink link, CancellationToken ct)
        {
            return Handshaking(link, ct);
        }

        /// <summary>
        /// The result argument is ignored. With no browser, the null-conditional call skips the
        /// whole statement, including the read of the browser's CancellationToken.
        /// </summary>
        void ShowBanMessage(bool result)
        {
            World.Browser?.ShowCustomerCareWithBanType(World.Browser.CancellationToken);
        }

        /// <summary>
        /// The result argument is ignored, and nothing happens when there is no browser.
        /// </summary>
        void ShowGameUpdateMessage(bool result)
        {
            World.Browser?.ShowGameUpdate();
        }

        /// <summary>
        /// SetResult may run only once per source: a second call on the same completed source
        /// throws InvalidOperationException, and the field must be assigned before the popup
        /// closes.
        /// </summary>
        void OnNoInternetPopupClosed(string r)
        {
            noInternetTaskSource.SetResult(true);
        }

        #region GroupPlay

        /// <summary>
        /// Ready is sent only once a team room user exists. The update is not awaited, so this
        /// returns before the server sees the change.
        /// </summary>
        public void SetGroupPlayReady(bool isReady)
        {
            if (GameplayServerLink.TeamRoomUser != null)
            {
                MoreAsync.FireAndForgetTask(UpdateRoomUser(isReady), "Components\\Online\\GameClientComponent.GroupPlay.cs", "SetGroupPlayReady", 1225);
            }
        }

        /// <summary>
        /// The lobbyReady attribute is written into the local user object first, and then the whole
        /// object is sent, so the local copy carries the new value before the server replies.
        /// </summary>
        private async Task UpdateRoomUser(bool ready)
        {
            var room = GameplayServerLink.TeamRoom;
            if (room != null)
            {
                GameplayServerLink.TeamRoomUser["lobbyReady"] = ready;
                await UpdateTeamRoomUser(GameplayServerLink, GameplayServerLink.TeamRoomUser.FedId, GameplayServerLink.TeamRoomUser.ToJObject(), CancellationToken);
            }
        }

        private static string ReadyAttribute = "_readyToStart";

        /// <summary>
        /// This and the wrappers below start their async overloads with the component's own
        /// CancellationToken and do not await them, so a UI caller gets neither a result nor an
        /// exception back.
        /// </summary>
        public void CreateGroupPlayTeamRoom()
        {
            MoreAsync.FireAndForgetTask(CreateGroupPlayTeamRoom(CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "CreateGroupPlayTeamRoom", 1240);
        }

        public void GetGroupPlayTeamRoomInfos()
        {
            MoreAsync.FireAndForgetTask(StartGetGroupPlayTeamRoomInfo(CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GetGroupPlayTeamRoomInfos", 1245);
        }

        /// <summary>
        /// The mode and difficulty are handed to the room lookup unchanged; this wrapper does not
        /// check them.
        /// </summary>
        public void JoinGroupPlayTeamRoom(string roomId, GameMode gameMode, Difficulty difficulty)
        {
            MoreAsync.FireAndForgetTask(FindGroupPlayTeamRoomById(roomId, gameMode, difficulty, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "JoinGroupPlayTeamRoom", 1250);
        }

        public void JoinMatchRoom(string roomId, GameMode gameMode, Difficulty difficulty)
        {
            MoreAsync.FireAndForgetTask(FindMatchRoomById(roomId, gameMode, difficulty, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "JoinMatchRoom", 1254);
        }

        public void ExitGroupPlayTeamRoom()
        {
            MoreAsync.FireAndForgetTask(ExitGroupPlayTeamRoom(CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "ExitGroupPlayTeamRoom", 1259);
        }

        public void EnterGroupPlayTeamRoom()
        {
            MoreAsync.FireAndForgetTask(EnterGroupPlayTeamRoom(CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "EnterGroupPlayTeamRoom", 1264);
        }

        /// <summary>
        /// The mode parameter is used only for the cooldown lookup, while the queued entry stores
        /// CurrentGameMode. For example, an invitedFriends entry for this fedId in MOBA blocks a
        /// MOBA invite but not a COOP one.
        /// </summary>
        private void PushGroupPlayInvitation(string fedId, GroupInviteType inviteType, GameMode mode, bool isFriend)
        {
            // A friend is queued only if no invitedFriends entry exists for the same credential
            // and mode. While a cooldown entry exists, the send is skipped.
            if (invitedFriends.Where(x => x.FriendCredential.ToString() == fedId && x.InviteGameMode == mode).Count() == 0)
            {
                // Match room invites carry the match Room id, and team invites carry the TeamRoom
                // id. Either can be null if the room does not exist yet.
                string roomId = inviteType == GroupInviteType.MatchRoom ? GameplayServerLink.Room?.Id : GameplayServerLink.TeamRoom?.Id;
                // The mode and difficulty are copied into the entry when it is queued, so later
                // changes to them do not affect it. friendsToInvite itself is not checked for
                // duplicates, so two calls during one cooldown-free window queue two entries.
                friendsToInvite.Add(new InviteFriendInfo { FriendCredential = new Credential(fedId), GameMode = CurrentGameMode, InviteType = inviteType, RoomId = roomId, MultiplayerDifficulty = MultiplayerDifficulty, IsFriend = isFriend});
            }
            else
            {
                var friend = invitedFriends.Where(x => x.FriendCredential.ToString() == fedId).FirstOrDefault();
            }
        }

        /// <summary>
        /// Reads the minimum battle rating for the difficulty from the profile's active COOP boss
        /// event and asks the profile whether it meets that rating.
        /// </summary>
        private bool HasMinimumCoopBattleRating(PlayerProfileComponent profile, Difficulty difficulty)
        {
            return profile.HasMinimumBattleRating(profile.GetActiveCOOPBossEvent().GetMinBR(difficulty));
        }

        public void SendGroupPlayInvitation(string fedId, GroupInviteType inviteType, bool isFriend)
        {
            // A team room invite starts room creation without awaiting it. So the queued invite
            // may read TeamRoom before creation completes and carry a null RoomId.
            if (inviteType == GroupInviteType.GroupPlay)
            {
                MoreAsync.FireAndForgetTask(CreateGroupPlayTeamRoom(CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "SendGroupPlayInvitation", 1271);
            }
            
            // CurrentGameMode is passed as the lookup mode, so the cooldown check matches the mode
            // the new entry is queued with.
            PushGroupPlayInvitation(fedId, inviteType, CurrentGameMode, isFriend);
        }

        /// <summary>
        /// Answers are sent with our own FedId from the transaction connection. Without a
        /// transaction link or connection, the answer is dropped and nothing signals the caller.
        /// </summary>
        public void AnswerGroupPlayInvitation(GroupInviteFriendStatus answerType, string fedId, string roomId)
        {
            if (TransactionServerLink != null && TransactionServerLink.Connection != null)
                SendGroupPlayInvitationAnswer(TransactionServerLink.Connection.FedId, new Credential(fedId), roomId, answerType);
        }

        /// <summary>
        /// Entries are only appended here, with no duplicate check; they wait until
        /// SendPendingAnswerGroupPlayInvitation sends them.
        /// </summary>
        public void PendingAnswerGroupPlayInvitation(GroupInviteFriendStatus answerType, string fedId, string roomId)
        {
            pendingAnswers.Add(new GroupPlayInvitationAnswer { AnswerType = answerType, FedId = fedId, RoomId = roomId });
        }

        /// <summary>
        /// Pending answers are sent in insertion order and then cleared. Answers are skipped, but
        /// still cleared, when there is no transaction connection.
        /// </summary>
        public void SendPendingAnswerGroupPlayInvitation()
        {
            if (pendingAnswers.Count > 0)
            {
                foreach (var answer in pendingAnswers)
                {
                    AnswerGroupPlayInvitation(answer.AnswerType, answer.FedId, answer.RoomId);
                }

                // The list is cleared after the loop rather than inside it, because changing a
                // List while foreach enumerates it throws InvalidOperationException.
                pendingAnswers.Clear();
            }
        }

        [Remote(Permission.Client, Permission.Server)]
        private void InboxComponent_GroupPlayInvitationReceived(object sender, JObject messageData)
        {
            // A message with no values is ignored on both client and server, with no forwarding
            // and no answer.
            if (messageData.HasValues)
            {
                // RemoteCall forwards the message between client and server. On the server, the
                // gate checks below run before forwarding, so a declined invite never reaches the
                // client.
                var streamingInfo = this.RemoteCall(true);

                // On the client this path only raises the friend-tracking event. The full
                // invitation handling then runs after this branch.
                if (!World.IsServer())
                {
                    // The tracking action follows the local CurrentGameMode, not the gameMode
                    // field of the message.
                    var eventArgs = new GameSocialComponent.FriendInteractionEventArgs();
                    if (CurrentGameMode == GameMode.COOP)
                        eventArgs.Action = Tracking.FriendAction.RECEIVE_INVITE_PLAY_COOP;
                    else
                        eventArgs.Action = Tracking.FriendAction.RECEIVE_INVITE_PLAY_MOBA;

                    // The fedId token is cast to string first and then converted to Credential.
                    eventArgs.Cred = (Credential)(string)messageData["fedId"];
                    FriendInteraction?.Invoke(this, eventArgs);
                }
                else
                {
                    // Enum.Parse throws when "gameMode" is missing or unknown. TryParse leaves the
                    // difficulty at its default value when the field cannot be parsed.
                    GameMode gameMode = (GameMode)System.Enum.Parse(typeof(GameMode), messageData["gameMode"]?.ToString());
                    // If there is no main profile, all gate checks are skipped and the message
                    // goes straight to forwarding.
                    var mainProfile = World.TS_GetMainProfile();
                    Difficulty difficulty;
                    // "Normal" is used only when the field is missing; a field that is present but
                    // unparsable leaves the default Difficulty value.
                    System.Enum.TryParse(messageData.SafeGetString("multiplayerDifficulty", "Normal"), out difficulty);

                    if (mainProfile != null)
                    {
                        // Unlike the gates below, an inactive COOP boss event returns without
                        // sending any answer, so the inviter gets no status back.
                        if (gameMode == GameMode.COOP && !mainProfile.IsCOOPBossEventActive())
                        {
                            return;
                        }
                        if (gameMode == GameMode.COOP && !mainProfile.CoopUnlocked)
                        {
                            MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineCoopModeLock, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "InboxComponent_GroupPlayInvitationReceived", 990);
                            return;
                        }
                        // Champion availability is checked against the difficulty parsed from the
                        // message, not the local MultiplayerDifficulty.
                        if ((gameMode == GameMode.COOP && !mainProfile.HasAnyCoopAvailableChampion(difficulty)))
                        {
                            MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineLowBR, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "InboxComponent_GroupPlayInvitationReceived", 995);
                            return;
                        }
                        if (gameMode == GameMode.MOBA && !mainProfile.MobaUnlocked)
                        {
                            MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineMobaModeLock, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "InboxComponent_GroupPlayInvitationReceived", 1000);
                            return;
                        }
                        if (gameMode == GameMode.MOBA && mainProfile.MobaUnlocked && !mainProfile.HasAnyMOBAAvailableChampion())
                        {
                            MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineMobaNoChampion, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "InboxComponent_GroupPlayInvitationReceived", 1005);
                            return;
                        }
                        // Both sides must run the same revision. A missing "serverRevision" field
                        // compares as null and is therefore declined.
                        if (GameApplication.Instance.Revision.ToString() != (messageData["serverRevision"]?.ToString()))
                        {
                            MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineRevisionMissmatch, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "InboxComponent_GroupPlayInvitationReceived", 1010);
                            return;
                        }
                        // Restricted players accept invites only from senders flagged "isFriend" =
                        // "1". The check repeats on the client in case a message bypasses this
                        // server path.
                        if(mainProfile.IsUnderLegalRestrictions && messageData.SafeGetString("isFriend", "0") != "1")
                        {
                            MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineRestrictedPlayer, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "InboxComponent_GroupPlayInvitationReceived", 1016);
                            return;
                        }
                    }

                    // When ShouldInvoke is true the message is passed on with a null sender and
                    // the method returns, so this server call does not itself run
                    // GroupPlayInvitationReceived.
                    if (streamingInfo.ShouldInvoke)
                    {
                        streamingInfo.Invoke(new object[] { null, messageData });
                        return;
                    }
                }

                // The client always reaches this line, and the server does when ShouldInvoke is
                // false.
                MoreAsync.FireAndForgetTask(GroupPlayInvitationReceived(messageData, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "InboxComponent_GroupPlayInvitationReceived", 1027);
            }
        }

        /// <summary>
        /// Runs only for the invitee: messages addressed to another profile id are dropped first,
        /// so no answer is ever sent for them.
        /// </summary>
        private async Task GroupPlayInvitationReceived(JObject messageData, CancellationToken ct)
        {
            //check if is my invite
            var mainProfile = World.TS_GetMainProfile();
            // This method reads mainProfile without a null check, so it needs a loaded main
            // profile; a message with no toProfileId is compared using -1.
            if (messageData.SafeGetLong("toProfileId", -1) != mainProfile.ProfileId)
            {
                return;
            }

            // room stays null for invites that are not room invites, and the mode check further
            // down depends on that.
            Room room = null;

            // An "inviteType" of "1" marks a room invite. The room must exist, be valid, and not
            // already contain this player, or a NotFound or InThisRoom answer goes back and
            // processing stops.
            if (messageData.SafeGetString("inviteType", "0") == "1")
            {
                //get room
                room = await GameplayServerLink.GetRoomByIdAsync(messageData.SafeGetString("roomId", ""), true, ct);

                if (room == null || !room.IsValid)
                {
                    MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.NotFound, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GroupPlayInvitationReceived", 1053);
                    return;
                }
                if (room.HasMember(mainProfile.FedId))
                {
                    MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.InThisRoom, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GroupPlayInvitationReceived", 1057);
                    return;
                }
            }

            // A tournament message that matches a known match result never reaches the invite
            // popup. Type "1" clears the stored result, and any other type declines with
            // DeclineInTournament.
            if (messageData.HasValue("tournamentId"))
            {
                // The tournament match is looked up by matchId, and an empty string is used when
                // the field is missing.
                var match = mainProfile.GetMatchResultAwarenessByTournamentMatchId(messageData.SafeGetString("matchId", ""));
                if (match != null)
                {
                    if (messageData.SafeGetString("type", "0") != "1")
                    {
                        MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineInTournament, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GroupPlayInvitationReceived", 1074);
                    }
                    else
                    {
                        var profile = World.TS_GetMainProfile();

                        if (profile != null)
                        {
                            profile.RemoveMatchResultAwareness(match);

                            //inform client that result should update
                            mainProfile.RefreshState |= RefreshProfileState.CounterStuff;
                        }
                    }

                    return;
                }
            }

            var inboxComponent = World.EnumerateActiveComponents<InboxComponent>().FirstOrDefault();
            if (inboxComponent != null)
            {
                var inboxMessages = inboxComponent.GetInboxMessagesForEvent(messageData, ct);
            }

            // Room invites keep the local mode, while type "0" invites take it from the message.
            // Enum.TryParse accepts names and numbers, so "MOBA" and its numeric value both parse,
            // and a failed parse sets the enum's zero value rather than keeping CurrentGameMode.
            var gameMode = CurrentGameMode;

            if (messageData.SafeGetString("inviteType", "0") == "0")
            {
                System.Enum.TryParse(messageData.SafeGetString("gameMode", "0"), out gameMode);
            }

            Difficulty difficulty;
            // As above, a failed parse gives default(Difficulty), so only a missing field gives
            // Normal.
            System.Enum.TryParse(messageData.SafeGetString("multiplayerDifficulty", "Normal"), out difficulty);
            // MOBA invites need a fetched room whose mode equals the invite's mode. COOP invites
            // need a room and a difficulty equal to the local MultiplayerDifficulty. A type "0"
            // invite never fetches a room, so it always fails this check.
            if ((gameMode == GameMode.MOBA && (room == null || gameMode != room.GameMode())) || (gameMode == GameMode.COOP && (room == null || MultiplayerDifficulty != difficulty)))
            {
                MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineInModeChange, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GroupPlayInvitationReceived", 1081);
                return;
            }

            // When there is no room, RoomId is an empty string rather than null, and the stored
            // invitation lookup uses that value.
            InvitationParameters invitationParameters = new InvitationParameters()
            {
                FriendCred = (Credential)(string)messageData["fedId"],
                MessageStatus = GroupInviteFriendStatus.Received,
                RoomId = room != null ? room.Id : ""
            };
            // An invitation from the same friend for the same room that is still stored blocks
            // duplicates until enough time has passed.
            var aliveInvite = mainProfile.GetInvitation(invitationParameters);
            if (aliveInvite != null)
            {
                //invite is still alive, but time is still not passed: ignore invitation
                var timePassedSinceInvitation = mainProfile.GetCurrentTime() - aliveInvite.ExpirationTime;
                // For example, with ExpirationTime 100, current time 110 and a timeout of 30, the
                // difference is 10 and the invite is dropped with no answer; at time 140 the
                // difference is 40, so the old entry is removed and processing goes on.
                if (timePassedSinceInvitation < GroupPlayInviteTimeoutSec)
                {
                    return;
                }

                //Remove invitation
                mainProfile.RemoveInvitation(aliveInvite);
            }

            if (mainProfile.IsUnderLegalRestrictions && messageData.SafeGetString("isFriend", "0") != "1")
            {
               MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineRestrictedPlayer, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GroupPlayInvitationReceived", 1121);
               return;
            }

            // StoreInvitation runs before the champion and revision checks. So the invite is
            // recorded even when a later check declines it.
            bool canBeInvited = mainProfile.StoreInvitation(messageData);
            // A DeclineNoInvite answer is sent here and processing stops.
            if (!canBeInvited && !DisableInviteCooldown)
            {
                MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineNoInvite, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GroupPlayInvitationReceived", 1126);
                return;
            }

            // When COOP is locked, this check is skipped and processing continues.
            if (gameMode == GameMode.COOP && mainProfile.CoopUnlocked)
            {
                if(!mainProfile.HasAnyCoopAvailableChampion(difficulty))
                {
                    MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineLowBR, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GroupPlayInvitationReceived", 1145);
                    return;
                }
            }

            if (gameMode == GameMode.MOBA && mainProfile.MobaUnlocked)
            {
                if (!mainProfile.HasAnyMOBAAvailableChampion())
                {
                    MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineMobaNoChampion, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GroupPlayInvitationReceived", 1154);
                    return;
                }
            }

            // The message value is cast to string first, so a missing serverRevision compares as
            // null and is declined.
            if((string)messageData["serverRevision"] != Ixtarex.Engine.GameApplication.Instance.Revision.ToString())
            {
                MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineRevisionMissmatch, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GroupPlayInvitationReceived", 1159);
                return;
            }

            // A player already searching for a match is declined with DeclineInArena instead of
            // being interrupted by the popup.
            if (mainProfile.IsSearchingMatch)
            {
                // The decline is not awaited, and no popup is shown in this branch.
                MoreAsync.FireAndForgetTask(SendGroupPlayInvitationAnswer(mainProfile.FedId, (Credential)(string)messageData["fedId"], (string)messageData["roomId"], GroupInviteFriendStatus.DeclineInArena, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "GroupPlayInvitationReceived", 1165);
            }
            else
            { 
                // The popup uses the component's CancellationToken rather than ct, and its timer
                // comes from GroupPlayRoomInviteMessageTimer.
                World.Browser.ShowGroupPlayInviteMessage(CancellationToken, messageData, GroupPlayRoomInviteMessageTimer);
            }
            
        }

        /// <summary>
        /// Uses the same forwarding pattern as the invitation handler: when ShouldInvoke is true
        /// the answer is passed on and nothing else runs here.
        /// </summary>
        [Remote(Permission.Client, Permission.Server)]
        public void InboxComponent_GroupPlayInvitationAnswerReceived(object sender, JObject messageData)
        {
            if (messageData.HasValues)
            {
                var streamingInfo = this.RemoteCall(true);
                if (streamingInfo.ShouldInvoke)
                {
                    streamingInfo.Invoke(new object[] { null, messageData });
                    return;
                }

                // The event arguments are parsed from the message once and then used for both the
                // confirmation and the cooldown update.
                var answer = new GroupPlayRoomInviteAnswerEventArgs(messageData);

                // A Received answer fires the UI event only once for each friend and room, and
                // only while that room is still our current Room or TeamRoom. Each confirmation is
                // kept for 10 seconds.
                bool shouldConfirm = true;
                if (answer.AnswerType == GroupInviteFriendStatus.Received)
                {
                    shouldConfirm = !inviteSentConfirmation.Where(x => (string)x.FriendCredential == answer.FedId && x.RoomId == answer.RoomId).Any();
                    shouldConfirm &= GameplayServerLink.Room?.Id == answer.RoomId || GameplayServerLink.TeamRoom?.Id == answer.RoomId;
                }

                if (shouldConfirm)
                {
                    // Any answer type other than Received leaves shouldConfirm true, so each such
                    // answer adds a confirmation and raises the event, even when it repeats an
                    // earlier one.
                    inviteSentConfirmation.Add(new InviteSentConfirmationInfo { FriendCredential = (Credential)answer.FedId, ExpireTime = DateTime.UtcNow.AddSeconds(10), RoomId = answer.RoomId });

                    GroupPlayRoomInviteAnswerReceived?.Invoke(this, answer);
                }

                // The answer type sets the cooldown before this friend can be invited again. A
                // zero delay, as for Accepted, removes the friend's entry so they can be invited
                // right away.
                float delay = GetInviteTimeoutDelay(answer.AnswerType);
                // The existing entry is matched by CurrentGameMode, so an answer that arrives
                // after the local mode changed does not find the entry made under the old mode.
                int friendIndex = invitedFriends.FindIndex(x => (string)x.FriendCredential == answer.FedId && x.InviteGameMode == CurrentGameMode);

                // For example, a Declined answer takes GroupPlayNextInviteDeclineDelaySec; with
                // 60, the friend's entry gets status Declined and expires 60 seconds from now, and
                // PushGroupPlayInvitation skips them while that entry stays in the list.
                if (delay > 0)
                {
                    if (friendIndex != -1)
                    {
                        invitedFriends[friendIndex].Status = answer.AnswerType;
                        invitedFriends[friendIndex].ExpireTime = DateTime.UtcNow.AddSeconds(delay);
                        return;
                    }

                    // A new entry starts as Pending whatever the answer was. It uses the answer's
                    // mode, whereas the lookup above matches on CurrentGameMode.
                    invitedFriends.Add(new InvitedFriendInfo { FriendCredential = (Credential)answer.FedId, Status = GroupInviteFriendStatus.Pending, ExpireTime = DateTime.UtcNow.AddSeconds(delay), InviteGameMode = answer.Mode });
                    return;
                }

                // A delay of zero or less, which includes a negative configured value, removes the
                // entry rather than storing an expiry.
                if (friendIndex != -1)
                {
                    invitedFriends.RemoveAt(friendIndex);
                }
            }
        }

        /// <summary>
        /// Maps an answer to its re-invite cooldown in seconds. Invalid-state declines share a
        /// single delay. Statuses not listed, such as NotFound or InThisRoom, fall to
        /// GroupPlayNextInviteDelaySec.
        /// </summary>
        public float GetInviteTimeoutDelay(GroupInviteFriendStatus status)
        {
            switch (status)
            {
                // The configured fields are read on every call, so a change written through the
                // property takes effect for the next answer.
                case GroupInviteFriendStatus.Pending:       return GroupPlayInviteTimeoutSec;
                case GroupInviteFriendStatus.Received:      return GroupPlayReceivedNextInviteDelaySec;
                // Zero sends Accepted down the removal path in the answer handler.
                case GroupInviteFriendStatus.Accepted:      return 0;
                case GroupInviteFriendStatus.DeclineInArena:
                case GroupInviteFriendStatus.DeclineInMoba:
                case GroupInviteFriendStatus.DeclineMobaModeLock:
                case GroupInviteFriendStatus.DeclineCoopModeLock:
                case GroupInviteFriendStatus.DeclineRevisionMissmatch:
                case GroupInviteFriendStatus.DeclineRestrictedPlayer:
                case GroupInviteFriendStatus.DeclineLowBR:
                    return GroupPlayInvalidStateNextInviteDelaySec;
                case GroupInviteFriendStatus.Declined:      return GroupPlayNextInviteDeclineDelaySec;
                case GroupInviteFriendStatus.DeclineNoInvite: return GroupPlayNextInviteBlockDelaySec;
                // This default covers DeclineMobaNoChampion, DeclineInModeChange and
                // DeclineInTournament, since they are not listed in the switch.
                default:                                    return GroupPlayNextInviteDelaySec;
            }
        }

        /// <summary>
        /// The fedId is passed as a string to the kick task, which is not awaited.
        /// </summary>
        public void KickFriendFromGroupPlay(string fedId)
        {
            MoreAsync.FireAndForgetTask(KickUserFromGroupPlayTeamRoom(fedId, CancellationToken), "Components\\Online\\GameClientComponent.GroupPlay.cs", "KickFriendFromGroupPlay", 1307);
        }

        /// <summary>
        /// A null room yields an empty dictionary, so the UI must not assume that any keys are
        /// present.
        /// </summary>
        private Dictionary<string, object> GetUIRoomInfo(Room room, bool isPrivateRoom = false)
        {
            // A non-null room always yields the same six keys. A room without an owner stores null
            // under "owner" and "ownerFedId" instead of leaving them out.
            Dictionary<string, object> roomInfo = new Dictionary<string, object>();

            if (room == null)
            {
                return roomInfo;
            }

            roomInfo.Add("IsValid", room?.IsValid ?? false);
            roomInfo.Add("roomId", room.Id);
            roomInfo.Add("owner", room.Owner?.Name);
            roomInfo.Add("ownerFedId", room.Owner?.FedId.ToString());
            roomInfo.Add("count", room.Members.Count);
            // Each member becomes a small dictionary, so "players" is a list of dictionaries whose
            // length equals "count".
            roomInfo.Add("players", room.Members.Select(x => GetUIPlayerInfo(x)).ToList());
            return roomInfo;
        }

        /// <summary>
        /// A null user gives an empty dictionary, so an entry in the players list may lack
        /// "credential" and "name".
        /// </summary>
        private Dictionary<string, object> GetUIPlayerInfo(RoomUser roomUser)
        {
            Dictionary<string, object> teamUserDict = new Dictionary<string, object>();
            if (roomUser == null)
            {
                return teamUserDict;
            }
            teamUserDict.Add("credential", roomUser.FedId.ToString());
            teamUserDict.Add("name", roomUser.Name);
            return teamUserDict;
        }

        /// <summary>
        /// Returns null when no entry matches. Credentials are compared by their string form, and
        /// the mode must match exactly.
        /// </summary>
        public InvitedFriendInfo GetInvitedFriendInfo(Credential credential, GameMode mode)
        {
            return invitedFriends.Find(x => (string)x.FriendCredential == (string)credential && x.InviteGameMode == mode);
        }

        private void DebugLogRoomInfo(Dictionary<string, object> roomInfo)
        {
            foreach (Dictionary<string, object> teamUser in roomInfo["players"] as List<Dictionary<string, object>>)
            {
            }
        }

        /// <summary>
        /// Returns an empty string, never null, when there is no team room or the fedId is not one
        /// of its members.
        /// </summary>
        private string GetGroupUserCredentialFromFedId(string fedId)
        {
            return GameplayServerLink.TeamRoom?.GetMember(new Credential(fedId))?.Credential.ToString() ?? "";
        }

        /// <summary>
        /// Works like the team room version above, but looks in the match Room.
        /// </summary>
        private string GetUserCredentialFromFedId(string fedId)
        {
            return GameplayServerLink.Room?.GetMember(new Credential(fedId))?.Credential.ToString() ?? "";
        }

        /// <summary>
        /// The team id is passed as a string to the automatch task on the gameplay server link, and
        /// that task is not awaited.
        /// </summary>
        public void StartTeamAutomatch(string teamId)
        {
            MoreAsync.FireAndForgetTask(StartTeamAutomatch(GameplayServerLink, CancellationToken, teamId), "Components\\Online\\GameClientComponent.GroupPlay.cs", "StartTeamAutomatch", 1354);
        }

        #endregion
    }
}
