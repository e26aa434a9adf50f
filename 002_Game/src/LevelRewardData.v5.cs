namespace Game
{
	public partial class LevelRewardData
	{
		/// <summary>
		/// The reward's kind by its class's name ("HeroReward", "GearReward", "CurrencyReward", ...;
		/// "LevelRewardData" for a plain item reward): the reward pop-up picks its view from it.
		/// </summary>
		public string GetRewardType() => GetType().Name;
	}
}
