using System.Collections.Generic;

namespace Game
{
	// What the game's tracking reads of a bought shop item: where it came from, and the kinds that
	// give currencies (with their bonus amounts by currency key) or refill an energy.
	public partial class ShopItem
	{
		public TrackingSource Source { get; set; }
	}

	public class CurrencyShopItem : ShopItem
	{
		public Dictionary<string, int> Bonus { get; } = new Dictionary<string, int>();

		public Tracking.Currency CurrencyId { get; set; }

		public Tracking.ItemName ItemName { get; set; }
	}

	public class RefillEnergyItem : ShopItem
	{
		public Tracking.Currency CurrencyId { get; set; }
	}
}
