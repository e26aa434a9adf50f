using Game;
using System;
using System.Collections.Generic;

namespace UserInterface.Bridges.Shop
{
	/// <summary>
	/// The answer to a shop purchase: the item, whether it was bought with real money, the store's
	/// result and the rewards it gave.
	/// </summary>
	public class BuyItemUserInterfaceRequestResponse : UserInterfaceRequestResponse
	{
		public string ShopId { get; set; }

		public bool IsIAP { get; set; }

		public ShopItem.BuyResult Result { get; set; }

		public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
	}
}
