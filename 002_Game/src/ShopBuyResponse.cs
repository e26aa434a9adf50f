using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The answer to a purchase in the offline store: how it ended and the rewards it gave.
	/// </summary>
	public class ShopBuyResponse
	{
		public ShopItem.BuyResult Result { get; set; }

		public List<LevelRewardData> Rewards { get; set; }
	}
}
