/*
 * Data holders for group-play invitations: the state of an invite sent to a friend, a confirmation
 * that one was sent, and the invitation a received message carries. Only InviteFriendInfo has
 * logic. Its Load method builds it from message JSON, turning the sender's fedId into a Credential
 * and deriving ProcessId from the sender and the room.
 */
using System;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class InvitedFriendInfo
    {
        public Credential FriendCredential { get; set; }
        /// <summary>
        /// When the invite stops being valid; nothing in these classes checks it.
        /// </summary>
        public DateTime ExpireTime { get; set; }
        public GameClientComponent.GroupInviteFriendStatus Status { get; set; }
        public GameMode InviteGameMode { get; set; }
    }

    public class InviteSentConfirmationInfo
    {
        public Credential FriendCredential { get; set; }
        public DateTime ExpireTime { get; set; }
        public string RoomId { get; set; }
    }

    public class InviteFriendInfo
    {
        public Credential FriendCredential { get; set; }
        public string RoomId { get; set; }
        public GameMode GameMode { get; set; }
        public GameClientComponent.GroupInviteType InviteType { get; set; }
        public Difficulty MultiplayerDifficulty { get; set; }
        public bool IsFriend { get; set; }

        /// <summary>
        /// The invitation's identity (its sender and room), so a repeat of it is recognised.
        /// </summary>
        public string ProcessId { get; set; }

        /// <summary>
        /// The invitation that a message's attachment carries (as the invitation's sender writes
        /// it).
        /// </summary>
        public static InviteFriendInfo Load(JObject messageData)
        {
            // Both values feed ProcessId: fedId abc and roomId r1 give abc:r1, so the same sender
            // inviting to another room gets a distinct id.
            string fedId = messageData.SafeGetString("fedId");
            string roomId = messageData.SafeGetString("roomId");
            // An unparseable gameMode becomes GameMode.None and the other enums their zero value.
            // IsFriend is true only for the exact text 1, so a value such as true reads as false.
            return new InviteFriendInfo
            {
                FriendCredential = new Credential(fedId),
                RoomId = roomId,
                GameMode = Enum.TryParse(messageData.SafeGetString("gameMode"), out GameMode gameMode) ? gameMode : GameMode.None,
                InviteType = Enum.TryParse(messageData.SafeGetString("inviteType"), out GameClientComponent.GroupInviteType inviteType) ? inviteType : default(GameClientComponent.GroupInviteType),
                MultiplayerDifficulty = Enum.TryParse(messageData.SafeGetString("multiplayerDifficulty"), out Difficulty difficulty) ? difficulty : default(Difficulty),
                IsFriend = messageData.SafeGetString("isFriend") == "1",
                ProcessId = fedId + ":" + roomId,
            };
        }
    }
}
