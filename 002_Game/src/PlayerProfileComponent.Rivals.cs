using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		#region Rivals
		// The rivals are the levels of the Rivals mode (MissionDataIdx is a level's place in the
		// mode's list); a rival is open once its scenario is, at the player level its level names.
		Timer nextRivalTimer;

		void CheckRivalUnlockAtPlayerLevelUp(object sender, PlayerLevelUpEventArgs args)
		{
			UnlockRivals(args.NewLevel);
		}

		/// <summary>
		/// Opens the rivals that the player level reaches, once the mode is open, and tells the
		/// player of each new one.
		/// </summary>
		public void UnlockRivals(int playerLevel)
		{
			AllScenarios rivals;
			if (!Scenarios.TryGetValue(LevelType.Rivals.ToString(), out rivals))
				return;
			List<LevelData> levels = World.GetGlobalComponent<MissionComponent>()?.GetList(LevelType.Rivals) ?? new List<LevelData>();
			for (int i = 0; i < levels.Count; i++)
			{
				AllScenarios progress;
				int numScenario, numMission;
				if (levels[i].PlayerLevel > playerLevel || !TryGetProgress(LevelType.Rivals, levels[i].Scenario, levels[i].Mission, out progress, out numScenario, out numMission) || rivals.IsScenarioUnlocked(numScenario))
					continue;
				rivals.UnlockScenario(GetNumMissions(LevelType.Rivals, numScenario), numScenario, true, Difficulty.Normal, true);
				World?.Synchronization?.SetComponentPropertyDirty(this, nameof(Scenarios));
				NewRivalReceived?.Invoke(new NewRivalEventArgs { MissionDataIdx = i });
			}
		}

		// The open rivals' levels with their progress: (place in the mode's list, scenario, mission).
		IEnumerable<Tuple<int, LevelData, int, int>> OpenRivals(AllScenarios rivals)
		{
			List<LevelData> levels = World.GetGlobalComponent<MissionComponent>()?.GetList(LevelType.Rivals) ?? new List<LevelData>();
			for (int i = 0; i < levels.Count; i++)
			{
				AllScenarios progress;
				int numScenario, numMission;
				if (TryGetProgress(LevelType.Rivals, levels[i].Scenario, levels[i].Mission, out progress, out numScenario, out numMission) && rivals.IsScenarioUnlocked(numScenario))
					yield return Tuple.Create(i, levels[i], numScenario, numMission);
			}
		}

		/// <summary>
		/// Tells the player, when it comes, the time the first rival waiting for its cooldown may
		/// be played again.
		/// </summary>
		void CheckNextRivalAvailable()
		{
			nextRivalTimer?.Dispose();
			nextRivalTimer = null;
			AllScenarios rivals;
			if (!Scenarios.TryGetValue(LevelType.Rivals.ToString(), out rivals))
				return;
			DateTime now = GetServerTime();
			var next = OpenRivals(rivals)
				.SelectMany(r => r.Item2.Difficulties.Select(d => new { Index = r.Item1, Time = rivals.GetNextAttempt(r.Item3, d.Level, r.Item4) }))
				.Where(x => x.Time > now)
				.OrderBy(x => x.Time)
				.FirstOrDefault();
			if (next == null)
				return;
			// The player is told on the world's own thread.
			nextRivalTimer = new Timer(_ => World?.Context.Post(state => NextRivalAvailable.Notify(next.Index), null), null, next.Time - now, Timeout.InfiniteTimeSpan);
		}

		/// <summary>
		/// Makes the rival at this place of the mode's list playable now, at every difficulty.
		/// </summary>
		public void ClearRivalCooldown(int index)
		{
			EnsureServerOrClientOffline();
			AllScenarios rivals;
			if (!Scenarios.TryGetValue(LevelType.Rivals.ToString(), out rivals))
				return;
			var rival = OpenRivals(rivals).FirstOrDefault(r => r.Item1 == index);
			if (rival == null)
				return;
			foreach (var diff in rival.Item2.Difficulties)
			{
				var mission = rivals.Scenarios[rival.Item3]?.GetMission(diff.Level, rival.Item4);
				if (mission != null)
					mission.NextAttempt = DateTime.MinValue;
			}
			World?.Synchronization?.SetComponentPropertyDirty(this, nameof(Scenarios));
			CheckNextRivalAvailable();
		}
		#endregion

		#region CRM
		// Once this player's CRM component is there (and whenever it initializes again), the
		// day's login calendars are checked, since the CRM may switch calendars off.
		void CrmRefreshedCalendar(object sender, UserComponentBase component)
		{
			var crm = component as GameCrmComponent;
			if (crm == null || crm.FedId != FedId)
				return;
			crm.Initialized -= CrmInitializedCalendar;
			crm.Initialized += CrmInitializedCalendar;
			if (crm.IsInitialized)
				CrmInitializedCalendar(crm, EventArgs.Empty);
		}

		void CrmInitializedCalendar(object sender, EventArgs e)
		{
			// The calendars' rewards are asked for by the player's client.
			if (!World.IsServer())
				MoreAsync.FireAndForgetTask(CheckTimeLimitedCalendarAvailability(CancellationToken, null));
		}

		// In China the ads are replaced: once the CRM says so, the day's ad counters are renewed.
		void CrmRefreshedAdsReplacement(object sender, UserComponentBase component)
		{
			var crm = component as GameCrmComponent;
			if (crm == null || crm.FedId != FedId)
				return;
			crm.Initialized -= CrmInitializedAdsReplacement;
			crm.Initialized += CrmInitializedAdsReplacement;
			if (crm.IsInitialized)
				CrmInitializedAdsReplacement(crm, EventArgs.Empty);
		}

		void CrmInitializedAdsReplacement(object sender, EventArgs e)
		{
			if ((sender as GameCrmComponent)?.IsAdsReplacementEnabled() ?? false)
				AdsReplacementUserDetails.LoginCheck(this);
		}
		#endregion

		#region Champions
		// What happened to the player's champions, oldest first: "+" received, "-" removed,
		// "*" promoted.
		public class ChampionStoryEntry
		{
			public string HeroID { get; set; }
			public int Instance { get; set; }
			public int Star { get; set; }
			public string Tag { get; set; }
			public DateTime Date { get; set; }
		}

		public List<ChampionStoryEntry> ChampionStory { get; set; } = new List<ChampionStoryEntry>();

		public void AddChampionStory(HeroDef hero, string tag)
		{
			if (hero != null)
				ChampionStory.Add(new ChampionStoryEntry { HeroID = hero.HeroID, Instance = hero.Instance, Star = hero.Star, Tag = tag, Date = GetServerTime() });
		}

		/// <summary>
		/// Raises by one the level of one of the hero's skills that can still go up, picked at
		/// random; null when none can.
		/// </summary>
		SkillComponent.SkillHudPositionId? HeroRandomSkillup(HeroDef hero)
		{
			HeroData heroData = gameDatabase.GetHeroData(hero.HeroID);
			var candidates = new List<Tuple<SkillComponent.SkillHudPositionId, SkillInstance>>();
			foreach (var skillup in hero.Skillups)
			{
				SkillComponent.SkillHudPositionId position;
				Dictionary<string, SkillData> variants = null;
				if (!Enum.TryParse(skillup.Key, out position) || heroData == null || !heroData.Skills.TryGetValue(position, out variants))
					continue;
				SkillData skill = variants.GetValueOrDefault("") ?? variants.Values.FirstOrDefault(x => x != null);
				if (skill != null && skillup.Value.Level < gameDatabase.GetMaxSkillUpLevel(skill.SkillID))
					candidates.Add(Tuple.Create(position, skillup.Value));
			}
			if (candidates.Count == 0)
				return null;
			var picked = candidates[GachaRandom.NonDeterministic.Next(0, candidates.Count)];
			picked.Item2.Level++;
			return picked.Item1;
		}
		#endregion

		#region Requests
		// Whether the requests that reach this profile may still be handled: off once it is
		// destroyed.
		bool requestShouldContinue = true;

		void RegisterRequestShouldContinue(bool shouldContinue)
		{
			requestShouldContinue = shouldContinue;
		}
		#endregion

		#region Story missions
		// What a client asks the server to claim a story mission with.
		public class ClaimMissionArgs
		{
			public string Scenario { get; set; }
			public string Mission { get; set; }
			public Difficulty Difficulty { get; set; }
			public bool IsAutoReplay { get; set; }
		}

		public async Task<ClaimScenarioMissionResult> ClaimScenarioMissionRequest(CancellationToken ct, ClaimMissionArgs args)
		{
			var remoteRequest = this.RemoteRequest(nameof(ClaimScenarioMissionRequest));
			if (remoteRequest.ShouldInvoke)
				return (ClaimScenarioMissionResult)await remoteRequest.InvokeAsync(ct, args);
			return await ServerSideClaimScenarioMission(ct, args);
		}

		/// <summary>
		/// A story mission that is played once may be claimed as cleared, once, when it is open.
		/// </summary>
		async Task<ClaimScenarioMissionResult> ServerSideClaimScenarioMission(CancellationToken ct, ClaimMissionArgs args)
		{
			var result = new ClaimScenarioMissionResult();
			LevelData levelData = World.GetGlobalComponent<MissionComponent>()?.GetLevelData(LevelType.Mission, args.Scenario, args.Mission);
			if (levelData?.Difficulties.FirstOrDefault(x => x.Level == args.Difficulty) == null)
				result.SubStatus = ClaimScenarioMissionStatus.InvalidMission;
			else if (levelData.IsRepeatable)
				result.SubStatus = ClaimScenarioMissionStatus.IsRepeatable;
			else if (IsMissionCompleted(LevelType.Mission, args.Scenario, args.Mission, args.Difficulty))
				result.SubStatus = ClaimScenarioMissionStatus.AlreadyClaimed;
			else if (!IsMissionUnlocked(LevelType.Mission, args.Scenario, args.Mission, args.Difficulty))
				result.SubStatus = ClaimScenarioMissionStatus.NotUnlocked;
			else
			{
				await SetMissionFinished(LevelType.Mission, args.Scenario, args.Mission, args.Difficulty, ct);
				result.SubStatus = ClaimScenarioMissionStatus.Success;
			}
			return result;
		}
		#endregion
	}
}
