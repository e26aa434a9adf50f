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
			// A rival shows what a clear gives: a reward from each loot table of its first difficulty.
			foreach (RivalData rival in levels.Values.SelectMany(x => x).OfType<RivalData>())
				rival.Rewards = rival.Difficulties[0].LootTables.SelectMany(x => x.LootTableDataList.Take(1))
					.Select(x => new LevelRewardData { Id = x.Id, Amount = x.MaxAmount }).ToList();
		}
	}
}
