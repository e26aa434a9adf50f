namespace Game
{
	/// <summary>
	/// One price of a gear's sub stats reroll: a first currency and, when set, a second one.
	/// </summary>
	public class ChaosOrbCost
	{
		public string PrimaryCurrencyId { get; set; }
		public int PrimaryCurrencyQty { get; set; }
		public string SecondaryCurrencyId { get; set; }
		public int SecondaryCurrencyQty { get; set; }
	}
}
