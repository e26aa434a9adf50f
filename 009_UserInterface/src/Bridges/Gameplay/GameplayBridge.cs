using Game;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UserInterface.Bridges.Lore;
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

		/// <summary>
		/// The days the debug menu moved the calendar by (its day buttons show the day it gives).
		/// </summary>
		public int DebugDay { get; set; }

		/// <summary>
		/// The co-op team as the champion selection last showed it, and the index of its leader.
		/// </summary>
		public static List<ChampionVO> LeaderTeam { get; private set; } = new List<ChampionVO>();

		public static int LeaderIndex { get; private set; } = UNASSIGNED_INDEX;

		// The modes whose unlock the player has seen (invented key of the UI's local history).
		private const string KEY_MODE_UNLOCK_EXPOSED = "HISTORY.MODE_UNLOCK_EXPOSED";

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

		// The client's start: the profile checks it, asks the server's side and switches level.
		private Task StartTask(StartMissionArgs args, Action<StartMissionResult> callback)
		{
			_lastStart = args;
			LevelDescriptor level = args.LevelDesc;
			return Profile.StartLevel(Stage.World.CancellationToken, level.Difficulty, args.selectedFriend, callback, level.LevelType, level.Scenario, level.Mission,
				args.CurrentTeamUniqueIDs, args.UseSpeedStone, args.LeaderTraitIdx, args.Redirection, args.IsFake, args.IsAutoReplay);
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
					mission.Difficulties.Add(new DifficultyVO { Level = difficulty.Level, Capacity = difficulty.Capacity, EnergyId = difficulty.EnergyId, EnergyQty = difficulty.EnergyQty, SpeedStonesQty = difficulty.SpeedStonesQty, LoadoutVO = GetEnemyLoadout(levelType, scenarioId, missionId, difficulty.Level) });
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
			return data == null ? null : new DifficultyVO { Level = data.Level, Capacity = data.Capacity, EnergyId = data.EnergyId, EnergyQty = data.EnergyQty, SpeedStonesQty = data.SpeedStonesQty, LoadoutVO = GetEnemyLoadout(levelType, scenarioId, missionId, wanted) };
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

		private MissionComponent Missions => Stage.World.GetGlobalComponent<MissionComponent>();

		/// <summary>
		/// The mission being prepared, at the current difficulty.
		/// </summary>
		public MissionVO GetMission()
		{
			return GetScenario(LevelType, ScenarioID).Missions.FirstOrDefault(x => x.Mission == MissionID);
		}

		/// <summary>
		/// The string id of the current mode's title, the team selection's ("menu.arena_title").
		/// </summary>
		public string GetMenuTitleStrId()
		{
			return "menu." + LevelType.ToString().ToLowerInvariant() + "_title";
		}

		/// <summary>
		/// The current level's name: its scenario's string id (the level data names none: empty,
		/// and the pause pop-up shows its own title).
		/// </summary>
		public string GetScenarioName()
		{
			return ScenarioID == UNASSIGNED_ID ? string.Empty : GetScenario(LevelType, ScenarioID).ScenarioNameStrID ?? string.Empty;
		}

		/// <summary>
		/// The string id of a loading hint's text, drawn among the hints of the lore tables.
		/// </summary>
		public string GetTip()
		{
			LoadingHintsBridge hints = Root.GetBridge<LoadingHintsBridge>();
			int count = hints?.DebugGetLoadingHintCount() ?? 0;
			return count == 0 ? string.Empty : hints.DebugGetLoadingHintFromIndex(new Random().Next(count))?.Texts.FirstOrDefault() ?? string.Empty;
		}

		public bool IsMissionUnlocked(LevelType levelType, string scenarioId, string missionId, Difficulty difficulty)
		{
			return Profile?.IsMissionUnlocked(levelType, scenarioId, missionId, difficulty) ?? false;
		}

		/// <summary>
		/// Whether every mission of a scenario is cleared at a difficulty (the current one when none).
		/// </summary>
		public bool IsScenarioCleared(LevelType levelType, string scenarioId, Difficulty? difficulty = null)
		{
			int index;
			return int.TryParse(scenarioId, out index) && (Profile?.IsScenarioCleared(levelType, Profile.IsTutorialScenario(scenarioId) ? 0 : index - 1, difficulty ?? Difficulty) ?? false);
		}

		/// <summary>
		/// The scenarios of the dungeons open today ("1", "2", ...), all of them when the
		/// developers' progression is unlocked and asked for.
		/// </summary>
		public List<string> GetActiveDungeonScenarioIDs(bool includeDebug = false)
		{
			if (Missions == null || Profile == null)
				return new List<string>();
			if (includeDebug && Profile.DebugProgressionUnlocked)
				return Missions.GetList(LevelType.Dungeon).Select(x => x.Scenario).Distinct().ToList();
			return Missions.GetTodayActiveDungeonScenario(Profile).Select(x => x.ToString()).ToList();
		}

		/// <summary>
		/// What a level may drop at a difficulty (the current one when none): its loot tables'
		/// entries, by kind (champions, gear sets, essences, speed stones, energies, gold and the
		/// other currencies). An empty mission id stands for the scenario's first.
		/// </summary>
		public DropTableVO GetDropTableInfo(LevelType levelType, string scenarioId, string missionId = "", Difficulty? difficulty = null)
		{
			var vo = new DropTableVO();
			List<LevelData> levels = Missions?.GetList(levelType).Where(x => x.Scenario == scenarioId && (string.IsNullOrEmpty(missionId) || x.Mission == missionId)).ToList() ?? new List<LevelData>();
			Difficulty wanted = difficulty ?? Difficulty;
			InventoryBridge inventory = Root.GetBridge<InventoryBridge>();
			MetaComponent meta = Stage.World.GetGlobalComponent<MetaComponent>();
			var ids = levels.SelectMany(x => x.Difficulties.Where(d => d.Level == wanted)).SelectMany(x => x.LootTables)
				.SelectMany(x => x.LootTableDataList).Select(x => x.Id).Where(x => !string.IsNullOrEmpty(x)).Distinct();
			foreach (string id in ids)
			{
				GearSetData.Type gearSet;
				ChampionVO champion = Stage.World.GetGameDatabase().GetHeroData(id) == null ? null : inventory?.GetPreviewChampion(id);
				if (champion != null)
					vo.ChampionList.Add(champion);
				else if (Enum.TryParse(id, out gearSet))
					vo.GearSetList.Add(new GearSetVO { GearSetType = gearSet });
				else if (Profile != null && Profile.IsEnergy(id))
					vo.EnergyList.Add(id);
				else
				{
					Currency.Type? category = meta?.GetCurrency(id)?.Category;
					if (category == Currency.Type.Essence)
						vo.EssenceList.Add(id);
					else if (category == Currency.Type.SpeedStone || category == Currency.Type.SpeedShard)
						vo.StoneList.Add(id);
					else if (category == Currency.Type.Soft)
						vo.GoldList.Add(id);
					else
						vo.CurrencyList.Add(id);
				}
			}
			return vo;
		}

		private static List<string> GetExposed(string key)
		{
			return LocalStorageManager.GetData<List<string>>(key, new List<string>());
		}

		private static void SetExposed(string key, string value)
		{
			List<string> exposed = GetExposed(key);
			if (exposed.Contains(value))
				return;
			exposed.Add(value);
			LocalStorageManager.SetData(key, exposed);
			LocalStorageManager.Save();
		}

		public bool IsDifficulyExposed(LevelType levelType, string scenarioId, Difficulty difficulty)
		{
			return GetExposed(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_DIFFICULTY).Contains(levelType + "_" + scenarioId + "_" + difficulty);
		}

		/// <summary>
		/// Records that the player saw a scenario's difficulty (its red dot goes).
		/// </summary>
		public void SetDifficulyExposed(LevelType levelType, string scenarioId, Difficulty difficulty)
		{
			SetExposed(LocalStorageManager.KEY_SOLO_EXPOSED_SCENARIO_DIFFICULTY, levelType + "_" + scenarioId + "_" + difficulty);
		}

		/// <summary>
		/// Whether a scenario's difficulty is open to the player and not cleared yet.
		/// </summary>
		public bool IsNewDifficulty(LevelType levelType, string scenarioId, Difficulty difficulty)
		{
			return IsMissionUnlocked(levelType, scenarioId, "1", difficulty) && !IsScenarioCleared(levelType, scenarioId, difficulty);
		}

		/// <summary>
		/// Records that the player saw a scenario's drops.
		/// </summary>
		public void SetLootTableExposed(LevelType levelType, string scenarioId)
		{
			SetExposed(LocalStorageManager.KEY_SOLO_EXPOSED_LOOT_TABLE, levelType + "_" + scenarioId);
		}

		// Today's key of a daily content: the server's date.
		private string Today => (Profile?.GetServerTime() ?? DateTime.UtcNow).ToString("yyyy-MM-dd");

		/// <summary>
		/// Whether a dungeon opened today that the player has not looked at (the dungeon screen
		/// records it under today's date).
		/// </summary>
		public bool HasNewDailyDungeon()
		{
			List<string> exposed = GetExposed(LocalStorageManager.KEY_SOLO_EXPOSED_DAILY_DUNGEON);
			return GetActiveDungeonScenarioIDs().Any(x => !exposed.Contains(Today + "_" + x));
		}

		/// <summary>
		/// Whether this month's tower season is one the player has not looked at.
		/// </summary>
		public bool HasNewMonthlyTower()
		{
			DateTime end = Profile?.TowerSeasonEnd ?? DateTime.MinValue;
			return end > (Profile?.GetServerTime() ?? DateTime.UtcNow) && !GetExposed(LocalStorageManager.KEY_SOLO_EXPOSED_MONTHLY_TOWER).Contains(end.ToString("yyyy-MM"));
		}

		/// <summary>
		/// Whether a mode is open and the player has not yet looked at it since.
		/// </summary>
		public bool IsModeUnlockable(LevelType levelType)
		{
			return IsModeUnlocked(levelType) && !GetExposed(KEY_MODE_UNLOCK_EXPOSED).Contains(levelType.ToString());
		}

		/// <summary>
		/// Records that the player looked at a mode (and at an item of it, when named) since it opened.
		/// </summary>
		public void ClearUnlockable(LevelType levelType, string id)
		{
			SetExposed(KEY_MODE_UNLOCK_EXPOSED, string.IsNullOrEmpty(id) ? levelType.ToString() : levelType + "_" + id);
		}

		/// <summary>
		/// How many things of a mode wait for the player: the mode newly open, today's new dungeons,
		/// a new tower season, a co-op boss not seen yet.
		/// </summary>
		public int GetGameModeRedDots(LevelType levelType)
		{
			int count = IsModeUnlockable(levelType) ? 1 : 0;
			if (!IsModeUnlocked(levelType))
				return count;
			if (levelType == LevelType.Dungeon && HasNewDailyDungeon())
				count++;
			if (levelType == LevelType.Tower && HasNewMonthlyTower())
				count++;
			if (levelType == LevelType.Coop)
			{
				TimeLimitedCOOPBossEvent coop = Profile?.GetActiveCOOPBossEvent();
				if (coop != null && LocalStorageManager.GetData<string>(LocalStorageManager.KEY_COOP_BOSS_EXPOSED, string.Empty) != coop.Id + "_" + coop.Revision)
					count++;
			}
			return count;
		}

		/// <summary>
		/// What is left of a mode's season: the arena's season, the MOBA's running event, the
		/// tower's month; zero when none runs.
		/// </summary>
		public Ixtarex.Engine.Time GetModeRemainedSeasonTimer(LevelType levelType)
		{
			if (Profile == null)
				return Ixtarex.Engine.Time.FromSeconds(0);
			DateTime end = levelType == LevelType.Arena ? Profile.GetCurrentSeasonEndDate()
				: levelType == LevelType.Moba ? Profile.GetActiveMobaEventEndDate()
				: levelType == LevelType.Tower ? Profile.TowerSeasonEnd : DateTime.MinValue;
			double seconds = end == DateTime.MaxValue ? 0 : (end - Profile.GetServerTime()).TotalSeconds;
			return Ixtarex.Engine.Time.FromSeconds((float)Math.Max(0, seconds));
		}

		/// <summary>
		/// Makes the next champion of the team with a leader skill its leader; the callback gets
		/// its index (-1: no champion of the team has one).
		/// </summary>
		public void ChooseLeaderFromLoadout(IList<ChampionVO> team, int currentIndex, Action<int> callback)
		{
			int count = team?.Count ?? 0;
			for (int i = 1; i <= count; i++)
			{
				int index = (Math.Max(currentIndex, -1) + i) % count;
				if (team[index] != null && team[index].HasLeaderSkill)
				{
					callback?.Invoke(index);
					return;
				}
			}
			callback?.Invoke(UNASSIGNED_INDEX);
		}

		/// <summary>
		/// Keeps the co-op team and its leader as the champion selection shows them.
		/// </summary>
		public void UpdateLeaderSelection(List<ChampionVO> team, int leaderIndex)
		{
			LeaderTeam = team ?? new List<ChampionVO>();
			LeaderIndex = leaderIndex;
		}

		/// <summary>
		/// Starts an arena fight against an opponent (a revenge when asked); the profile keeps
		/// whom it fights for the fight's end.
		/// </summary>
		public void PlayArenaLevel(Action<StartMissionResult> callback, List<int> loadout, string opponentId, int leaderIndex, string repFriendId, bool isRevenge, int revengeId)
		{
			MoreAsync.FireAndForgetTask(StartArenaTask(callback, loadout, opponentId, leaderIndex, repFriendId, isRevenge, revengeId));
		}

		private async Task StartArenaTask(Action<StartMissionResult> callback, List<int> loadout, string opponentId, int leaderIndex, string repFriendId, bool isRevenge, int revengeId)
		{
			var args = new StartMissionArgs
			{
				LevelDesc = new LevelDescriptor { LevelType = LevelType.Arena, Scenario = ScenarioID, Mission = MissionID, Difficulty = Difficulty },
				CurrentTeamUniqueIDs = loadout ?? new List<int>(),
				selectedFriend = repFriendId,
				LeaderTraitIdx = leaderIndex,
			};
			await StartTask(args, result =>
			{
				if (Profile.PreMissionState != null && Profile.PreMissionState.LevelType == LevelType.Arena)
				{
					Profile.PreMissionState.SelectedArenaOpponent = opponentId ?? string.Empty;
					Profile.PreMissionState.IsRevenge = isRevenge;
					Profile.PreMissionState.RevengeId = revengeId;
				}
				callback?.Invoke(result);
			});
		}

		/// <summary>
		/// Lets the developers play any mission (or not): turns the profile's unlock over.
		/// </summary>
		public void DebugUnlockMissions(bool isUnlocked, Action<UserInterfaceRequestResponse> callback)
		{
			Profile.DebugProgressionUnlocked = !isUnlocked;
			callback?.Invoke(new UserInterfaceRequestResponse());
		}

		/// <summary>
		/// Ends the current mission as won.
		/// </summary>
		public void DebugBeatLevel(Action<MissionResult> callback)
		{
			MoreAsync.FireAndForgetTask(Profile.EndMission(new EndMissionArgs { Status = MissionResult.Status.Success, TutoFailId = string.Empty }, Stage.World.CancellationToken, callback));
		}

		/// <summary>
		/// Starts the current mission without its fight (the mock action phase plays it).
		/// </summary>
		public void DebugFakePlayLevel(Action<StartMissionResult> callback, List<int> loadout)
		{
			var args = new StartMissionArgs
			{
				LevelDesc = new LevelDescriptor { LevelType = LevelType, Scenario = ScenarioID, Mission = MissionID, Difficulty = Difficulty },
				CurrentTeamUniqueIDs = loadout ?? new List<int>(),
				IsFake = true,
			};
			MoreAsync.FireAndForgetTask(StartTask(args, callback));
		}

		/// <summary>
		/// The levels the developers may load in the sandbox.
		/// </summary>
		public int DebugGetAllLevelCount()
		{
			return Stage.World.GetGameDatabase().DebugLevelList.Count;
		}

		public string DebugGetLevelPath(int index)
		{
			return Stage.World.GetGameDatabase().DebugLevelList.ElementAtOrDefault(index) ?? UNASSIGNED_PATH;
		}

		/// <summary>
		/// Loads a level file in the sandbox, as the current level. The champions chosen (ids) are
		/// not handed on: no level of the game reads a team of ids.
		/// </summary>
		public void StartSandboxLevel(string levelPath, List<string> championLoadout, List<string> enemyLoadout)
		{
			Missions.CurrentLevelDescriptor = new LevelDescriptor { LevelType = LevelType, Scenario = ScenarioID, Mission = MissionID, Difficulty = Difficulty };
			MoreAsync.FireAndForgetTask(Stage.World.LoadLevelFromFile(levelPath, Stage.World.CancellationToken));
		}

		/// <summary>
		/// Moves the player's progress in a mode to a mission (indexes from 0; -1: before the
		/// scenario's first): the missions before it are completed.
		/// </summary>
		public void DebugSkipProgression(Action<bool> callback, LevelType levelType, int scenarioIndex, int missionIndex, Difficulty difficulty)
		{
			try
			{
				Profile.UnlockMode(levelType);
				AllScenarios all = Profile.Scenarios[levelType.ToString()];
				for (int scenario = 0; scenario <= scenarioIndex; scenario++)
				{
					int count = Profile.GetNumMissions(levelType, scenario);
					all.UnlockScenario(count, scenario, false, difficulty, false);
					int cleared = scenario < scenarioIndex ? count : missionIndex;
					for (int mission = 0; mission < cleared; mission++)
						all.ClearMission(scenario, difficulty, mission, DateTime.MinValue);
				}
				callback?.Invoke(true);
			}
			catch (InvalidOperationException)
			{
				callback?.Invoke(false);
			}
		}
	}
}
