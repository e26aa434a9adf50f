using Game;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UserInterface.Managers;
using StartMissionArgs = Game.PlayerProfileComponent.StartMissionArgs;

namespace UserInterface.Bridges.Gameplay
{
	/// <summary>
	/// The level being prepared or played (its type, scenario, mission and difficulty, kept
	/// across roots) and the calls that start it, replay it and go back to the hub.
	/// </summary>
	public class GameplayBridge : Bridge
	{
		public static LevelType LevelType { get; set; }

		public static string ScenarioID { get; set; } = UNASSIGNED_ID;

		public static string MissionID { get; set; } = UNASSIGNED_ID;

		public static Difficulty Difficulty { get; set; }

		private static StartMissionArgs _lastStart;

		public GameplayBridge(RootManager root) : base(root)
		{
		}

		/// <summary>
		/// Starts a mission; "unassigned" (and a null level type) stand for the current level.
		/// The profile's answer goes to callback.
		/// </summary>
		public void PlayLevel(Action<StartMissionResult> callback, List<int> loadout = null, string repFriendId = null, LevelType? levelType = null,
			string scenarioId = UNASSIGNED_ID, string missionId = UNASSIGNED_ID, Difficulty? difficulty = null, int leaderIndex = UNASSIGNED_INDEX,
			MissionRedirection? redirection = null, bool useSpeedStone = false, bool isAutoReplay = false)
		{
			StartMissionArgs args = new StartMissionArgs
			{
				LevelDesc = new LevelDescriptor
				{
					LevelType = levelType ?? LevelType,
					Scenario = scenarioId == UNASSIGNED_ID ? ScenarioID : scenarioId,
					Mission = missionId == UNASSIGNED_ID ? MissionID : missionId,
					Difficulty = difficulty ?? Difficulty,
				},
				CurrentTeamUniqueIDs = loadout ?? new List<int>(),
				selectedFriend = repFriendId,
				LeaderTraitIdx = leaderIndex,
				Redirection = redirection.GetValueOrDefault(),
				UseSpeedStone = useSpeedStone,
				IsAutoReplay = isAutoReplay,
			};
			MoreAsync.FireAndForgetTask(StartTask(args, callback));
		}

		/// <summary>
		/// Starts the last mission again with the same team.
		/// </summary>
		public void ReplayLevel(Action<StartMissionResult> callback, bool isAutoReplay)
		{
			if (_lastStart == null)
				return;
			_lastStart.IsAutoReplay = isAutoReplay;
			MoreAsync.FireAndForgetTask(StartTask(_lastStart, callback));
		}

		private async Task StartTask(StartMissionArgs args, Action<StartMissionResult> callback)
		{
			_lastStart = args;
			StartMissionResult result = await Profile.ServerSideStartMission(Stage.World.CancellationToken, args);
			callback?.Invoke(result);
		}

		/// <summary>
		/// Leaves the level for the hub (the profile's home level).
		/// </summary>
		public void LoadHUB()
		{
			Profile.LoadLevelTransactionFromIndex(-1, null);
		}
	}
}
