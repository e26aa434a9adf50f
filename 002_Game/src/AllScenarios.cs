using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// A game mode's progress in the profile: its scenarios by index, each with the difficulties
	/// unlocked and, per difficulty, its missions cleared and when each may be played again.
	/// </summary>
	public class AllScenarios
	{
		public class MissionProgress
		{
			public bool Cleared { get; set; }
			public DateTime NextAttempt { get; set; }
		}

		public class ScenarioState
		{
			public bool IsNew { get; set; }

			public int NumMissions { get; set; }

			public Dictionary<Difficulty, List<MissionProgress>> Difficulties { get; set; } = new Dictionary<Difficulty, List<MissionProgress>>();

			public bool IsDifficultyUnlocked(Difficulty diff)
			{
				return Difficulties.ContainsKey(diff);
			}

			public void UnlockDifficulty(Difficulty diff)
			{
				if (diff >= Difficulty.Count || Difficulties.ContainsKey(diff))
					return;
				Difficulties[diff] = Enumerable.Range(0, NumMissions).Select(x => new MissionProgress()).ToList();
			}

			public MissionProgress GetMission(Difficulty diff, int mission)
			{
				List<MissionProgress> missions;
				if (mission < 0 || !Difficulties.TryGetValue(diff, out missions))
					return null;
				while (missions.Count <= mission)
					missions.Add(new MissionProgress());
				return missions[mission];
			}

			public bool IsCleared(Difficulty diff)
			{
				List<MissionProgress> missions;
				return Difficulties.TryGetValue(diff, out missions) && missions.Count > 0 && missions.Count >= NumMissions && missions.All(x => x.Cleared);
			}
		}

		public List<ScenarioState> Scenarios { get; set; } = new List<ScenarioState>();

		ScenarioState Get(int scenario)
		{
			return scenario >= 0 && scenario < Scenarios.Count ? Scenarios[scenario] : null;
		}

		public bool IsScenarioUnlocked(int scenario)
		{
			return Get(scenario) != null;
		}

		/// <summary>
		/// Opens a scenario of numMissions missions at a difficulty (at every difficulty when
		/// allDifficulties is set); isNew marks it as news for the player.
		/// </summary>
		public void UnlockScenario(int numMissions, int scenario, bool allDifficulties, Difficulty diff, bool isNew)
		{
			if (scenario < 0)
				return;
			while (Scenarios.Count <= scenario)
				Scenarios.Add(null);
			var state = Scenarios[scenario] ?? (Scenarios[scenario] = new ScenarioState { NumMissions = numMissions, IsNew = isNew });
			state.NumMissions = Math.Max(state.NumMissions, numMissions);
			if (allDifficulties)
			{
				for (var d = Difficulty.Normal; d < Difficulty.Count; d++)
					state.UnlockDifficulty(d);
			}
			else
			{
				state.UnlockDifficulty(diff);
			}
		}

		public void UnlockDifficulty(int scenario, Difficulty diff)
		{
			Get(scenario)?.UnlockDifficulty(diff);
		}

		/// <summary>
		/// Marks a mission cleared, playable again from nextAttempt. True when this was its first
		/// clear.
		/// </summary>
		public bool ClearMission(int scenario, Difficulty diff, int mission, DateTime nextAttempt)
		{
			var state = Get(scenario)?.GetMission(diff, mission);
			if (state == null)
				return false;
			bool first = !state.Cleared;
			state.Cleared = true;
			state.NextAttempt = nextAttempt;
			return first;
		}

		public bool IsMissionCompleted(int scenario, Difficulty diff, int mission)
		{
			return Get(scenario)?.GetMission(diff, mission)?.Cleared ?? false;
		}

		// A mission may be played once its scenario is open at the difficulty and the mission
		// before it is cleared there.
		public bool IsMissionUnlocked(int scenario, Difficulty diff, int mission)
		{
			var state = Get(scenario);
			if (state == null || !state.IsDifficultyUnlocked(diff) || mission < 0)
				return false;
			return mission == 0 || IsMissionCompleted(scenario, diff, mission - 1);
		}

		// When the mission may be played again (MinValue when it never was).
		public DateTime GetNextAttempt(int scenario, Difficulty diff, int mission)
		{
			return Get(scenario)?.GetMission(diff, mission)?.NextAttempt ?? DateTime.MinValue;
		}

		public bool IsScenarioCleared(int scenario, Difficulty diff)
		{
			return Get(scenario)?.IsCleared(diff) ?? false;
		}

		// The tower's season restarts from its first floor, with only the first floor's
		// difficulties open.
		public void ResetTowerProgress()
		{
			if (Scenarios.Count == 0)
				return;
			var first = Scenarios[0];
			Scenarios.Clear();
			if (first == null)
				return;
			foreach (var missions in first.Difficulties.Values)
				missions.ForEach(x => { x.Cleared = false; x.NextAttempt = DateTime.MinValue; });
			Scenarios.Add(first);
		}
	}
}
