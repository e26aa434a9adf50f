using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Util;

namespace Game
{
	/// <summary>
	/// The game modes' levels of the design tables (a table a mode, named by the mode, with a
	/// row a level and difficulty), and the level being played.
	/// </summary>
	public partial class MissionComponent : Component
	{
		// The missions' database table of the co-op currencies' limits, a row a difficulty and currency.
		public const string CoopCurrencyLimitsTable = "CoopCurrencyLimits";

		// The levels of the dungeons' and champion events' tables by dungeon name; which of them
		// are played, and in which place, follows what is open.
		Dictionary<string, List<LevelData>> dungeonLevels = new Dictionary<string, List<LevelData>>();
		Dictionary<string, List<LevelData>> championEventLevels = new Dictionary<string, List<LevelData>>();
		readonly List<DungeonEnabledData> dungeons = new List<DungeonEnabledData>();
		readonly List<DungeonEnabledData> championEvents = new List<DungeonEnabledData>();

		readonly DatabaseLoader loader = new DatabaseLoader();

		[FileName("All", "*.xlsx")]
		public string MissionDatabase { get; set; } = "Design/Missions.xlsx";

		public Dictionary<LevelType, List<LevelData>> Levels { get; set; } = new Dictionary<LevelType, List<LevelData>>();

		// The level that the game is starting or playing.
		public LevelDescriptor CurrentLevelDescriptor { get; set; }

		// The rewards of the mission last ended (a watched ad may give some of them again).
		public List<LevelRewardData> Rewards { get; set; }

		protected override void OnCreate()
		{
			base.OnCreate();
			loader.TablesChanged += OnMissionDatabaseChanged;
			loader.LoadAsync(MissionDatabase, World, true);
		}

		protected override void OnDestroy()
		{
			loader.Dispose();
			base.OnDestroy();
		}

		void OnMissionDatabaseChanged(Database database)
		{
			var levels = new Dictionary<LevelType, List<LevelData>>();
			foreach (LevelType type in Enum.GetValues(typeof(LevelType)))
			{
				Database.Table table;
				if (!database.Tables.TryGetValue(type.ToString(), out table))
					continue;
				levels[type] = table.Rows
					.Select(r => (LevelRow)Database.LoadRow(table, r, typeof(LevelRow)))
					.GroupBy(x => new { x.Scenario, x.Mission })
					.Select(g => Make(type, g.Key.Scenario, g.Key.Mission, g.ToList()))
					.ToList();
			}
			// The dungeons' and champion events' tables name their dungeon in the Scenario column.
			dungeonLevels = GetList(levels, LevelType.Dungeon).GroupBy(x => x.Scenario).ToDictionary(g => g.Key, g => g.ToList());
			championEventLevels = GetList(levels, LevelType.ChampionEvent).GroupBy(x => x.Scenario).ToDictionary(g => g.Key, g => g.ToList());
			Levels = levels;
			OnLevelsLoaded(database, levels);
			RegenerateDungeons();
			RegenerateChampionEvents();
		}

		// What the levels' rows name in other tables of the database (their loot, their enemies).
		partial void OnLevelsLoaded(Database database, Dictionary<LevelType, List<LevelData>> levels);

		partial void OnLevelsLoaded(Database database, Dictionary<LevelType, List<LevelData>> levels)
		{
			foreach (LevelDifficultyData difficulty in levels.Values.SelectMany(x => x).SelectMany(x => x.Difficulties))
			{
				difficulty.LootTables = (difficulty.LootTableNames ?? string.Empty)
					.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
					.Select(name => new LootTable(name.Trim()))
					.ToList();
				// A name that the database has no table of leaves its table empty.
				difficulty.LootTables.ForEach(x => x.BuildFromDatabaseTable(database));
				Database.Table table;
				difficulty.Loadouts = !string.IsNullOrEmpty(difficulty.LoadoutTable) && database.Tables.TryGetValue(difficulty.LoadoutTable, out table)
					? table.Rows.Select(r => (LevelLoadoutData)Database.LoadRow(table, r, typeof(LevelLoadoutData))).ToList()
					: new List<LevelLoadoutData>();
				difficulty.Loadouts.ForEach(x => x.aWorld = World);
			}
			// A rival shows what a clear gives: a reward from each loot table of its first difficulty.
			foreach (RivalData rival in levels.Values.SelectMany(x => x).OfType<RivalData>())
				rival.Rewards = rival.Difficulties[0].LootTables.SelectMany(x => x.LootTableDataList.Take(1))
					.Select(x => new LevelRewardData { Id = x.Id, Amount = x.MaxAmount }).ToList();
		}

