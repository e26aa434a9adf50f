using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The profile's progress through the game modes: the modes unlocked, and in each the
	// scenarios, difficulties and missions cleared.
	public partial class PlayerProfileComponent
	{
		public delegate void NewScenarioEvent(NewScenarioEventArgs args);

		public delegate void NewGameModeEvent(NewGameModeEventArgs args);

		public event NewScenarioEvent OnNewScenarioReceived;

		public event NewGameModeEvent NewGameModeReceived;

		// A mode's progress by the mode's name (LevelType); a mode is unlocked once it has one.
		[SyncReliable]
		[TemplateIgnore(false)]
		[System.ComponentModel.Category("Progression")]
		public Dictionary<string, AllScenarios> Scenarios { get; set; } = new Dictionary<string, AllScenarios>();

		public bool IsLevelTypeUnlocked(LevelType levelType)
		{
			return Scenarios.ContainsKey(levelType.ToString());
		}

		/// <summary>
		/// Opens a game mode with its first scenario at the Normal difficulty, and tells the
		/// player. A mode already open is left as it is.
		/// </summary>
		public void UnlockMode(LevelType levelType)
		{
			EnsureServerOrClientOffline();
			if (IsLevelTypeUnlocked(levelType))
				return;
			var allScenarios = new AllScenarios();
			allScenarios.UnlockScenario(GetNumMissions(levelType, 0), 0, false, Difficulty.Normal, true);
			Scenarios[levelType.ToString()] = allScenarios;
			World?.Synchronization?.SetComponentPropertyDirty(this, nameof(Scenarios));
			NewGameModeReceived?.Invoke(new NewGameModeEventArgs { GameModeType = levelType });
		}

		public int GetNumMissions(LevelType levelType, int scenarioIndex)
		{
			return World?.GetGlobalComponent<MissionComponent>()?.GetNumMissions(levelType, scenarioIndex) ?? 0;
		}

		// The scenario before the first ("0") is the tutorial's: its progress is kept in the first
		// scenario's place.
		public bool IsTutorialScenario(string scenario)
		{
			return scenario == "0";
		}

		public bool IsScenarioCleared(LevelType levelType, int scenarioIndex, Difficulty diff)
		{
			AllScenarios allScenarios;
			return Scenarios.TryGetValue(levelType.ToString(), out allScenarios) && allScenarios.IsScenarioCleared(scenarioIndex, diff);
		}

		public bool IsMissionCompleted(LevelType levelType, string scenario, string mission, Difficulty diff)
		{
			AllScenarios allScenarios;
			int numScenario, numMission;
			return TryGetProgress(levelType, scenario, mission, out allScenarios, out numScenario, out numMission) && allScenarios.IsMissionCompleted(numScenario, diff, numMission);
		}

		// The scenario's and mission's indexes from their 1-based ids (the tutorial's scenario is
		// the first's).
		bool TryGetProgress(LevelType levelType, string scenario, string mission, out AllScenarios allScenarios, out int numScenario, out int numMission)
		{
			numScenario = numMission = -1;
			if (!Scenarios.TryGetValue(levelType.ToString(), out allScenarios) || !int.TryParse(scenario, out numScenario) || !int.TryParse(mission, out numMission))
				return false;
			numScenario = IsTutorialScenario(scenario) ? 0 : numScenario - 1;
			numMission -= 1;
			return true;
		}

		public bool IsMissionUnlocked(LevelType levelType, string scenario, string mission, Difficulty diff)
		{
			AllScenarios allScenarios;
			int numScenario, numMission;
			return TryGetProgress(levelType, scenario, mission, out allScenarios, out numScenario, out numMission) && allScenarios.IsMissionUnlocked(numScenario, diff, numMission);
		}

		public bool IsMissionLocked(LevelType levelType, string scenario, string mission, int diff)
		{
			return !IsMissionUnlocked(levelType, scenario, mission, (Difficulty)diff);
		}

		public DateTime GetMissionNextAttemptDateTime(LevelType levelType, string scenario, string mission, Difficulty diff)
		{
			AllScenarios allScenarios;
			int numScenario, numMission;
			return TryGetProgress(levelType, scenario, mission, out allScenarios, out numScenario, out numMission) ? allScenarios.GetNextAttempt(numScenario, diff, numMission) : DateTime.MinValue;
		}

		// A cleared mission waits for its cooldown before it may be played again.
		public bool IsMissionInCooldown(LevelType levelType, string scenario, string mission, Difficulty diff)
		{
			return GetMissionNextAttemptDateTime(levelType, scenario, mission, diff) > GetServerTime();
		}

		// Developers may play any mission, and choose the bonus loot a level rolls.
		[TemplateIgnore(true)]
		public bool DebugProgressionUnlocked { get; set; }

		[TemplateIgnore(true)]
		public RandomLootType DebugRandomLootType { get; set; }

		public bool IsMissionCompleted(LevelDescriptor levelDesc)
		{
			return levelDesc != null && IsMissionCompleted(levelDesc.LevelType, levelDesc.Scenario, levelDesc.Mission, levelDesc.Difficulty);
		}

		// The roadmap's goals count once their mode is open.
		public void CheckRoadmapGoalUnlocked()
		{
			RoadmapGoalUnlocked = IsLevelTypeUnlocked(LevelType.RoadmapGoal);
		}

		// The scenario that the missions give a boss's dungeon (its place among the dungeons);
		// null when the dungeon is not open.
		string BossToScenario(string boss)
		{
			return World.GetGlobalComponent<MissionComponent>()?.GetDungeonScenario(boss);
		}
	}
}
