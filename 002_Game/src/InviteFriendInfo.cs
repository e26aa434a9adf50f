/*
 * Three plain property bags with no behaviour or validation, each pairing a Credential with
 * invite-related values such as game mode, room id, status or expiry time.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public class InviteFriendInfo
    {
        public Credential FriendCredential { get; set; }
        public GameMode GameMode { get; set; }
        public GameClientComponent.GroupInviteType InviteType { get; set; }
        /// <summary>
        /// Defaults to null until a caller assigns it, since nothing here initialises or checks it.
        /// </summary>
        public string RoomId { get; set; }
        public Difficulty MultiplayerDifficulty { get; set; }
        public bool IsFriend { get; set; }
    }

    public class InvitedFriendInfo
    {
        public Credential FriendCredential { get; set; }
        public GameClientComponent.GroupInviteFriendStatus Status { get; set; }
        /// <summary>
        /// Nothing here sets the DateTime Kind, so code that fills and compares this must agree on
        /// local versus UTC time.
        /// </summary>
        public DateTime ExpireTime { get; set; }
        public GameMode InviteGameMode { get; set; }
    }

    public class InviteSentConfirmationInfo
    {
        public Credential FriendCredential { get; set; }
        public string RoomId { get; set; }
        public DateTime ExpireTime { get; set; }
    }
}
