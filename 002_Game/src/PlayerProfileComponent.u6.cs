using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	// What the UI's guild war and team selection screens read from the profile.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The player's part in the clan's guild war matchup: none running, one the player attacks
		/// in, or one the clan fights without the player (not on its offensive bench).
		/// </summary>
		public enum GuildwarMatchupStatus
		{
			None,
			Active,
			WithoutMe,
		}

		public GuildwarMatchupStatus GuildwarMatchupEventStatus
		{
			get
			{
				MatchupInfo matchup = GetGuildwarInfo()?.MatchupInfo;
				if (matchup == null || matchup.MatchupId == 0)
					return GuildwarMatchupStatus.None;
				return matchup.OffBench.Contains((string)FedId) ? GuildwarMatchupStatus.Active : GuildwarMatchupStatus.WithoutMe;
			}
		}

		/// <summary>
		/// The hero a friend lends, read from the friend's profile; with none, the request failed.
		/// </summary>
		public class ChampionLendingResponse : UserInterfaceRequestResponse
		{
			public HeroDef ChampionLending { get; set; }
		}

		public async Task<ChampionLendingResponse> GetChampionLendingResponseTask(CancellationToken ct, string friendFedId)
		{
			await GetChampionLendingTask(ct, friendFedId);
			championLendings.TryGetValue(friendFedId, out HeroDef hero);
			return new ChampionLendingResponse
			{
				Status = hero != null ? UserInterfaceRequestResponse.RequestStatus.Success : UserInterfaceRequestResponse.RequestStatus.Failure,
				ChampionLending = hero
			};
		}

		/// <summary>
		/// One attacker of the player's guild in the current matchup: its battles and the rounds
		/// it won and lost.
		/// </summary>
		public class MatchupAttackSummary
		{
			public string FedId { get; set; }
			public string Name { get; set; }
			public int AttackCount { get; set; }
			public int RoundsWon { get; set; }
			public int RoundsLost { get; set; }
		}

		/// <summary>
		/// The guild's attacks in the current matchup (one entry per member of its offensive
		/// bench), whether the matchup is over and when it ends, the player's assaults left (its
		/// energy, of GuildwarInfo.MaxEnergy) and the opposing guild's name.
		/// </summary>
		public class MatchupSummary
		{
			public List<MatchupAttackSummary> Attacks { get; set; } = new List<MatchupAttackSummary>();
			public bool IsCompleted { get; set; }
			public DateTime MatchEndTime { get; set; } = DateTime.MinValue;
			public int AssaultRemained { get; set; }
			public int AssaultTotal { get; set; }
			public string OppClanName { get; set; }
		}

		/// <summary>
		/// The summary of the current matchup; empty without one.
		/// </summary>
		public MatchupSummary GW_GetMatchupAttackSummary()
		{
			GuildwarInfo info = GetGuildwarInfo();
			MatchupSummary summary = new MatchupSummary { AssaultTotal = GuildwarInfo.MaxEnergy, AssaultRemained = info?.GetEnergy() ?? 0 };
			MatchupInfo matchup = info?.MatchupInfo;
			if (matchup == null || matchup.MatchupId == 0)
				return summary;
			summary.OppClanName = matchup.DefGuild;
			summary.MatchEndTime = matchup.CurrentLog.EndDate;
			summary.IsCompleted = !info.IsMatchupActive();
			foreach (string fedId in matchup.OffBench)
			{
				int count = matchup.GetBattleStats(fedId, false, out int won, out int lost);
				summary.Attacks.Add(new MatchupAttackSummary
				{
					FedId = fedId,
					Name = matchup.CurrentLog.BattleLogs.FirstOrDefault(x => x.AttFedId == fedId)?.AttName,
					AttackCount = count,
					RoundsWon = won,
					RoundsLost = lost,
				});
			}
			return summary;
		}

		// The guild war screens' calls into the profile's guild war requests.

		/// <summary>
		/// Starts an attack on oppFedId with the two rounds' teams and leaders (GuildWarBattle);
		/// after the battle the player comes back to the main menu.
		/// </summary>
		public Task<StartGuildWarMissionResult> StartGuildWarMissionTask(CancellationToken ct, string oppFedId, List<int> round1TeamUniqueIDs, int round1LeaderTraitIdx, List<int> round2TeamUniqueIDs, int round2LeaderTraitIdx)
		{
			return StartGuildWarMission(round1TeamUniqueIDs, round1LeaderTraitIdx, round2TeamUniqueIDs, round2LeaderTraitIdx, ct, oppFedId, MissionRedirection.MainMenu);
		}

		/// <summary>
		/// Upgrades the guardians' next row (GuildwarGuardians).
		/// </summary>
		public Task<UpgradeGuardianResponse> UpgradeGuardianTask(CancellationToken ct)
		{
			return UpgradeGuardianRequest();
		}

		/// <summary>
		/// Saves the two defense teams and their leaders, then hands the answer to callback
		/// (GuildWarDefense).
		/// </summary>
		public async Task SetGuildwarDefenseTask(List<int> team1, int leader1, List<int> team2, int leader2, Action<GuildwarDefenseResponse> callback)
		{
			GuildwarDefenseResponse response = await SetGuildwarDefenseRequest(team1, leader1, team2, leader2);
			callback?.Invoke(response);
		}

		/// <summary>
		/// Whether the hero died in one of this matchup's guild war missions (it cannot attack again
		/// until the matchup ends).
		/// </summary>
		public bool GW_IsChampionsDead(int uniqueId)
		{
			return GW_DeadChampions.TryGetValue(uniqueId, out int count) && count > 0;
		}
	}
}
