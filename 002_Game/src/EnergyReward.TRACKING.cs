namespace Game
{
	// An energy reward as the game's tracking counts it: a currency, under the main energy's code.
	public partial class EnergyReward
	{
		public Tracking.Currency CurrencyId => Id == Energy.Type.Energy.ToString() ? Tracking.Currency.SOFT_CURRENCY_2 : Tracking.Currency.undefined;

		public Tracking.ItemName ItemName { get; set; }

		public bool IsCurrency => true;
	}
}
