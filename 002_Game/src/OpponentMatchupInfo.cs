/*
 * Describes one opposing bench player and whether their two defense loadouts let them take part.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game
{
    public class OpponentMatchupInfo
    {
        public string FedId;
        public string PlayerName;
        public List<LoadoutDataSimplified> Defense1;
        public List<LoadoutDataSimplified> Defense2;
        //Extra server data
        public bool HaveLeftClan;
        public int BonusReward;
        public GuildwarOpponentTier Tier;
        [JsonIgnore]
        public int ArenaScore; //Not received

        public bool IsValidForRegistration() => Defense1 != null && Defense1.Count > 0 && Defense2 != null && Defense2.Count > 0;
        /// <summary>
        /// A player who has left the clan can still be registered but is excluded from matchups.
        /// </summary>
        public bool IsValidForMatchup() => !HaveLeftClan && IsValidForRegistration();
    }
}
