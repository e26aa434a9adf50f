namespace Game
{
	// Which rewards a watched ad (or, where ads are replaced, the replacement's counter) gives a second time.
	public partial class LevelRewardData
	{
		// Soft and hard currency, and the adventure energy (not the PvP or SNK energy).
		public bool CanBeMultipliedByWatchingAds()
		{
			if (this is CurrencyReward)
			{
				return Id == "Soft" || Id == GameCurrenciesIds.Hard;
			}
			return this is EnergyReward && Id != null && !Id.ToLower().Contains("pvp") && !Id.ToLower().Contains("snk");
		}

		public bool CanBeMultipliedByAdsReplacement() => CanBeMultipliedByWatchingAds();
	}
}
