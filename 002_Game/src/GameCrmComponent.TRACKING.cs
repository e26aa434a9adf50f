using System.Globalization;
using System.Linq;

namespace Game
{
	// What the game's tracking reads of the CRM: an offline store item's price, the price and
	// quantity that a discount replaced (the item's settings), and whether ads multiply rewards.
	public partial class GameCrmComponent
	{
		// The price of the item's first billing method; 0 when the CRM lists no such item.
		public float GetOfflinePrice(string entryId)
		{
			return (float)(GetOfflineStoreItem(entryId)?.BillingMethods.FirstOrDefault()?.ItemPrices.FirstOrDefault()?.Price ?? 0d);
		}

		// The price before the discount, or null when the item replaced none.
		public float? GetOfflineReplacedPrice(string entryId)
		{
			return float.TryParse(FindItemKey(GetOfflineStoreItem(entryId), "replaced_price"), NumberStyles.Float, CultureInfo.InvariantCulture, out float price) ? price : (float?)null;
		}

		// The quantity before the bonus, or 0 when the item replaced none.
		public float GetOfflineReplacedQuantity(string entryId)
		{
			return float.TryParse(FindItemKey(GetOfflineStoreItem(entryId), "replaced_quantity"), NumberStyles.Float, CultureInfo.InvariantCulture, out float quantity) ? quantity : 0f;
		}

		public bool IsAdRewardMultiplierActive() => GetParameter(nameof(IsAdRewardMultiplierActive), false);
	}
}