		static LevelData Make(LevelType type, string scenario, string mission, List<LevelRow> rows)
		{
			LevelData level = type == LevelType.Dungeon ? new DungeonData { DungeonName = scenario }
				: type == LevelType.ChampionEvent ? new ChampionEventData { DungeonName = scenario }
				: type == LevelType.Rivals ? new RivalData { Avatar = rows[0].Avatar, NameStrId = rows[0].NameStrId, Level = rows[0].RivalLevel }
				: new LevelData();
			level.LevelType = type;
			level.Scenario = scenario;
			level.Mission = mission;
			level.DifficultyGroup = rows[0].DifficultyGroup;
			level.IsRepeatable = rows[0].IsRepeatable;
			level.PlayerLevel = rows[0].PlayerLevel;
			level.LevelFile = rows[0].LevelFile;
			level.Difficulties = rows.OrderBy(x => x.Level).Cast<LevelDifficultyData>().ToList();
			return level;
		}

		static List<LevelData> GetList(Dictionary<LevelType, List<LevelData>> levels, LevelType type)
		{
			List<LevelData> list;
			return levels.TryGetValue(type, out list) ? list : new List<LevelData>();
		}

		// The open dungeons' levels, each dungeon's scenario being its place (from 1) among them.
		void RegenerateDungeons()
		{
			Levels[LevelType.Dungeon] = Regenerate(LevelType.Dungeon, dungeons, dungeonLevels);
		}

		void RegenerateChampionEvents()
		{
			Levels[LevelType.ChampionEvent] = Regenerate(LevelType.ChampionEvent, championEvents, championEventLevels);
		}

		static List<LevelData> Regenerate(LevelType type, List<DungeonEnabledData> open, Dictionary<string, List<LevelData>> byName)
		{
			var list = new List<LevelData>();
			for (int i = 0; i < open.Count; i++)
			{
				List<LevelData> levels;
				if (!byName.TryGetValue(open[i].Scenario ?? string.Empty, out levels))
					continue;
				foreach (var level in levels)
				{
					var copy = Make(type, (i + 1).ToString(), level.Mission, level.Difficulties.Cast<LevelRow>().ToList());
					if (copy is DungeonData)
						((DungeonData)copy).DungeonName = open[i].Scenario;
					else if (copy is ChampionEventData)
						((ChampionEventData)copy).DungeonName = open[i].Scenario;
					list.Add(copy);
				}
			}
			return list;
		}

		// Opens a dungeon; one already open by that name takes the new data (a live event's).
		public void AddDungeonEnabledDayData(DungeonEnabledData data)
		{
			Add(dungeons, data);
			RegenerateDungeons();
		}

		public void AddChampionEventEnabledDayData(DungeonEnabledData data)
		{
			Add(championEvents, data);
			RegenerateChampionEvents();
		}

		static void Add(List<DungeonEnabledData> open, DungeonEnabledData data)
		{
			int index = open.FindIndex(x => x.Scenario == data.Scenario);
			if (index >= 0)
				open[index] = data;
			else
				open.Add(data);
		}

		public void RemoveAllDungeons()
		{
			dungeons.Clear();
			RegenerateDungeons();
		}

		public void RemoveAllChampionEvents()
		{
			championEvents.Clear();
			RegenerateChampionEvents();
		}

		// Opens every dungeon of the tables, every day.
		public void AddAllDungeons()
		{
			foreach (var name in dungeonLevels.Keys)
				Add(dungeons, new DungeonEnabledData(name));
			RegenerateDungeons();
		}

		// Opens every champion event of the tables on a day of the week.
		public void AddAllChampionEvents(DayOfWeek day)
		{
			foreach (var name in championEventLevels.Keys)
				Add(championEvents, new DungeonEnabledData(name) { EnabledDays = new List<DayOfWeek> { day } });
			RegenerateChampionEvents();
		}

		// The dungeon's place (from 1) among the open ones; null when it is not open.
		public int? GetDungeonScenarioIndex(string dungeonName)
		{
			int index = dungeons.FindIndex(x => x.Scenario == dungeonName);
			return index < 0 ? null : index + 1;
		}

		public string GetDungeonScenario(string dungeonName)
		{
			return GetDungeonScenarioIndex(dungeonName)?.ToString();
		}

		public DungeonData GetDungeon(string scenario)
		{
			return GetList(LevelType.Dungeon).OfType<DungeonData>().FirstOrDefault(x => x.Scenario == scenario);
		}

		/// <summary>
		/// The champion event of that scenario (its place, from 1, among the open ones); null when
		/// none is open there.
		/// </summary>
		public ChampionEventData GetChampionEvent(string scenario)
		{
			return GetList(LevelType.ChampionEvent).OfType<ChampionEventData>().FirstOrDefault(x => x.Scenario == scenario);
		}

		static List<int> ActiveOn(List<DungeonEnabledData> open, DayOfWeek day)
		{
			var active = new List<int>();
			for (int i = 0; i < open.Count; i++)
			{
				if (open[i].IsEnabledOn(day))
					active.Add(i + 1);
			}
			return active;
		}

		// The scenarios of the dungeons open today, by the server's day.
		public List<int> GetTodayActiveDungeonScenario(PlayerProfileComponent profile)
		{
			return ActiveOn(dungeons, profile.GetServerTime().DayOfWeek);
		}

