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
	}
}
