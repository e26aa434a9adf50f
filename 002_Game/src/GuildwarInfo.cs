using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;

namespace Game
{
	/// <summary>
	/// A clan's guild war record as the server saves it in the clan's storage: the season it
	/// plays, its rating and defenses, its current matchup and who saved it last.
	/// </summary>
	public class GuildwarInfo
	{
		/// <summary>
		/// The matchups a clan may start in a season.
		/// </summary>
		public const int MaxEnergy = 5;

		/// <summary>
		/// How long a matchup lasts once started.
		/// </summary>
		public static readonly TimeSpan MatchupDuration = TimeSpan.FromHours(24);

		public static readonly TimeSpan RegistrationLength = TimeSpan.FromDays(2);

		public static readonly TimeSpan DecoyLength = TimeSpan.FromDays(1);

		[JsonIgnore]
		public PlayerProfileComponent profile;

		/// <summary>
		/// Not yet saved: the server made it on the first read.
		/// </summary>
		[JsonIgnore]
		public bool IsNew { get; set; }

		/// <summary>
		/// The storage's version tag of the saved record, sent back on the next save.
		/// </summary>
		[JsonIgnore]
		public EntityTagHeaderValue Etag { get; set; }

		public int Version { get; set; }

		public string ClanId { get; set; }

		public string CreatedBy { get; set; }

		public string ChangedBy { get; set; }

		public DateTime SavedDate { get; set; }

		/// <summary>
		/// The season the clan plays.
		/// </summary>
		public int ActiveIndex { get; set; }

		public int ELO { get; set; }

		public int DefenseCount { get; set; }

		public DateTime LastMatchmakingDate { get; set; } = DateTime.MinValue;

		public int DisqualifiedSeasonId { get; set; } = -1;

		public DateTime DisqualifiedTime { get; set; } = DateTime.MinValue;

		// The guild war's rules on a clan's record: its benches, its energy for matchups, the matchup
		// it attacks in (MatchupInfo) and the one it defends in (ActiveDefenseLog), the logs of the
		// matchups played and what each member contributed.

		/// <summary>
		/// The members registered for the season: they defend, and attack unless NextOffBench names
		/// others.
		/// </summary>
		public List<string> DefBench { get; set; } = new List<string>();

		public List<string> NextOffBench { get; set; }

		public int BenchSeasonSize { get; set; }

		public int Energy { get; set; } = MaxEnergy;

		/// <summary>
		/// When the energy last fell below its maximum: the writs' refill counts from it.
		/// </summary>
		public DateTime EnergyRefillDate { get; set; }

		public bool AutoMatchup { get; set; }

		public string AutoMatchupStartedBy { get; set; }

		public MatchupInfo MatchupInfo { get; set; }

		public MatchupLog ActiveDefenseLog { get; set; }

		public List<MatchupLog> MatchupLogs { get; set; } = new List<MatchupLog>();

		/// <summary>
		/// The war tokens each member won for the clan this season, by FedId.
		/// </summary>
		public Dictionary<string, int> Contributions { get; set; } = new Dictionary<string, int>();

		DateTime Now => profile?.GetServerTime() ?? DateTime.UtcNow;

		int CurrentSeason => profile?.GetCurrentEventIndex(PlayerProfileComponent.EventType.Guildwar) ?? -1;

		/// <summary>
		/// Links the loaded record's parts back to it.
		/// </summary>
		public void PostLoad()
		{
			if (DefBench == null)
				DefBench = new List<string>();
			if (MatchupLogs == null)
				MatchupLogs = new List<MatchupLog>();
			if (Contributions == null)
				Contributions = new Dictionary<string, int>();
			if (MatchupInfo != null)
				MatchupInfo.info = this;
		}

		public bool IsDisqualified() => DisqualifiedSeasonId != -1 && DisqualifiedSeasonId == ActiveIndex;

		public bool IsAutoMatchupEnabled() => AutoMatchup;

		public List<string> GetOffensiveBench() => NextOffBench ?? DefBench ?? new List<string>();

		public int GetEnergy() => Energy;

		/// <summary>
		/// Adds energy; when capped, not beyond MaxEnergy.
		/// </summary>
		public void IncEnergy(int amount, bool capped)
		{
			if (Energy >= MaxEnergy && Energy + amount < MaxEnergy)
				EnergyRefillDate = Now;
			Energy += amount;
			if (capped && Energy > MaxEnergy)
				Energy = MaxEnergy;
			if (Energy < 0)
				Energy = 0;
		}

