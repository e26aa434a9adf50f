namespace Game
{
	/// <summary>
	/// A reward of a currency or item, with how it was looted for tracking.
	/// </summary>
	public partial class CurrencyReward : LevelRewardData
	{
		public CurrencyReward()
		{
		}

		public CurrencyReward(string id, int amount, Tracking.IncomeSource source)
		{
			Id = id;
			Amount = amount;
			Source = source;
		}

		public Tracking.Currency CurrencyId { get; set; }

		public Tracking.ItemName ItemName { get; set; }

		public RandomLootType TypeLoot { get; set; }

		public bool IsKillOrOpen { get; set; }

		public bool IsDestructibleLoot { get; set; }
	}
}
