using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtarex.Engine;

namespace Game
{
	// The rivals: the levels of the Rivals mode, opened at the player level each names, their
	// cooldowns and the player told when the next one may be played.
	public partial class PlayerProfileComponent
	{
		public delegate void RivalEvent(RivalEventArgs args);

		/// <summary>
		/// Raised when the player gets a new rival to beat.
		/// </summary>
		public event RivalEvent NewRivalReceived;

		/// <summary>
		/// When the next rival can be played: it tells when that time has come.
		/// </summary>
		public class RivalAvailability
		{
			public event RivalEvent RivalAvailable;

			public void Notify(int missionDataIdx)
			{
				RivalAvailable?.Invoke(new RivalAvailableEventArgs { MissionDataIdx = missionDataIdx });
			}
		}

		public RivalAvailability NextRivalAvailable { get; } = new RivalAvailability();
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
	}
}
