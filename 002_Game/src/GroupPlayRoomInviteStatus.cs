using System;
using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>
    /// Status and expiry of one invited friend, kept alongside the game mode of the invitation.
    /// </summary>
    public class InvitedFriendInfo
    {
        public Credential FriendCredential { get; set; }
        public DateTime ExpireTime { get; set; }
        public GameClientComponent.GroupInviteFriendStatus Status { get; set; }
        public GameMode InviteGameMode { get; set; }
    }

    /// <summary>
    /// Confirms an invitation was sent to a friend for a room and records when it expires.
    /// </summary>
    public class InviteSentConfirmationInfo
    {
        public Credential FriendCredential { get; set; }
        public DateTime ExpireTime { get; set; }
        public string RoomId { get; set; }
    }

    /// <summary>
    /// Everything needed to send a group-play invitation; IsFriend marks whether the target is on
    /// the friend list.
    /// </summary>
    public class InviteFriendInfo
    {
        public Credential FriendCredential { get; set; }
        public string RoomId { get; set; }
        public GameMode GameMode { get; set; }
        public GameClientComponent.GroupInviteType InviteType { get; set; }
        public Difficulty MultiplayerDifficulty { get; set; }
        public bool IsFriend { get; set; }
    }
}
