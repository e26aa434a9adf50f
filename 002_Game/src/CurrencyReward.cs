namespace Game
{
	/// <summary>
	/// A reward of a currency or item, with how it was looted for tracking.
	/// </summary>
	public partial class CurrencyReward : LevelRewardData, TrackableCurrency
	{
		public CurrencyReward()
		{
		}

		// isTracked: whether the tracking already counted the reward (a copy shown again is not counted).
		public CurrencyReward(string id, int amount, Tracking.IncomeSource source, bool isTracked = false)
		{
			Id = id;
			Amount = amount;
			Source = source;
			IsTracked = isTracked;
		}

		// The tracking's code of the currency: the one set, else the main currencies' own.
		public Tracking.Currency CurrencyId
		{
			get { return currencyId != Tracking.Currency.undefined || Id == null || !TrackingCodes.TryGetValue(Id, out Tracking.Currency code) ? currencyId : code; }
			set { currencyId = value; }
		}

		Tracking.Currency currencyId;

		static readonly System.Collections.Generic.Dictionary<string, Tracking.Currency> TrackingCodes = new System.Collections.Generic.Dictionary<string, Tracking.Currency>
		{
			{ Currency.Type.Hard.ToString(), Tracking.Currency.HARD_CURRENCY },
			{ Currency.Type.Soft.ToString(), Tracking.Currency.SOFT_CURRENCY_1 },
			{ Currency.Type.Pvp.ToString(), Tracking.Currency.SOFT_CURRENCY_3 },
		};

		public bool IsCurrency => true;

		public Tracking.ItemName ItemName { get; set; }

		public RandomLootType TypeLoot { get; set; }

		public bool IsKillOrOpen { get; set; }

		public bool IsDestructibleLoot { get; set; }
	}
}
