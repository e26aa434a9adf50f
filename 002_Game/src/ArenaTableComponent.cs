using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Game.Util;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// The design tables of the ranked events (arena, MOBA, guild war): the leagues a rank and a
	/// score reach, the rewards of each league and of a clan's place at a season's end, the Elo
	/// factor of a fight and the price of new arena opponents.
	/// </summary>
	public class ArenaTableComponent : Component
	{
		// A league of an event: reached from MinimumPoints, and only within the rank MinimumRank
		// when it has one (the names the leagues' screens read).
		public class LeagueInfo
		{
			public PlayerProfileComponent.EventType EventType { get; set; }
			public int Index { get; set; }
			public string StringLeagueName { get; set; }
			public string LeagueImagePath { get; set; }
			public int MinimumPoints { get; set; }
			public int MinimumRank { get; set; }
			public int CurrencyWon { get; set; }
		}

		// A reward of a league at a season's end (Season -1: every season), or of a clan's rank
		// and the player's place in the clan (ranks and places up to the row's).
		class RewardRow
		{
			public PlayerProfileComponent.EventType EventType { get; set; }
			public int League { get; set; }
			public int Season { get; set; } = -1;
			public int MaxRank { get; set; }
			public int MaxGuildPosition { get; set; }
			public string Id { get; set; }
			public int Amount { get; set; }
		}

		class SettingRow
		{
			public string Name { get; set; }
			public string Value { get; set; }
		}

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

		readonly DatabaseLoader loader = new DatabaseLoader();

		List<LeagueInfo> leagues = new List<LeagueInfo>();
		List<RewardRow> rewards = new List<RewardRow>();
		List<RewardRow> clanRewards = new List<RewardRow>();
		List<GuildwarLeagueRewardDetail> benchRewards = new List<GuildwarLeagueRewardDetail>();

		[FileName("All", "*.xlsx")]
		public string ArenaDatabase { get; set; } = "Design/Arena.xlsx";

		// The Elo factor: what a fight between equal players gives the winner.
		public int K_Rating { get; set; }

		// How long, in seconds, the arena defense stays set before it may be set again.
		public int DefenseCooldown { get; set; }

		// What new arena opponents cost when they are not free.
		public CurrencyCost RefreshCurrencyCost { get; set; } = new CurrencyCost();

		protected override void OnCreate()
		{
			base.OnCreate();
			loader.TablesChanged += OnArenaDatabaseChanged;
			loader.LoadAsync(ArenaDatabase, World, true);
		}

		protected override void OnDestroy()
		{
			loader.Dispose();
			base.OnDestroy();
		}

		static List<T> Rows<T>(Database database, string name)
		{
			Database.Table table;
			if (!database.Tables.TryGetValue(name, out table))
				return new List<T>();
			return table.Rows.Select(r => (T)Database.LoadRow(table, r, typeof(T))).ToList();
		}

		void OnArenaDatabaseChanged(Database database)
		{
			leagues = Rows<LeagueInfo>(database, "Leagues").OrderBy(x => x.Index).ToList();
			rewards = Rows<RewardRow>(database, "Rewards");
			clanRewards = Rows<RewardRow>(database, "ClanRewards");
			benchRewards = Rows<GuildwarLeagueRewardDetail>(database, "GuildwarBenchRewards");
			var settings = Rows<SettingRow>(database, "Settings").Where(x => x.Name != null).ToDictionary(x => x.Name, x => x.Value);
			int value;
			if (settings.ContainsKey(nameof(K_Rating)) && int.TryParse(settings[nameof(K_Rating)], out value))
				K_Rating = value;
			if (settings.ContainsKey(nameof(DefenseCooldown)) && int.TryParse(settings[nameof(DefenseCooldown)], out value))
				DefenseCooldown = value;
			if (settings.ContainsKey("RefreshCurrency"))
				RefreshCurrencyCost.Id = settings["RefreshCurrency"];
			if (settings.ContainsKey("RefreshCost") && int.TryParse(settings["RefreshCost"], out value))
				RefreshCurrencyCost.Amount = value;
		}

		public List<LeagueInfo> GetLeagueDefinitions(PlayerProfileComponent.EventType eventType)
		{
			return leagues.Where(x => x.EventType == eventType).ToList();
		}

		public List<LeagueInfo> GetLeagueDefinitions(PlayerProfileComponent profile, PlayerProfileComponent.EventType eventType)
		{
			return GetLeagueDefinitions(eventType);
		}

		// The best league that the score reaches and, for a league with a highest rank, the rank
		// too; null below every league.
		public LeagueInfo GetLeagueInfo(PlayerProfileComponent profile, PlayerProfileComponent.EventType eventType, int rank, int score, int bonus = 0)
		{
			return GetLeagueDefinitions(eventType).LastOrDefault(x => score + bonus >= x.MinimumPoints && (x.MinimumRank <= 0 || (rank > 0 && rank <= x.MinimumRank)));
		}

		// The league the MOBA lobby's reward rows highlight: the index of the league a rank and score
		// reach, or -1 when they reach none.
		public int GetLeagueIndex(PlayerProfileComponent profile, PlayerProfileComponent.EventType eventType, int rank, int score)
		{
			return GetLeagueInfo(profile, eventType, rank, score)?.Index ?? -1;
		}

		static LevelRewardData ToReward(RewardRow row, PlayerProfileComponent profile)
		{
			return profile.GetReward(new KeyValuePair<string, int>(row.Id, row.Amount), Tracking.IncomeSource.LEADERBOARD_REWARD_RECEIVED);
		}

		public List<LevelRewardData> GetRewardListByIndex(PlayerProfileComponent profile, PlayerProfileComponent.EventType eventType, int seasonIndex, int leagueIndex)
		{
			var league = GetLeagueDefinitions(eventType).ElementAtOrDefault(leagueIndex);
			if (league == null)
				return new List<LevelRewardData>();
			return rewards.Where(x => x.EventType == eventType && x.League == league.Index && (x.Season < 0 || x.Season == seasonIndex))
				.Select(x => ToReward(x, profile)).ToList();
		}

		// The rewards of the first row that the clan's rank and the player's place in the clan
		// reach.
		public List<LevelRewardData> GetClanRewardList(PlayerProfileComponent profile, PlayerProfileComponent.EventType eventType, int rank, int score, int guildPosition)
		{
			var rows = clanRewards.Where(x => x.EventType == eventType).OrderBy(x => x.MaxRank).ThenBy(x => x.MaxGuildPosition).ToList();
			var first = rows.FirstOrDefault(x => rank <= x.MaxRank && guildPosition > 0 && guildPosition <= x.MaxGuildPosition);
			if (first == null)
				return new List<LevelRewardData>();
			return rows.Where(x => x.MaxRank == first.MaxRank && x.MaxGuildPosition == first.MaxGuildPosition).Select(x => ToReward(x, profile)).ToList();
		}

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
