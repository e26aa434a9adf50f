namespace Game
{
	/// <summary>
	/// One level of a social hub chest: the currency it fills with each cycle and the least
	/// amount that can be collected.
	/// </summary>
	public class SocialChestData
	{
		public int Level { get; set; }

		public int CycleDurationInSeconds { get; set; }

		public int CurrencyAmountPerCycle { get; set; }

		public int MinimumCurrencyAmountBeforeCollectAvailable { get; set; }
	}
}
