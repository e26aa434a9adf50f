using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A level at one difficulty: the energy it costs, the speed stones a quick play takes, the
	/// heroes it takes and the cooldown (in seconds) before it may be played again.
	/// </summary>
	public class LevelDifficultyData
	{
		public Difficulty Level { get; set; }

		public string EnergyId { get; set; }

		public int EnergyQty { get; set; }

		public int SpeedStonesQty { get; set; }

		public int Capacity { get; set; }

		public int Cooldown { get; set; }

		public TimeSpan CooldownTimeSpan => TimeSpan.FromSeconds(Cooldown);

		// The table of the missions' database that holds the level's bonus loot chances; they are
		// read the first time they are needed.
		public string RandomLootDataTable { get; set; }

		public RandomLootData RandomLootData { get; set; }

		// The tables of the missions' database that the level's row names (comma separated): a
		// clear draws one reward from each of its loot tables, and the enemy team is a row a
		// champion of its loadout table.
		public string LootTableNames { get; set; }

		public string LoadoutTable { get; set; }

		public List<LootTable> LootTables { get; set; } = new List<LootTable>();

		public List<LevelLoadoutData> Loadouts { get; set; } = new List<LevelLoadoutData>();

		public void GetRandomLootData(MissionComponent missionComponent)
		{
			RandomLootData = missionComponent?.GetRandomLootData(RandomLootDataTable);
		}
	}
}
