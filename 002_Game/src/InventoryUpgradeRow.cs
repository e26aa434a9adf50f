namespace Game
{
	/// <summary>
	/// One level of an inventory upgrade: its price and the bonus it gives once bought.
	/// </summary>
	public class InventoryUpgradeRow
	{
		public int UpgradeLevel { get; set; }

		public string Currency { get; set; }

		public int Cost { get; set; }

		public int Bonus { get; set; }
	}
}
