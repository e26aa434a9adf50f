using System;

namespace Game
{
	/// <summary>
	/// A level at one difficulty: the energy it costs, the speed stones a quick play takes, the
	/// heroes it takes and the cooldown (in seconds) before it may be played again.
	/// </summary>
	public partial class LevelDifficultyData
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

		public void GetRandomLootData(MissionComponent missionComponent)
		{
			RandomLootData = missionComponent?.GetRandomLootData(RandomLootDataTable);
		}
	}
}