		public List<int> GetTodayActiveChampionEventScenario(PlayerProfileComponent profile)
		{
			return ActiveOn(championEvents, profile.GetServerTime().DayOfWeek);
		}

		// The live event that opened a dungeon ("" and -1 for one that is always there).
		public string GetDungeonSEMId(string dungeonName)
		{
			return dungeons.FirstOrDefault(x => x.Scenario == dungeonName)?.SEMId ?? "";
		}

		public int GetDungeonSEMRevision(string dungeonName)
		{
			return dungeons.FirstOrDefault(x => x.Scenario == dungeonName)?.SEMRevision ?? -1;
		}

		public string GetChampionEventSEMId(string dungeonName)
		{
			return championEvents.FirstOrDefault(x => x.Scenario == dungeonName)?.SEMId ?? "";
		}

		public int GetChampionEventSEMRevision(string dungeonName)
		{
			return championEvents.FirstOrDefault(x => x.Scenario == dungeonName)?.SEMRevision ?? -1;
		}

		// The first row of a table of the missions' database, as bonus loot chances.
		public RandomLootData GetRandomLootData(string tableName)
		{
			Database.Table table;
			var database = loader.Database;
			if (database == null || string.IsNullOrEmpty(tableName) || !database.Tables.TryGetValue(tableName, out table) || table.Rows.Length == 0)
				return null;
			return (RandomLootData)Database.LoadRow(table, table.Rows[0], typeof(RandomLootData));
		}

		public IList<CurrencyLimit> GetCoopCurrencyLimits(Difficulty difficulty)
		{
			Database.Table table;
			var database = loader.Database;
			if (database == null || !database.Tables.TryGetValue(CoopCurrencyLimitsTable, out table))
				return new List<CurrencyLimit>();
			return table.Rows.Select(r => (CurrencyLimit)Database.LoadRow(table, r, typeof(CurrencyLimit))).Where(x => x.Difficulty == difficulty).ToList();
		}

		// A co-op difficulty's limit of a currency (0: none).
		public int GetCoopCurrencyLimit(Difficulty difficulty, string currency)
		{
			return GetCoopCurrencyLimits(difficulty).FirstOrDefault(x => x.Currency == currency)?.Limit ?? 0;
		}

		// The loot tables that a co-op level at a difficulty rewards.
		public List<LootTable> GetCoopReward(Difficulty difficulty)
		{
			return GetList(LevelType.Coop).FirstOrDefault()?.Difficulties.FirstOrDefault(d => d.Level == difficulty)?.LootTables ?? new List<LootTable>();
		}

		// The level to play next: it takes its level file, and becomes the current one.
		public void PlayLevel(ref LevelDescriptor levelDesc)
		{
			var level = GetLevelData(levelDesc.LevelType, levelDesc.Scenario, levelDesc.Mission);
			if (level != null)
				levelDesc.LevelPath = level.LevelFile;
			CurrentLevelDescriptor = levelDesc;
		}

		public List<LevelData> GetList(LevelType type)
		{
			List<LevelData> list;
			return Levels.TryGetValue(type, out list) ? list : new List<LevelData>();
		}

		public LevelData GetLevelData(LevelType type, string scenario, string mission)
		{
			return GetList(type).FirstOrDefault(x => x.Scenario == scenario && x.Mission == mission);
		}

		// A level; at the end of a champion event, the level of the last round its player completed
		// (the event's rounds are its missions), where the event has one.
		public LevelData GetLevelData(LevelType type, string scenario, string mission, bool atCompletedRound, int? completedRounds)
		{
			LevelData round = atCompletedRound && type == LevelType.ChampionEvent && completedRounds > 0 ? GetLevelData(type, scenario, completedRounds.Value.ToString()) : null;
			return round ?? GetLevelData(type, scenario, mission);
		}

		// The missions of a scenario, by its zero-based index (scenario ids count from 1).
		public int GetNumMissions(LevelType type, int scenarioIndex)
		{
			string scenario = (scenarioIndex + 1).ToString();
			return GetList(type).Count(x => x.Scenario == scenario);
		}

		// A row of a mode's table: a level at one difficulty.
		class LevelRow : LevelDifficultyData
		{
			public string Scenario { get; set; }
			public string Mission { get; set; }
			public string DifficultyGroup { get; set; }
			public bool IsRepeatable { get; set; }
			public int PlayerLevel { get; set; }
			public string LevelFile { get; set; }
			// A rival's portrait, name and level (the rivals' table).
			public string Avatar { get; set; }
			public string NameStrId { get; set; }
			public int RivalLevel { get; set; }
		}
	}

	/// <summary>
	/// How much of a currency a co-op difficulty gives at most during one event.
	/// </summary>
	public class CurrencyLimit
	{
		public Difficulty Difficulty { get; set; }
		public string Currency { get; set; }
		public int Limit { get; set; }
	}
}
