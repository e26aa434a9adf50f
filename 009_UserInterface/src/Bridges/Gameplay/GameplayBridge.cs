using Game;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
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

		public bool IsModeUnlocked(LevelType levelType)
		{
			return Profile?.IsLevelTypeUnlocked(levelType) ?? false;
		}

		/// <summary>
		/// Whether the player can go into a mode now: unlocked, and for the MOBA also opened by the
		/// live ops (enabled or always active).
		/// </summary>
		public bool IsModeAvailable(LevelType levelType)
		{
			if (!IsModeUnlocked(levelType))
				return false;
			GameCrmComponent crm = Stage.World.GetGlobalComponent<GameCrmComponent>();
			return levelType != LevelType.Moba || (crm != null && (crm.IsMobaEnabled() || crm.IsMobaAlwaysActive()));
		}

		public bool IsMissionCompleted(LevelType levelType, string scenarioId, string missionId, Difficulty difficulty)
		{
			return Profile?.IsMissionCompleted(levelType, scenarioId, missionId, difficulty) ?? false;
		}

		/// <summary>
		/// A scenario of a mode at the current difficulty, with its missions: each one's
		/// difficulties (as the level data gives them) and, by difficulty, whether the player
		/// unlocked and completed it. Missions count from 1, scenarios too.
		/// </summary>
		public ScenarioVO GetScenario(LevelType levelType, string scenarioId)
		{
			var vo = new ScenarioVO { ScenarioID = scenarioId, LevelType = levelType, Difficulty = Difficulty };
			MissionComponent missions = Stage.World.GetGlobalComponent<MissionComponent>();
			int index;
			if (missions == null || !int.TryParse(scenarioId, out index))
				return vo;
			int count = missions.GetNumMissions(levelType, index - 1);
			for (int m = 1; m <= count; m++)
			{
				string missionId = m.ToString();
				LevelData level = missions.GetLevelData(levelType, scenarioId, missionId);
				var mission = new MissionVO { Scenario = scenarioId, Mission = missionId, IsLastMission = m == count, IsRepeatable = level?.IsRepeatable ?? false };
				foreach (LevelDifficultyData difficulty in level?.Difficulties ?? new List<LevelDifficultyData>())
				{
					mission.Difficulties.Add(new DifficultyVO { Level = difficulty.Level, Capacity = difficulty.Capacity, EnergyId = difficulty.EnergyId, EnergyQty = difficulty.EnergyQty, SpeedStonesQty = difficulty.SpeedStonesQty });
					mission.Unlocked.Add(Profile?.IsMissionUnlocked(levelType, scenarioId, missionId, difficulty.Level) ?? false);
					mission.IsCompleted.Add(IsMissionCompleted(levelType, scenarioId, missionId, difficulty.Level));
				}
				vo.Missions.Add(mission);
			}
			vo.IsUnlocked = vo.Missions.Any(x => x.Unlocked.Contains(true));
			return vo;
		}

		/// <summary>
		/// How many scenarios a mode's levels hold.
		/// </summary>
		public int GetScenarioCount(LevelType levelType)
		{
			return Stage.World.GetGlobalComponent<MissionComponent>()?.GetList(levelType).Select(x => x.Scenario).Distinct().Count() ?? 0;
		}

		/// <summary>
		/// The enemy team of a level at a difficulty (the current level's when none is named), as
		/// champions of the design data.
		/// </summary>
		public List<ChampionVO> GetEnemyLoadout(LevelType? levelType = null, string scenarioId = UNASSIGNED_ID, string missionId = UNASSIGNED_ID, Difficulty? difficulty = null)
		{
			LevelData level = Stage.World.GetGlobalComponent<MissionComponent>()?.GetLevelData(levelType ?? LevelType,
				scenarioId == UNASSIGNED_ID ? ScenarioID : scenarioId, missionId == UNASSIGNED_ID ? MissionID : missionId);
			Difficulty wanted = difficulty ?? Difficulty;
			LevelDifficultyData data = level?.Difficulties.FirstOrDefault(x => x.Level == wanted);
			var inventory = Root.GetBridge<InventoryBridge>();
			return data == null || inventory == null ? new List<ChampionVO>()
				: data.Loadouts.Select(x => inventory.GetPreviewChampion(x.ChampionId)).Where(x => x != null).ToList();
		}

		private LevelData GetLevelData(LevelType? levelType, string scenarioId, string missionId)
		{
			return Stage.World.GetGlobalComponent<MissionComponent>()?.GetLevelData(levelType ?? LevelType,
				scenarioId == UNASSIGNED_ID ? ScenarioID : scenarioId, missionId == UNASSIGNED_ID ? MissionID : missionId);
		}

		/// <summary>
		/// A level's data at a difficulty (the current level's and difficulty's when none is named:
		/// "unassigned", null); null when the level has no such difficulty.
		/// </summary>
		public DifficultyVO GetDifficulty(LevelType? levelType = null, string scenarioId = UNASSIGNED_ID, string missionId = UNASSIGNED_ID, Difficulty? difficulty = null)
		{
			Difficulty wanted = difficulty ?? Difficulty;
			LevelDifficultyData data = GetLevelData(levelType, scenarioId, missionId)?.Difficulties.FirstOrDefault(x => x.Level == wanted);
			return data == null ? null : new DifficultyVO { Level = data.Level, Capacity = data.Capacity, EnergyId = data.EnergyId, EnergyQty = data.EnergyQty, SpeedStonesQty = data.SpeedStonesQty };
		}

		/// <summary>
		/// A level's name as the result screens show it: its scenario and mission ("2-5").
		/// </summary>
		public string GetMissionName(LevelType? levelType = null, string scenarioId = UNASSIGNED_ID, string missionId = UNASSIGNED_ID)
		{
			return (scenarioId == UNASSIGNED_ID ? ScenarioID : scenarioId) + "-" + (missionId == UNASSIGNED_ID ? MissionID : missionId);
		}

		/// <summary>
		/// The string id of the defeat screen's tip for the last level played with its team (the
		/// profile's failure hints: team not full, not geared, elements, ...).
		/// </summary>
		public string GetFailureHint()
		{
			return Profile?.GetFailureHint(GetLevelData(null, UNASSIGNED_ID, UNASSIGNED_ID), Difficulty, _lastStart?.CurrentTeamUniqueIDs);
		}

		/// <summary>
		/// Whether a mode lets the player take a friend's lent champion (the current mode's when null).
		/// </summary>
		public bool IsFriendRepAllowed(LevelType? levelType = null)
		{
			return Profile?.CanHaveChampionLending(levelType ?? LevelType) ?? false;
		}

		/// <summary>
		/// What each of the player's champions did in the last fight (damage, heal, buffs), keyed
		/// by the champion as the inventory shows it (a preview when the player does not own it).
		/// </summary>
		public Dictionary<ChampionVO, BattleReportComponent.ChampionReport> GetBattleReport()
		{
			var result = new Dictionary<ChampionVO, BattleReportComponent.ChampionReport>();
			BattleReportComponent report = Stage.World.EnumerateActiveComponents<BattleReportComponent>().FirstOrDefault();
			InventoryBridge inventory = Root.GetBridge<InventoryBridge>();
			if (report == null || inventory == null)
				return result;
			foreach (KeyValuePair<CharacterSpawnInfo, BattleReportComponent.ChampionReport> pair in report.ChampionReports)
			{
				ChampionVO champion = inventory.GetChampionFromUniqueID(pair.Key.UniqueID) ?? inventory.GetPreviewChampion(pair.Key.HeroID);
				if (champion != null && !result.ContainsKey(champion))
					result.Add(champion, pair.Value);
			}
			return result;
		}
	}
}
