/*
 * Holds a lobby room's owner, id, capacity, member count and selected trait player, parsed from
 * room JSON. UpdateInfo parses new JSON into a fresh instance, copies over the owner, member count
 * and trait player when they differ, and returns whether any of them changed. RoomId and Capacity
 * keep their first values.
 */
namespace Game
{
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Util;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class LobbyRoomInfo
    {
        public Credential RoomOwner { get; private set; }
        public string RoomId { get; private set; }
        public int Capacity { get; private set; }
        public int MemberCount { get; private set; }
        public Credential SelectedTraitPlayer { get; private set; }

        public LobbyRoomInfo(JObject roomData)
        {
            // Unlike the other fields, the owner is read by direct indexing, so the JSON must hold
            // an owner object.
            RoomOwner = new Credential(CredentialType.fed_id, roomData["owner"]["fed_id"].ToString());
            RoomId = roomData.SafeGetString("id");
            Capacity = (roomData["capacity"].IsNullOrEmpty() ? (JToken)0 : roomData["capacity"]).ToInt32();
            MemberCount = (roomData["member_count"].IsNullOrEmpty() ? (JToken)0 : roomData["member_count"]).ToInt32();
            // SelectedTraitPlayer stays null when the key is missing or empty.
            if (!roomData["selectedTraitPlayer"].IsNullOrEmpty())
                SelectedTraitPlayer = new Credential(roomData["selectedTraitPlayer"].ToString());
        }

        // Updates RoomInfo, return "true" if sucess update "false" if there were no changes
        public bool UpdateInfo(JObject roomData)
        {
            return UpdateInfo(new LobbyRoomInfo(roomData));
        }

        public bool UpdateInfo(LobbyRoomInfo roomInfo)
        {
            bool haveChanges = false;

            // Credentials are compared through their string conversion, so two separate objects
            // with the same value count as unchanged.
            if ((string)RoomOwner != (string)roomInfo.RoomOwner)
            {
                haveChanges = true;
                RoomOwner = roomInfo.RoomOwner;
            }

            if (MemberCount != roomInfo.MemberCount)
            {
                haveChanges = true;
                MemberCount = roomInfo.MemberCount;
            }
            if ((string)SelectedTraitPlayer != (string)roomInfo.SelectedTraitPlayer)
            {
                haveChanges = true;
                SelectedTraitPlayer = roomInfo.SelectedTraitPlayer;
            }

            return haveChanges;
        }
    }
}
