using System.Linq;

namespace Game
{
	// What an item of the offline store gives (the ads' rewards read their amounts there).
	public partial class GameCrmComponent
	{
		// The quantity that the offline store's item gives; 0 when the CRM lists no such item.
		public int GetOfflineQuantity(string entryId)
		{
			return GetOfflineStoreItem(entryId)?.BundleItems.Sum(x => x.Quantity) ?? 0;
		}
	}
}