		/// <summary>
		/// A matchup is active from its start until its end date or its victory; with an id, only
		/// that matchup counts.
		/// </summary>
		public bool IsMatchupActive(int matchupId = 0)
		{
			if (MatchupInfo == null || MatchupInfo.MatchupId == 0 || (matchupId != 0 && MatchupInfo.MatchupId != matchupId))
				return false;
			return !MatchupInfo.VictoryTriggered && !MatchupInfo.CurrentLog.IsOver(Now);
		}

		public bool IsMatchupInCurrentSeason(int matchupId)
		{
			return MatchupInfo != null && MatchupInfo.MatchupId == matchupId && MatchupInfo.CurrentLog.SeasonId == ActiveIndex;
		}

		public bool HasActiveDefense() => ActiveDefenseLog != null && !ActiveDefenseLog.IsOver(Now);

		/// <summary>
		/// The attacker must be on the matchup's offensive bench and the defender on the opponent's
		/// bench, still in its clan and alive. Out of a mission the attacker may not have fought
		/// that defender yet; in a mission the started battle must still wait for its result.
		/// </summary>
		public bool CanAttack(string attacker_fedId, string defender_fedId, bool in_mission)
		{
			if (!IsMatchupActive())
				return false;
			if (!MatchupInfo.OffBench.Contains(attacker_fedId) || MatchupInfo.FindOpponent(defender_fedId) == null)
				return false;
			if (MatchupInfo.OppLeftClan.Contains(defender_fedId) || MatchupInfo.IsDefenderDeath(defender_fedId))
				return false;
			BattleLog log = MatchupInfo.GetBattleLog(attacker_fedId, defender_fedId);
			return in_mission ? log != null && log.Rounds == null : log == null;
		}

		/// <summary>
		/// Opens the battles of a mission: each log, with no result yet, takes the place of any log
		/// of the same attacker and defender.
		/// </summary>
		public void StartMission(string attacker_fedId, string defender_fedId, List<BattleLog> logs)
		{
			if (MatchupInfo == null)
				return;
			MatchupInfo.CurrentLog.BattleLogs.RemoveAll(x => x.AttFedId == attacker_fedId && x.DefFedId == defender_fedId);
			if (logs != null)
				MatchupInfo.CurrentLog.BattleLogs.AddRange(logs);
		}

		void RecordBattle(MatchupLog log, BattleLog battle)
		{
			if (log == null || battle == null)
				return;
			int index = log.BattleLogs.FindIndex(x => x.AttFedId == battle.AttFedId && x.DefFedId == battle.DefFedId);
			if (index >= 0)
				log.BattleLogs[index] = battle;
			else
				log.BattleLogs.Add(battle);
		}

		/// <summary>
		/// Records an attack's result in the matchup; true when it defeats the opponent.
		/// </summary>
		public bool Attack(BattleLog attLog)
		{
			RecordBattle(MatchupInfo?.CurrentLog, attLog);
			return CheckVictory();
		}

		public void SetWinMatchup(BattleLog attLog) => RecordBattle(MatchupInfo?.CurrentLog, attLog);

		public void SetLoseMatchup(BattleLog attLog) => RecordBattle(MatchupInfo?.CurrentLog, attLog);

		public void SetWinMatchupDef(BattleLog defLog) => RecordBattle(ActiveDefenseLog, defLog);

		public void SetLoseMatchupDef(BattleLog defLog) => RecordBattle(ActiveDefenseLog, defLog);

		/// <summary>
		/// Updates the matchup after an attack: its health, and its victory once the opponent's
		/// health falls to the defeat threshold.
		/// </summary>
		public void UpdateAttackLogic()
		{
			if (MatchupInfo == null)
				return;
			MatchupInfo.CurrentLog.HP = MatchupInfo.GuildHP();
			CheckVictory();
		}

		/// <summary>
		/// The matchup is won once the opponent is defeated (or when forced).
		/// </summary>
		public bool CheckVictory(bool force = false)
		{
			if (MatchupInfo == null)
				return false;
			if (!MatchupInfo.VictoryTriggered && (force || MatchupInfo.IsDefeated()))
			{
				MatchupInfo.VictoryTriggered = true;
				MatchupInfo.CurrentLog.Victory = true;
			}
			return MatchupInfo.VictoryTriggered;
		}

		/// <summary>
		/// A matchup may be ended before its end date once its opponent is defeated.
		/// </summary>
		public bool CanPrematuredEndMatchup() => IsMatchupActive() && MatchupInfo.IsDefeated();

		/// <summary>
		/// Ends the matchup now: its log takes its last health and result and joins the logs played.
		/// </summary>
		public void ApplyMatchupOver()
		{
			if (MatchupInfo == null)
				return;
			DateTime now = Now;
			MatchupLog log = MatchupInfo.CurrentLog;
			log.HP = MatchupInfo.GuildHP();
			log.Victory = MatchupInfo.VictoryTriggered;
			log.SetValidEndDate(now);
			if (MatchupInfo.MatchupEndDate > now)
				MatchupInfo.MatchupEndDate = now;
			AddLog(log);
		}

