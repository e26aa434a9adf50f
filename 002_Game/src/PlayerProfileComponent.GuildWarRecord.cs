using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	// The clan's guild war record as the server last saved it, and what the battle logs and the
	// screens read of it: the season's phases, the matchup under way and its opponents, the
	// battles, the energy, the mission's rewards and the champions that died in it.
	public partial class PlayerProfileComponent
	{
		// Where a season of the guild war stands for the player's clan.
		public enum GuildwarStatus
		{
			Unregistration,
			Registration,
			DecoyPeriod,
			MatchmakingStarted,
			AfterMatchup,
			Register = Registration,
			War = AfterMatchup,
		}

		// The names the two rounds' attacking teams are saved under, as the mission's start makes
		// them (MakeLoadoutName of the guild war with "Round0" and "Round1").
		public const string GuildwarRoundLoadoutParamName = "GuildWar_Round0";
		public const string GuildwarRoundLoadoutParamName2 = "GuildWar_Round1";

		// The names the two defense teams are saved under, as the defense screen makes them
		// (MakeLoadoutName of the guild war with "Defense" and "Defense2").
		public static string GuildwarDefenseLoadoutName => "GuildWar_Defense";
		public static string GuildwarDefenseLoadoutName2 => "GuildWar_Defense2";

		// The clan's record the server read last (server only).
		public GuildwarInfo GuildwarInfoCache { get; set; }

		// The clan's record, as the server saved it last and synchronized to the client.
		[SyncReliable]
		public GuildwarInfo GuildwarRecord { get; set; }

		// Per hero's unique id: how many guild war missions it died in this matchup.
		[SyncReliable]
		public Dictionary<int, int> GW_DeadChampions { get; set; } = new Dictionary<int, int>();

		// The rounds the attacker won in the mission under way.
		public int GW_MissionRoundWon { get; set; }

		public GuildwarInfo GetGuildwarInfo()
		{
			if (GuildwarRecord != null && GuildwarRecord.profile == null)
			{
				GuildwarRecord.profile = this;
				GuildwarRecord.PostLoad();
			}
			return GuildwarRecord;
		}

		protected void SetGuildwarInfoServer(GuildwarInfo info)
		{
			GuildwarRecord = info;
		}

		public GuildwarInfo.CombatStats GW_GetCombatStats(string fedId) => GetGuildwarInfo()?.GetCombatStats(fedId);

		// A clan member the matchup's attackers may fight: its name, portrait, defense and the
		// tokens each round won against it adds.
		public class GuildwarOpponent
		{
			public string FedId { get; set; }
			public string Name { get; set; }
			public string Avatar { get; set; }
			public int BonusReward { get; set; }
			public GuildwarDefense Defense { get; set; } = new GuildwarDefense();
		}

		// The matchup under way as the screens show it: the opposing clan and its defenders.
		public class GuildwarData
		{
			public bool IsNewMatchup { get; set; }
			public string OpponentClanName { get; set; }
			public string OpponentClanAlias { get; set; }
			public int OpponentClanLevel { get; set; }
			// The war tokens each round won gives, before the opponent's bonus.
			public int BaseReward { get; set; }
			public List<GuildwarOpponent> Opponents { get; set; } = new List<GuildwarOpponent>();
		}

		// The opponent the player picked for the battle it starts, shown again on its result.
		public static GuildwarOpponent GW_PreSelectedOpponent { get; private set; }

		public void GW_SetPreSelectedOpponent(GuildwarOpponent opponent)
		{
			GW_PreSelectedOpponent = opponent;
		}

		// Null without a matchup; new until the player has seen it.
		public GuildwarData GW_GetGuildwarData()
		{
			MatchupInfo matchup = GetGuildwarInfo()?.MatchupInfo;
			if (matchup == null || matchup.MatchupId == 0)
				return null;
			return new GuildwarData
			{
				IsNewMatchup = matchup.MatchupId != GW_LastSeenId,
				OpponentClanName = matchup.DefGuild,
				OpponentClanAlias = matchup.DefGuildTag,
				BaseReward = matchup.EndMissionBaseReward,
				Opponents = matchup.OpponentDefBench.Where(x => !matchup.OppLeftClan.Contains(x.FedId)).Select(x => new GuildwarOpponent
				{
					FedId = x.FedId,
					Name = x.PlayerName,
					BonusReward = x.BonusReward,
					Defense = new GuildwarDefense { HeroesDefenseList = x.Defense1 ?? new List<LoadoutDataSimplified>(), HeroesDefenseList2 = x.Defense2 ?? new List<LoadoutDataSimplified>() },
				}).ToList(),
			};
		}

		public int GW_GetEnergy() => GetGuildwarInfo()?.GetEnergy() ?? 0;

		public int GW_GetEnergyMax() => GuildwarInfo.MaxEnergy;

		public bool GW_IsDisqualified() => GetGuildwarInfo()?.IsDisqualified() ?? false;

		public bool GW_IsAutoMatchupEnabled() => GetGuildwarInfo()?.IsAutoMatchupEnabled() ?? false;

		public bool GW_CanPrematuredEndMatchup() => GetGuildwarInfo()?.CanPrematuredEndMatchup() ?? false;

		public bool GW_IsMatchupVictory() => GetGuildwarInfo()?.MatchupInfo?.VictoryTriggered ?? false;

		// The opponent's health in the matchup under way, and the health that defeats it.
		public float GW_GetMatchupHP() => GetGuildwarInfo()?.MatchupInfo?.GuildHP() ?? 1f;

		public float GW_GetMatchupThresholdHP() => GetGuildwarInfo()?.MatchupInfo?.DefeatThreshold ?? 0f;

		public DateTime GW_GetMatchupEndDate() => GetGuildwarInfo()?.MatchupInfo?.MatchupEndDate ?? DateTime.MinValue;

		// The matchups the clan played, attacking and defending.
		public List<MatchupLog> GW_GetMatchupHistory() => GetGuildwarInfo()?.MatchupLogs;

		public int GW_GetContribution(string fedId)
		{
			int amount = 0;
			GetGuildwarInfo()?.Contributions.TryGetValue(fedId, out amount);
			return amount;
		}

		// The player's results against each opponent it attacked in the matchup under way.
		public List<GuildwarBattleResult> GW_GetMyMatchupResults()
		{
			DateTime now = GetServerTime();
			return GetGuildwarInfo()?.MatchupInfo?.GetAttackerBattleLogs((string)FedId).Select(x => x.GetBattleResult(now)).ToList() ?? new List<GuildwarBattleResult>();
		}

		// The battles of the matchup ("attack") or of the defense ("defense"), the player's only if
		// asked, the latest first.
		public List<BattleLog> GW_GetBattleLogs(string kind, bool playerOnly)
		{
			GuildwarInfo info = GetGuildwarInfo();
			IEnumerable<BattleLog> logs = (kind == "attack" ? info?.MatchupInfo?.CurrentLog?.BattleLogs : info?.ActiveDefenseLog?.BattleLogs) ?? Enumerable.Empty<BattleLog>();
			string me = (string)FedId;
			if (playerOnly)
				logs = logs.Where(x => x.AttFedId == me || x.DefFedId == me);
			return logs.OrderByDescending(x => x.Date).ToList();
		}

		// The war tokens a defender earns for each round it won: the matchup's base reward.
		public int GW_GetMissionDefendBonusReward() => GetGuildwarInfo()?.MatchupInfo?.EndMissionBaseReward ?? 0;

		// The tokens kept for the player until it claims them.
		public void GW_IncWarTokenBank(int amount)
		{
			if (amount > 0)
				GW_WarTokenBank += amount;
		}

		// The champions (by unique id) that died at least once in the mission.
		public List<int> GetDeadChampsIds(Dictionary<int, int> champDeadCount)
		{
			return champDeadCount?.Where(x => x.Value > 0).Select(x => x.Key).ToList() ?? new List<int>();
		}

		public void GW_RecordDeadChampions(List<int> deadChamps)
		{
			foreach (int uid in deadChamps)
			{
				GW_DeadChampions.TryGetValue(uid, out int count);
				GW_DeadChampions[uid] = count + 1;
			}
		}

		// Whether the battle is the one of the mission under way.
		public bool IsCurrentMissionBattleLog(BattleLog log)
		{
			return log != null && log.AttFedId == GW_AttackerFedId && log.DefFedId == GW_DefenderFedId;
		}

		// The result of the mission's battle: won when the attacker won both rounds.
		public BattleLog GW_GetEndMissionBattleLog(string attackerFedId, string defenderFedId, List<int> deadChamps, List<bool> roundResults)
		{
			BattleLog log = GetGuildwarInfo()?.MatchupInfo?.GetBattleLog(attackerFedId, defenderFedId) ?? new BattleLog { AttFedId = attackerFedId, DefFedId = defenderFedId, Date = GetServerTime() };
			log.Rounds = new List<bool>(roundResults);
			log.AttHurt1 = new List<int>(deadChamps);
			GW_MissionRoundWon = log.RoundsWon;
			return log;
		}
	}
}
