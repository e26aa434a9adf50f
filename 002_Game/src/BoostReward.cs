namespace Game
{
	/// <summary>
	/// A reward of a boost; its id names the stat it raises (a "soft" boost raises the gold won,
	/// any other the experience).
	/// </summary>
	public class BoostReward : LevelRewardData
	{
		public PlayerStats.Type BoostType { get; set; }

		public void ParseId(string id)
		{
			BoostType = (id ?? string.Empty).ToLower().Contains("soft") ? PlayerStats.Type.SoftCurrencyBoost : PlayerStats.Type.XPBoost;
		}
	}
}