		void AddLog(MatchupLog log)
		{
			MatchupLogs.RemoveAll(x => x.MatchupId == log.MatchupId && x.Defense == log.Defense);
			MatchupLogs.Add(log);
		}

		/// <summary>
		/// Starts a matchup against the opponent's clan, with its bench and our offensive bench;
		/// it costs one energy.
		/// </summary>
		public void StartMatchup(DateTime now, List<OpponentMatchupInfo> opponents, GuildwarInfo oppInfo, Clan clan, Clan oppClan, int oppRank, int endMissionBaseReward, bool automatchup)
		{
			var matchup = new MatchupInfo
			{
				info = this,
				MatchupId = MatchupInfo.GetRandomMatchupId(),
				MatchupClanId = oppClan?.Id ?? string.Empty,
				MatchupStartDate = now,
				MatchupEndDate = now + MatchupDuration,
				OpponentDefBench = opponents ?? new List<OpponentMatchupInfo>(),
				OpponentSeasonBenchSize = opponents?.Count ?? 0,
				AttGuild = clan?.Name,
				DefGuild = oppClan?.Name,
				EndMissionBaseReward = endMissionBaseReward,
				OffBench = new List<string>(GetOffensiveBench()),
			};
			matchup.DefeatThreshold = MatchupInfo.CalculateDefeatThreshold(matchup.OffBench.Count, matchup.OpponentSeasonBenchSize);
			matchup.CurrentLog = new MatchupLog
			{
				MatchupId = matchup.MatchupId,
				SeasonId = ActiveIndex,
				EndDate = matchup.MatchupEndDate,
				OppClanId = matchup.MatchupClanId,
				AttGuild = matchup.AttGuild,
				DefGuild = matchup.DefGuild,
				ThresholdHP = matchup.DefeatThreshold,
				HP = 1f,
			};
			MatchupInfo = matchup;
			LastMatchmakingDate = now;
			if (!automatchup)
				AutoMatchupStartedBy = null;
			IncEnergy(-1, false);
		}

		/// <summary>
		/// The defending side of a matchup that another clan started against this one.
		/// </summary>
		public bool StartDefenseMatchup(GuildwarInfo attackerInfo, Clan attackerClan, Clan clan)
		{
			MatchupInfo attack = attackerInfo?.MatchupInfo;
			if (attack == null)
				return false;
			ActiveDefenseLog = new MatchupLog
			{
				MatchupId = attack.MatchupId,
				SeasonId = ActiveIndex,
				EndDate = attack.MatchupEndDate,
				OppClanId = attackerClan?.Id,
				Defense = true,
				AttGuild = attackerClan?.Name,
				DefGuild = clan?.Name,
				ThresholdHP = attack.DefeatThreshold,
				HP = 1f,
				Victory = true,
			};
			DefenseCount++;
			return true;
		}

		/// <summary>
		/// Records a defense's battle; when the attacker won the matchup, the defense is lost.
		/// </summary>
		public bool Defense(BattleLog defLog, bool victory_triggered, GuildwarInfo attackerInfo)
		{
			if (ActiveDefenseLog == null || (attackerInfo?.MatchupInfo != null && ActiveDefenseLog.MatchupId != attackerInfo.MatchupInfo.MatchupId))
				return false;
			RecordBattle(ActiveDefenseLog, defLog);
			if (attackerInfo?.MatchupInfo != null)
				ActiveDefenseLog.HP = attackerInfo.MatchupInfo.GuildHP();
			if (victory_triggered)
				SetDefenseDefeat();
			return true;
		}

		/// <summary>
		/// The defense is lost: its log ends now and joins the logs played.
		/// </summary>
		public void SetDefenseDefeat()
		{
			if (ActiveDefenseLog == null)
				return;
			ActiveDefenseLog.Victory = false;
			ActiveDefenseLog.SetValidEndDate(Now);
			AddLog(ActiveDefenseLog);
		}

		public void AddContribution(string fedId, int amount)
		{
			if (string.IsNullOrEmpty(fedId) || amount == 0)
				return;
			Contributions.TryGetValue(fedId, out int current);
			Contributions[fedId] = current + amount;
		}

		public MatchupLog FindMatchupLog(int matchupId)
		{
			if (MatchupInfo?.MatchupId == matchupId)
				return MatchupInfo.CurrentLog;
			return MatchupLogs.LastOrDefault(x => x.MatchupId == matchupId && !x.Defense);
		}

