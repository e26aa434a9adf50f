namespace Game
{
	/// <summary>
	/// A level's bonus loot chances (0 to 1): that a goblin or a chest appears, and what they
	/// drop (a potion or gems).
	/// </summary>
	public class RandomLootData
	{
		public float ProbabilityToSpawnGoblin { get; set; }
		public float ProbabilityToDropPotionOnGoblinDeath { get; set; }
		public float ProbabilityToDropGemsOnGoblinDeath { get; set; }
		public float ProbabilityToSpawnChest { get; set; }
		public float ProbabilityToDropPotionOnChestOpen { get; set; }
		public float ProbabilityToDropGemsOnChestOpen { get; set; }
		// The part of the mission's gold that a goblin, a chest or the destructibles hold.
		public float PercentageOfGoldRewardInGoblin { get; set; }
		public float PercentageOfGoldRewardInChest { get; set; }
		public float PercentageOfGoldRewardInDestructibles { get; set; }
		// The gems a goblin or a chest drops, from the minimum to the maximum included.
		public int MinimumNumberOfGemsInGoblin { get; set; }
		public int MaximumNumberOfGemsInGoblin { get; set; }
		public int MinimumNumberOfGemsInChest { get; set; }
		public int MaximumNumberOfGemsInChest { get; set; }
	}
}
