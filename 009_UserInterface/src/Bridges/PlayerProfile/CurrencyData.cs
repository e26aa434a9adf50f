using System.Collections.Generic;

namespace UserInterface.Bridges.PlayerProfile
{
	/// <summary>
	/// The currencies' and energies' icons, names, inline text icons, refill packs and event
	/// redirections, by currency id, as PlayerProfileBridge fills them from the game's data.
	/// An id with none gives null.
	/// </summary>
	public static class CurrencyData
	{
		public static Dictionary<string, string> CurrencyPaths { get; set; } = new Dictionary<string, string>();

		public static Dictionary<string, string> ShopCurrencyPaths { get; set; } = new Dictionary<string, string>();

		public static Dictionary<string, string> CurrencyLocIds { get; set; } = new Dictionary<string, string>();

		public static Dictionary<string, string> CurrencyLocIcons { get; set; } = new Dictionary<string, string>();

		// The pack that refills a currency when the player has not enough of it.
		public static Dictionary<string, string> CurrencyNECPackIds { get; set; } = new Dictionary<string, string>();

		public static Dictionary<string, string> EventCurrencyRedirection { get; set; } = new Dictionary<string, string>();

		public static Dictionary<string, string> EventCurrencyNECRedirection { get; set; } = new Dictionary<string, string>();

		static string Get(Dictionary<string, string> values, string id)
		{
			string value;
			return id != null && values != null && values.TryGetValue(id, out value) ? value : null;
		}

		public static string GetCurrencyIconPath(string id) => Get(CurrencyPaths, id);

		public static string GetShopCurrencyIconPath(string id) => Get(ShopCurrencyPaths, id);

		public static string GetCurrencyLocId(string id) => Get(CurrencyLocIds, id);

		public static string GetCurrencyLocIcon(string id) => Get(CurrencyLocIcons, id);
	}
}
