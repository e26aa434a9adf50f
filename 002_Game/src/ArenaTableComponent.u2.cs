using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public partial class ArenaTableComponent
	{
		// A reward as the leagues' screens show it: its id and the least and most of it given.
		public class RewardDisplay
		{
			public string RewardDisplayType { get; set; }
			public int RewardDisplayAmountMin { get; set; }
			public int RewardDisplayAmountMax { get; set; }
		}

		// What the clans up to a rank get at an arena season's end (over the players' places).
		public class ArenaGuildRewardInfo
		{
			public int MinimumRank { get; set; }
			public List<RewardDisplay> RewardTable { get; set; } = new List<RewardDisplay>();
		}

		// A guild war league: its name, image, the clan rank it needs (a rank, or a share such
		// as "5%") and the rewards it gives.
		public class GuildwarLeagueInfo
		{
			public string LeagueImagePath { get; set; }
			public string StringLeagueName { get; set; }
			public string MinimumRank { get; set; }
			public List<GuildwarLeagueReward> RewardTable { get; set; } = new List<GuildwarLeagueReward>();
		}

		// A guild war league's reward, with what the clan gets by the size of its defense bench.
		public class GuildwarLeagueReward : RewardDisplay
		{
			public List<GuildwarLeagueRewardDetail> RewardTable { get; set; } = new List<GuildwarLeagueRewardDetail>();
		}

		// A row of the "GuildwarBenchRewards" table: a league's clan reward for a bench size.
		public class GuildwarLeagueRewardDetail
		{
			public int League { get; set; }
			public int BenchSize { get; set; }
			public int ClanReward { get; set; }
		}

		List<GuildwarLeagueRewardDetail> benchRewards = new List<GuildwarLeagueRewardDetail>();

		static List<RewardDisplay> ToDisplay(IEnumerable<RewardRow> rows)
		{
			return rows.GroupBy(x => x.Id).Select(g => new RewardDisplay
			{
				RewardDisplayType = g.Key,
				RewardDisplayAmountMin = g.Min(x => x.Amount),
				RewardDisplayAmountMax = g.Max(x => x.Amount),
			}).ToList();
		}

		/// <summary>
		/// The arena's clan rewards by clan rank, best ranks first.
		/// </summary>
		public List<ArenaGuildRewardInfo> GetArenaGuildRewardDefinitions()
		{
			return clanRewards.Where(x => x.EventType == PlayerProfileComponent.EventType.Arena).GroupBy(x => x.MaxRank).OrderBy(g => g.Key)
				.Select(g => new ArenaGuildRewardInfo { MinimumRank = g.Key, RewardTable = ToDisplay(g) }).ToList();
		}

		/// <summary>
		/// The guild war's leagues with the rewards of each.
		/// </summary>
		public List<GuildwarLeagueInfo> GW_GetGuildRewardDefinitions()
		{
			return GetLeagueDefinitions(PlayerProfileComponent.EventType.Guildwar).Select(l => new GuildwarLeagueInfo
			{
				LeagueImagePath = l.LeagueImagePath,
				StringLeagueName = l.StringLeagueName,
				MinimumRank = l.MinimumRank.ToString(),
				RewardTable = ToDisplay(rewards.Where(x => x.EventType == PlayerProfileComponent.EventType.Guildwar && x.League == l.Index)).Select(r => new GuildwarLeagueReward
				{
					RewardDisplayType = r.RewardDisplayType,
					RewardDisplayAmountMin = r.RewardDisplayAmountMin,
					RewardDisplayAmountMax = r.RewardDisplayAmountMax,
					RewardTable = benchRewards.Where(x => x.League == l.Index).OrderBy(x => x.BenchSize).ToList(),
				}).ToList(),
			}).ToList();
		}
	}
}
