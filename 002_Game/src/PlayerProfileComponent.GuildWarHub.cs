using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game
{
	// What the guild war's hub and screens ask of the profile: the clan's record read again and
	// whether it is outdated, the season's phases, the energy, the matchups (automatic, ended
	// early, their summary and rewards), the battles started and the defense set, and the
	// developers' guild war cheats.
	public partial class PlayerProfileComponent
	{
		// Raised when the record the screens show must be read again, and when a request changed it.
		public event Action OnGuildwarOutdated;
		public event Action OnGuildwarUpdated;

		private bool guildwarDataOutdated;

		public bool GW_IsGuildwarDataOutdated() => guildwarDataOutdated;

		public void GW_SetGuildwarDataOutdated(bool outdated)
		{
			guildwarDataOutdated = outdated;
			if (outdated)
				OnGuildwarOutdated?.Invoke();
		}

		/// <summary>
		/// The guild war's record read again from the server; WasGuildwarUpdated when it changed.
		/// </summary>
		public class GetGuildwarDataResponse : UserInterfaceRequestResponse
		{
			public bool WasGuildwarUpdated { get; set; }
		}

		public async Task<GetGuildwarDataResponse> GetGuildwarDataTask()
		{
			GetGuildwarDataResponse response = new GetGuildwarDataResponse();
			try
			{
				string before = JsonConvert.SerializeObject(GuildwarRecord);
				response = await GetGuildwarDataRequest(World.CancellationToken);
				if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
				{
					GW_SetGuildwarDataOutdated(false);
					response.WasGuildwarUpdated = response.WasGuildwarUpdated || before != JsonConvert.SerializeObject(GuildwarRecord);
					if (response.WasGuildwarUpdated)
						OnGuildwarUpdated?.Invoke();
				}
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(false);
			}
			return response;
		}

		public async Task<GetGuildwarDataResponse> GetGuildwarDataRequest(CancellationToken ct)
		{
			RemoteRequestContext remoteCall = this.RemoteRequest();
			if (remoteCall.ShouldInvoke)
			{
				return (GetGuildwarDataResponse)await remoteCall.InvokeAsync(ct);
			}
			GetGuildwarDataResponse response = new GetGuildwarDataResponse();
			string before = JsonConvert.SerializeObject(GuildwarRecord);
			GuildwarInfo info = await GetGuildwarInfoServer();
			ct.ThrowIfCancellationRequested();
			if (info == null)
				SetGuildwarInfoServer(null);
			response.WasGuildwarUpdated = before != JsonConvert.SerializeObject(GuildwarRecord);
			return response;
		}

		/// <summary>
		/// When the guild war's phase under way ends (registration, the decoy period, the war);
		/// the season's end without one.
		/// </summary>
		public DateTime GuildwarStatusEndDate
		{
			get
			{
				int season = GetCurrentEventIndex(EventType.Guildwar);
				EventSeasonSchedule schedule = EventSeasons[EventType.Guildwar];
				DateTime seasonStart = schedule.First + TimeSpan.FromTicks(schedule.Length.Ticks * Math.Max(0, season));
				DateTime start = seasonStart + schedule.MaintenanceLength;
				switch (GuildwarEventStatus)
				{
					case GuildwarStatus.Registration:
						return start + GuildwarInfo.RegistrationLength;
					case GuildwarStatus.DecoyPeriod:
						return start + GuildwarInfo.RegistrationLength + GuildwarInfo.DecoyLength;
					default:
						return seasonStart + schedule.Length;
				}
			}
		}

		/// <summary>
		/// When the clan's next automatic matchup may start: at the end of the matchup under way,
		/// now without one; never (MinValue) when the automatic matchups are off.
		/// </summary>
		public DateTime GW_GetNextAutomatchupTime()
		{
			GuildwarInfo info = GetGuildwarInfo();
			if (info == null || !info.IsAutoMatchupEnabled())
				return DateTime.MinValue;
			return info.IsMatchupActive() ? info.MatchupInfo.MatchupEndDate : GetServerTime();
		}

		/// <summary>
		/// The disqualification warning shows while the season the clan was disqualified in runs.
		/// </summary>
		public bool GW_ShowDsqWarning() => GW_IsDisqualified() && GuildwarEventStatus != GuildwarStatus.Unregistration;

		// The seconds between two writs of war (the "WritOfWar" energy's refill).
		public int GW_GetEnergyRefillRate() => (int)(GetEnergy("WritOfWar")?.GetRefillIntervalInSeconds() ?? 0);

		/// <summary>
		/// Where the writs' refill counts from: the last time the clan's energy was full or spent.
		/// </summary>
		public DateTime GW_GetEnergyRefillDate() => GetGuildwarInfo()?.EnergyRefillDate ?? GetServerTime();

		/// <summary>
		/// The league row of the guild war's rewards a clan rank falls in (-1 unranked): the first
		/// league whose highest rank the rank reaches, else the last one.
		/// </summary>
		public int GW_GetRewardListIndex(int rank, int totalEntries)
		{
			if (rank <= 0 || totalEntries <= 0)
				return -1;
			List<ArenaTableComponent.LeagueInfo> leagues = World.GetGlobalComponent<ArenaTableComponent>()?.GetLeagueDefinitions(EventType.Guildwar);
			if (leagues == null || leagues.Count == 0)
				return -1;
			int index = leagues.FindIndex(x => x.MinimumRank > 0 && rank <= x.MinimumRank);
			return index >= 0 ? index : leagues.Count - 1;
		}

		/// <summary>
		/// The war tokens the clan won so far this season (all its members' contributions).
		/// </summary>
		public int GW_GetSeasonExpectedReward() => GetGuildwarInfo()?.Contributions?.Values.Sum() ?? 0;

		// An automatic matchup may start when the clan turned it on, is not disqualified and has
		// no matchup under way.
		public bool GW_CanAutoMatchup()
		{
			GuildwarInfo info = GetGuildwarInfo();
			return info != null && info.IsAutoMatchupEnabled() && !info.IsDisqualified() && !info.IsMatchupActive();
		}

		// Ends the matchup under way before its time: a victory claim or a surrender (cheat: at
		// any time). The callback, if any, gets the answer too.
		public async Task<PrematuredEndMatchupResponse> PrematuredEndMatchupTask(bool isVictory, bool cheat = false, Action<PrematuredEndMatchupResponse> callback = null, CancellationToken? ct = null)
		{
			PrematuredEndMatchupResponse response = await PrematuredEndMatchupRequest(cheat, isVictory);
			ct?.ThrowIfCancellationRequested();
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
				OnGuildwarUpdated?.Invoke();
			callback?.Invoke(response);
			return response;
		}

		// The guild war's rewards of the matchups that ended since the player last claimed them:
		// the gold of the last one it played (if won) and the war tokens of the victories.
		public Task<CheckMatchupEndResponse> GW_CheckMatchupEndTask() => GW_GetMatchupEndRewardsRequest();

		// Whether a matchup ended that GW_CheckMatchupEndTask has rewards for.
		public bool GW_MatchupRewardsAvailable()
		{
			GuildwarInfo info = GetGuildwarInfo();
			if (info == null)
				return false;
			DateTime now = GetServerTime();
			MatchupLog last = info.FindMatchupLog(GW_LastPlayedId);
			return (last != null && last.IsOver(now)) || info.GetMatchupLogsWhere(GW_LastMatchupRewardCheck, false, true, true, false).Any();
		}

		// The war tokens the player's defense won, kept in its bank until claimed.
		public Task<UserInterfaceRequestResponse> GW_ClaimWarTokenFromBanckTask() => GW_ClaimWarTokenFromBankRequest();

		// Starts the next automatic matchup with the clan's offensive bench as it stands.
		public Task<StartMatchupResponse> StartAutoMatchupTask() => SetAutoStartMatchupRequest(true, GetGuildwarInfo()?.GetOffensiveBench() ?? new List<string>());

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

		/// <summary>
		/// Developer's: writs of war for the clan (and the record read again).
		/// </summary>
		public async Task<bool> GW_GiveEnergyCheatTask(int amount)
		{
			bool given = await GW_GiveEnergyCheatRequest(amount);
			if (given)
				GW_SetGuildwarDataOutdated(true);
			return given;
		}

		/// <summary>
		/// Developer's: the player's guild war record in a pop-up of the HUD.
		/// </summary>
		public static void GW_ShowInfoCheat(string title, string text)
		{
			World world = GameApplication.Instance?.World;
			PlayerProfileComponent profile = world?.GetProfile();
			GuildwarInfo info = profile?.GetGuildwarInfo();
			string message = text ?? string.Empty;
			if (info != null)
			{
				message += string.Format("\nstatus: {0}\nenergy: {1}/{2}\nmatchup: {3}\nauto: {4}\ndisqualified: {5}",
					profile.GuildwarEventStatus, info.GetEnergy(), GuildwarInfo.MaxEnergy, info.MatchupInfo?.MatchupId ?? 0, info.IsAutoMatchupEnabled(), info.IsDisqualified());
			}
			world?.GetGlobalComponent<HudComponent>()?.OnShowDebugPopup?.Invoke(title, message, true, null);
		}
	}
}