		/// <summary>
		/// The clans of the last matchups this clan attacked in, the latest first.
		/// </summary>
		public List<string> GetPreviousMatchedClanId(int count)
		{
			return MatchupLogs.Where(x => !x.Defense).OrderByDescending(x => x.EndDate).Take(count).Select(x => x.OppClanId).ToList();
		}

		/// <summary>
		/// The logs played that ended after the date, of the given side, result, state and
		/// disqualification.
		/// </summary>
		public IEnumerable<MatchupLog> GetMatchupLogsWhere(DateTime endedAfter, bool defense, bool victory, bool over, bool disqualified)
		{
			DateTime now = Now;
			return MatchupLogs.Where(x => x.EndDate > endedAfter && x.Defense == defense && x.Victory == victory && x.IsOver(now) == over && x.Dsq == disqualified).ToList();
		}

		/// <summary>
		/// A member's guild war results, as the clan's screens show them.
		/// </summary>
		public class CombatStats
		{
			public int AttackCount;
			public int AttackRoundsWon;
			public int DefenseCount;
			public int DefenseRoundsWon;
		}

		/// <summary>
		/// A member's results in the current matchup and defense.
		/// </summary>
		public CombatStats GetCombatStats(string fedId)
		{
			var stats = new CombatStats();
			if (MatchupInfo != null)
			{
				stats.AttackCount = MatchupInfo.GetBattleStats(fedId, false, out stats.AttackRoundsWon, out _);
			}
			if (ActiveDefenseLog != null)
			{
				foreach (BattleLog log in ActiveDefenseLog.BattleLogs.Where(x => x.DefFedId == fedId))
				{
					stats.DefenseCount++;
					stats.DefenseRoundsWon += MatchupInfo.NB_ROUND - log.RoundsWon;
				}
			}
			return stats;
		}

		// The guild war's season on a clan's record: a season opens with registration, then a decoy
		// period while the clans' defenses are seen, then the war in which matchups run.

		/// <summary>
		/// Registered for the season under way.
		/// </summary>
		public bool IsSeasonActive() => ActiveIndex == CurrentSeason && CurrentSeason >= 0 && DefBench != null && DefBench.Count > 0;

		public PlayerProfileComponent.GuildwarStatus GetStatus()
		{
			int season = CurrentSeason;
			if (season < 0 || profile == null)
				return PlayerProfileComponent.GuildwarStatus.Unregistration;
			PlayerProfileComponent.EventSeasonSchedule schedule = PlayerProfileComponent.EventSeasons[PlayerProfileComponent.EventType.Guildwar];
			DateTime start = schedule.First + TimeSpan.FromTicks(schedule.Length.Ticks * season) + schedule.MaintenanceLength;
			DateTime now = profile.GetServerTime();
			bool registered = IsSeasonActive();
			if (now < start + RegistrationLength)
				return registered ? PlayerProfileComponent.GuildwarStatus.DecoyPeriod : PlayerProfileComponent.GuildwarStatus.Registration;
			if (!registered)
				return PlayerProfileComponent.GuildwarStatus.Unregistration;
			if (now < start + RegistrationLength + DecoyLength)
				return PlayerProfileComponent.GuildwarStatus.DecoyPeriod;
			return MatchupInfo != null && MatchupInfo.MatchupId != 0 ? PlayerProfileComponent.GuildwarStatus.AfterMatchup : PlayerProfileComponent.GuildwarStatus.MatchmakingStarted;
		}

		/// <summary>
		/// Registers the clan's defenders for the season under way, with a full energy and no
		/// matchup yet.
		/// </summary>
		public void RegisterForSeason(List<string> bench)
		{
			ActiveIndex = CurrentSeason;
			DefBench = new List<string>(bench);
			BenchSeasonSize = bench.Count;
			NextOffBench = null;
			MatchupInfo = null;
			ActiveDefenseLog = null;
			Energy = MaxEnergy;
			Contributions = new Dictionary<string, int>();
		}

		public string GetClanLeaderboardId()
		{
			return profile?.CreateLeaderboardId(profile.CreateClanEventId(PlayerProfileComponent.EventType.Guildwar, ActiveIndex));
		}

		/// <summary>
		/// A clan registered for the season is disqualified when one of its defenders leaves it (or
		/// is the member being removed).
		/// </summary>
		public bool GW_CanBeDisqualified(Clan clan, string removed_fedid)
		{
			if (clan == null || !IsSeasonActive() || IsDisqualified())
				return false;
			return DefBench.Any(x => x == removed_fedid || !clan.Members.Any(m => (string)m.FedId == x));
		}
	}
}
