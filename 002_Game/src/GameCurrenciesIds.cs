namespace Game
{
	/// <summary>
	/// The ids of the profile's currencies that the code names.
	/// </summary>
	public static class GameCurrenciesIds
	{
		public const string Hard = "Hard";
		public const string Energy = "Energy";
		public const string EnergyPVP = "EnergyPVP";
		public const string HealthPotion = "HealthPotion";
		public const string SpeedShard = "SpeedShard";
	}
}
