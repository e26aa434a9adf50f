/*
 * Holds one lobby member's data parsed from a JSON token, and merges newer data into an existing
 * instance. The constructor reads each field by key. UpdateInfo builds a fresh instance from the
 * new JSON, copies every changed field except the credential and player name, and reports whether
 * anything differed. Both the constructor and UpdateInfo set IsProcessed to true.
 */
namespace Game
{
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Util;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class LobbyPlayerInfo
    {
        public Credential PlayerCredential { get; private set; }
        public string PlayerName { get; private set; }
        public string SelectedHeroId { get; private set; }
        public int SelectedHeroStar { get; private set; }
        public int SelectedHeroLevel { get; private set; }
        public string AvatarHeroId { get; private set; }
        public string TeamName { get; private set; }

        public bool IsProcessed { get; set; }

        public UserLobbyState LobbyState = UserLobbyState.Undefined;

        public LobbyPlayerInfo(JToken playerData)
        {
            PlayerCredential = new Credential(CredentialType.fed_id, playerData.SafeGetString("fed_id"));
            SelectedHeroId = playerData.SafeGetString("selectedHeroId");
            // A missing or empty value becomes 0; otherwise the token is converted to an int.
            SelectedHeroLevel = (playerData["selectedHeroLevel"].IsNullOrEmpty() ? (JToken)0 : playerData["selectedHeroLevel"]).ToInt32();
            SelectedHeroStar = (playerData["selectedHeroStar"].IsNullOrEmpty() ? (JToken)0 : playerData["selectedHeroStar"]).ToInt32();
            AvatarHeroId = playerData.SafeGetString("avatarHeroId");
            PlayerName = playerData.SafeGetString("name");
            TeamName = playerData.SafeGetString("teamName");
            // If the state string does not parse, TryParse sets LobbyState to the enum's zero
            // value, which is not necessarily Undefined.
            System.Enum.TryParse<UserLobbyState>(playerData.SafeGetString("lobbyState"), out LobbyState);
            IsProcessed = true;
        }

        // Updates PlayerInfo, return "true" if sucess update "false" if there were no changes
        public bool UpdateInfo(JToken playerData)
        {
            return UpdateInfo(new LobbyPlayerInfo(playerData));
        }

        /// <summary>
        /// PlayerCredential and PlayerName are not compared or copied, so they keep the values they
        /// had at construction.
        /// </summary>
        public bool UpdateInfo(LobbyPlayerInfo player)
        {
            bool haveChanges = false;

            if (SelectedHeroId != player.SelectedHeroId)
            {
                SelectedHeroId = player.SelectedHeroId;
                haveChanges = true;
            }

            if (SelectedHeroStar != player.SelectedHeroStar)
            {
                SelectedHeroStar = player.SelectedHeroStar;
                haveChanges = true;
            }

            if (SelectedHeroLevel != player.SelectedHeroLevel)
            {
                SelectedHeroLevel = player.SelectedHeroLevel;
                haveChanges = true;
            }

            if (AvatarHeroId != player.AvatarHeroId)
            {
                AvatarHeroId = player.AvatarHeroId;
                haveChanges = true;
            }

            if (TeamName != player.TeamName)
            {
                TeamName = player.TeamName;
                haveChanges = true;
            }

            if (LobbyState != player.LobbyState)
            {
                LobbyState = player.LobbyState;
                haveChanges = true;
            }

            // This is set even when nothing changed, which marks the entry as reached by an
            // update.
            IsProcessed = true;

            return haveChanges;
        }
    }
}
