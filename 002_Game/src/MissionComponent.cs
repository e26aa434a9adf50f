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
	public class MissionComponent : Component
	{
		// A row of a mode's table: a level at one difficulty.
		class LevelRow : LevelDifficultyData
		{
			public string Scenario { get; set; }
			public string Mission { get; set; }
			public string DifficultyGroup { get; set; }
			public bool IsRepeatable { get; set; }
		}

		readonly DatabaseLoader loader = new DatabaseLoader();

		[FileName("All", "*.xlsx")]
		public string MissionDatabase { get; set; } = "Design/Missions.xlsx";

		public Dictionary<LevelType, List<LevelData>> Levels { get; set; } = new Dictionary<LevelType, List<LevelData>>();

		// The level that the game is starting or playing.
		public LevelDescriptor CurrentLevelDescriptor { get; set; }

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
					.Select(g => new LevelData
					{
						LevelType = type,
						Scenario = g.Key.Scenario,
						Mission = g.Key.Mission,
						DifficultyGroup = g.First().DifficultyGroup,
						IsRepeatable = g.First().IsRepeatable,
						Difficulties = g.OrderBy(x => x.Level).Cast<LevelDifficultyData>().ToList(),
					})
					.ToList();
			}
			Levels = levels;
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

		// The missions of a scenario, by its zero-based index (scenario ids count from 1).
		public int GetNumMissions(LevelType type, int scenarioIndex)
		{
			string scenario = (scenarioIndex + 1).ToString();
			return GetList(type).Count(x => x.Scenario == scenario);
		}
	}
}
