using System.Collections.Generic;

namespace Game
{
	public partial class LevelDifficultyData
	{
		// The tables of the missions' database that the level's row names (comma separated): a
		// clear draws one reward from each of its loot tables, and the enemy team is a row a
		// champion of its loadout table.
		public string LootTableNames { get; set; }

		public string LoadoutTable { get; set; }

		public List<LootTable> LootTables { get; set; } = new List<LootTable>();

		public List<LevelLoadoutData> Loadouts { get; set; } = new List<LevelLoadoutData>();
	}
}
