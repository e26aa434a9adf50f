/*
 * Builds display objects for arena, guild and coop league tiers from table data. ArenaLeagueVO
 * copies league art, name and thresholds; its guild-war constructor reads MinimumRank either as a
 * percent or as a whole rank and turns each reward display entry into a RewardVO.
 * ArenaGuildLeagueVO does the same reward mapping for guild reward rows, and CoopLeagueVO picks
 * the ranked rewards at its league index. RankFrom is left for callers to fill in from the
 * previous tier.
 */
using Game;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.AsyncPVP.VO
{
  public class ArenaGuildLeagueVO : ArenaLeagueVO
  {
    public int RankTo { get; set; }
    public float Percent { get; set; }
    public ArenaGuildLeagueVO(global::Game.ArenaTableComponent.ArenaGuildRewardInfo data)
    {
      Rewards = new List<RewardVO>();

      RankTo = data.MinimumRank;
      var str = Enum.GetNames(typeof(RewardType)).ToList();
      foreach (var rewardData in data.RewardTable)
      {
        var rewardVO = new RewardVO();
        rewardVO.Id = rewardData.RewardDisplayType;
        // The type is the name's position in Enum.GetNames order cast to RewardType; an unknown
        // name gives IndexOf's -1.
        rewardVO.Type = (RewardType)str.IndexOf(rewardData.RewardDisplayType);
        rewardVO.Amount = rewardData.RewardDisplayAmountMin;
        rewardVO.MaxAmount = rewardData.RewardDisplayAmountMax;
        Rewards.Add(rewardVO);
      }
    }

    /// <summary>
    /// Rewards is not set by this path and stays null.
    /// </summary>
    public ArenaGuildLeagueVO(ArenaTableComponent.LeagueInfo data) : base(data)
    {
    }
  }

  public class CoopLeagueVO : ArenaGuildLeagueVO
  {
    public CoopLeagueVO(ArenaTableComponent.LeagueInfo data, List<PlayerProfileComponent.RankedRewards> rewards, int leagueIndex, InventoryBridge inventoryBridge) : base(data)
    {
      // With no rewards, Rewards stays null and RankTo stays 0.
      if (rewards == null)
        return;
      Rewards = new List<RewardVO>();
      RankTo = data.MinimumRank;
      // An out-of-range league index gives null, leaving Rewards as an empty list.
      var targetRewards = rewards.ElementAtOrDefault(leagueIndex);
      if (targetRewards != null && targetRewards.RankInterval != null && targetRewards.Rewards != null)
      {
        // Two or more values are a rank range, for example [4, 10] gives 4 to 10; a single value
        // is a percent, and RankTo keeps MinimumRank.
        if (targetRewards.RankInterval.Length > 1)
        {
          RankFrom = targetRewards.RankInterval[0];
          RankTo = targetRewards.RankInterval[1];
        }
        else if (targetRewards.RankInterval.Length == 1)
        {
          Percent = targetRewards.RankInterval[0];
        }
        foreach (var rewardVO in targetRewards.Rewards)
        {
          Rewards.Add(new RewardVO(rewardVO, inventoryBridge));
        }
      }
    }
  }

  public class ArenaLeagueVO : VariableObject
  {
    public int RankFrom { get; set; }
    public string LeagueIcon { get; set; }
    public string LeagueNameStrId { get; set; }
    public float MinimumPoints { get; set; }
    public int MinimumRank { get; set; }
    public float MinimumPercent { get; set; }
    public List<RewardVO> Rewards { get; set; }

    public ArenaLeagueVO()
    {
    }

    public ArenaLeagueVO(ArenaTableComponent.LeagueInfo data)
    {
      // Null data leaves every field at its default.
      if (data != null)
      {
        LeagueIcon = data.LeagueImagePath;
        LeagueNameStrId = data.StringLeagueName;
        MinimumPoints = data.MinimumPoints;
        MinimumRank = data.MinimumRank;
      }
    }

    public ArenaLeagueVO(ArenaTableComponent.GuildwarLeagueInfo data)
    {
      LeagueIcon = data.LeagueImagePath;
      LeagueNameStrId = data.StringLeagueName;

      Rewards = new List<RewardVO>();
      if (data.MinimumRank.Contains('%'))
      {
        // e.g. "5%" becomes 0.05; Convert uses the invariant culture, so '.' is the decimal
        // separator on every device.
        MinimumPercent = (float)Convert.ToDouble(data.MinimumRank.Replace("%", ""), CultureInfo.InvariantCulture) / 100f;
      }
      else
      {
        // Convert.ToInt32 throws FormatException when the text is not an integer.
        MinimumRank = Convert.ToInt32(data.MinimumRank);
      }

      //match and create reward for display
      var str = Enum.GetNames(typeof(RewardType)).ToList();
      foreach (var rewardData in data.RewardTable)
      {
        var rewardVO = new RewardVO();
        rewardVO.Id = rewardData.RewardDisplayType;
        // MysteriousShard is mapped by name directly instead of by its position among the enum
        // names.
        rewardVO.Type = (rewardVO.Id == "MysteriousShard")? RewardType.MysteriousShard : (RewardType)str.IndexOf(rewardData.RewardDisplayType);
        rewardVO.Amount = rewardData.RewardDisplayAmountMin;
        rewardVO.MaxAmount = rewardData.RewardDisplayAmountMax;
        Rewards.Add(rewardVO);
      }
    }
  }
}
