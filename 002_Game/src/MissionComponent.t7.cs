using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	public partial class MissionComponent
	{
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
		}
	}
}
