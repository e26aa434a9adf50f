namespace Game
{
	/// <summary>
	/// A reward of a piece of gear rolled when the reward was made (a loot row's set, rarity and
	/// tier).
	/// </summary>
	public partial class RolledGearReward : LevelRewardData
	{
		public GearInstance gearInstance { get; set; }
	}
}
