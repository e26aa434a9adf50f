namespace Game
{
	/// <summary>
	/// A price: an amount of one currency.
	/// </summary>
	public class CurrencyCost
	{
		public string Id { get; set; }

		public int Amount { get; set; }
	}
}
