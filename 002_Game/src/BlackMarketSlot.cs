namespace Game
{
	/// <summary>
	/// One black market offer: the rolled reward and its price.
	/// </summary>
	public class BlackMarketSlot
	{
		public int SellPrice { get; set; }

		public LevelRewardData Item { get; set; }
	}
}
