namespace Game
{
	/// <summary>
	/// A reward of a currency or item, with how it was looted for tracking.
	/// </summary>
	public class CurrencyReward : LevelRewardData
	{
		public Tracking.Currency CurrencyId { get; set; }

		public Tracking.ItemName ItemName { get; set; }

		public RandomLootType TypeLoot { get; set; }

		public bool IsKillOrOpen { get; set; }

		public bool IsDestructibleLoot { get; set; }
	}
}
