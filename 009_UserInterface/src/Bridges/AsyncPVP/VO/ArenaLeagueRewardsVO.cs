/*
 * Holds one arena league's display data: id, name, minimum and maximum currency, image path and
 * named integer rewards.
 */
namespace UserInterface.Bridges.AsyncPVP.VO
{
    using System.Collections.Generic;
    public class ArenaLeagueRewardsVO
    {
        public string ID;
        public string LeagueName;
        public int CurrencyMin;
        public int CurrencyMax;
        public string ImagePath;
        public List<KeyValuePair<string, int>> Rewards;
    }
}
