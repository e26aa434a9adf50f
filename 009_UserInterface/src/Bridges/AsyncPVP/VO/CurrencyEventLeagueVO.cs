/*
 * Turns one leaderboard tier of a spending event into an arena league entry. It keeps the base
 * league icon and replaces the title and rewards with the event's own. Without the event or its
 * leaderboard rewards, only the values set by the base constructor remain.
 */
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.AsyncPVP.VO
{
  public class CurrencyEventLeagueVO : ArenaLeagueVO
  {
    public int RankTo { get; set; }

    public float Percent { get; set; }

    public CurrencyEventLeagueVO(Game.ArenaTableComponent.LeagueInfo data, Game.PlayerProfileComponent.SpendingEventInfo currencyEvent, int leagueIndex, InventoryBridge inventoryBridge) : base(data)
    {
      if (currencyEvent == null || currencyEvent.LeaderboardRewards == null)
      {
        return;
      }

      LeagueIcon     = data.LeagueImagePath;
      LeagueNameStrId = currencyEvent.Title;
      Rewards      = new System.Collections.Generic.List<RewardVO>();

      // ElementAtOrDefault yields null when leagueIndex is past the end, which leaves Rewards
      // empty.
      Game.PlayerProfileComponent.RankedRewards rewardEntry = System.Linq.Enumerable.ElementAtOrDefault(currencyEvent.LeaderboardRewards, leagueIndex);
      if (rewardEntry != null && rewardEntry.RankInterval != null && rewardEntry.Rewards != null)
      {
        // Two or more values give a rank range, so [1, 10] sets RankFrom to 1 and RankTo to 10. A
        // single value is stored as Percent instead.
        if (rewardEntry.RankInterval.Length > 1)
        {
          RankFrom = rewardEntry.RankInterval[0];
          RankTo = rewardEntry.RankInterval[1];
        }
        else if (rewardEntry.RankInterval.Length == 1)
        {
          Percent = rewardEntry.RankInterval[0];
        }
        foreach (LevelRewardData rewardData in rewardEntry.Rewards)
        {
          Rewards.Add(new RewardVO(rewardData, inventoryBridge, false));
        }
      }
    }
  }
}
