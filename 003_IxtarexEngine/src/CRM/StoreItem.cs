using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// An item of a store that the CRM config lists: what it gives (its bundle), how it is paid,
	/// the shop tab it shows in and the game's own settings of it, by key.
	/// </summary>
	public class StoreItem
	{
		public string EntryId { get; set; }

		public string Name { get; set; }

		public bool Hidden { get; set; }

		public string Tab { get; set; }

		public List<BundleItem> BundleItems { get; set; } = new List<BundleItem>();

		public List<BillingMethod> BillingMethods { get; set; } = new List<BillingMethod>();

		public Dictionary<string, string> Keys { get; set; } = new Dictionary<string, string>();
	}

	/// <summary>
	/// An item of the app store's catalog, bought with real money.
	/// </summary>
	public class IapStoreItem : StoreItem
	{
	}

	/// <summary>
	/// An item of the game's own store, bought with the game's currencies.
	/// </summary>
	public class OfflineStoreItem : StoreItem
	{
	}

	public class BundleItem
	{
		public string Item { get; set; }

		public int Quantity { get; set; }
	}

	public class BillingMethod
	{
		public string ContentId { get; set; }

		public List<ItemPrice> ItemPrices { get; set; } = new List<ItemPrice>();
	}

	public class ItemPrice
	{
		public string Currency { get; set; }

		public double Price { get; set; }
	}

	/// <summary>
	/// The items of one store of the CRM config.
	/// </summary>
	public class Store<T> where T : StoreItem
	{
		public List<T> Items { get; set; } = new List<T>();
	}
}
