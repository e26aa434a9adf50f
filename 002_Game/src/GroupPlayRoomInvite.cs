/*
 * Event arguments for group-play invitations and their answers, each filled from a JSON message,
 * plus a property bag for an accepted invitation. Each JSON constructor reads its fields by key
 * through the SafeGet helpers, then parses the enum fields with Enum.TryParse. TryParse leaves a
 * field at its zero value when the text is absent or matches no member name or number.
 */
using System;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class GroupPlayRoomInviteEventArgs : EventArgs
    {
        public string PlayerName;
        public int PlayerLevel = 0;
        public string Avatar;
        public string FedId;
        public int MobaScore;
        public string RoomId;
        public GameMode Mode;
        public GameClientComponent.GroupInviteType InviteType;
        public Difficulty MultiplayerDifficulty;

        public DateTime Created;

        public GroupPlayRoomInviteEventArgs(JObject rawData)
        {
            FedId = rawData.SafeGetString("fedId");
            PlayerName = rawData.SafeGetString("from");
            PlayerLevel = rawData.SafeGetInt("playerLevel");
            Avatar = rawData.SafeGetString("avatarHeroId");
            MobaScore = rawData.SafeGetInt("mobaScore");
            RoomId = rawData.SafeGetString("roomId");
            Created = rawData.SafeGetDateTime("created");

            // This TryParse overload is case-sensitive, so a name in a different case from the
            // member falls back to the enum's zero value.
            Enum.TryParse(rawData.SafeGetString("gameMode"), out Mode);

            Enum.TryParse(rawData.SafeGetString("inviteType"), out InviteType);
            Enum.TryParse(rawData.SafeGetString("multiplayerDifficulty"), out MultiplayerDifficulty);
        }
    }

    public class GroupPlayRoomInviteAnswerEventArgs : EventArgs
    {
        public string PlayerName;
        public int PlayerLevel = 0;
        public string Avatar;
        public string FedId;
        public GameClientComponent.GroupInviteFriendStatus AnswerType;
        public GameMode Mode;
        public string RoomId;

        public GroupPlayRoomInviteAnswerEventArgs(JObject rawData)
        {
            FedId = rawData.SafeGetString("fedId");
            PlayerName = rawData.SafeGetString("from");
            PlayerLevel = rawData.SafeGetInt("playerLevel");
            Avatar = rawData.SafeGetString("avatarHeroId");
            RoomId = rawData.SafeGetString("roomId");

            Enum.TryParse(rawData.SafeGetString("gameMode"), out Mode);
            // Declined's name is passed to SafeGetString as the fallback text for answerType.
            Enum.TryParse(rawData.SafeGetString("answerType", GameClientComponent.GroupInviteFriendStatus.Declined.ToString()), out AnswerType);
        }
    }

    /// <summary>
    /// Plain holder with no JSON constructor. Room is typed as object, so whoever reads it must
    /// know its concrete type.
    /// </summary>
    public class GroupPlayRoomInviteAcceptedEventArgs : EventArgs
    {
        public GameMode GameMode { get; set; }
        public GameClientComponent.GroupInviteType InviteType { get; set; }
        public object Room { get; set; }
        public Difficulty MultiplayerDifficulty { get; set; }
    }
}
