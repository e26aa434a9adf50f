using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Game.Util;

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
					.Select(name => LoadLootTable(database, name.Trim()))
					.ToList();
				Database.Table table;
				difficulty.Loadouts = !string.IsNullOrEmpty(difficulty.LoadoutTable) && database.Tables.TryGetValue(difficulty.LoadoutTable, out table)
					? table.Rows.Select(r => (LevelLoadoutData)Database.LoadRow(table, r, typeof(LevelLoadoutData))).ToList()
					: new List<LevelLoadoutData>();
				difficulty.Loadouts.ForEach(x => x.aWorld = World);
			}
		}

		// A loot table of the missions' database; empty when the database has none by that name.
		static LootTable LoadLootTable(Database database, string name)
		{
			var lootTable = new LootTable { LootTableName = name };
			Database.Table table;
			if (database.Tables.TryGetValue(name, out table))
				lootTable.LootTableDataList = TableLoader.LoadTable<LootTableDataListCollection<LootTableData>>(table).ToList();
			return lootTable;
		}
	}
}
