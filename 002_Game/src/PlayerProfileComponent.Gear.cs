namespace Game
{
	// A piece of gear's level ups.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Raises a piece one level (up to the last): its experience is the level's, its main stat
		/// follows, and its sub stats grow as the level gives. Returns the sub stat that was added
		/// or grew, if any.
		/// </summary>
		public SubStats LevelUpGear(GearInstance gear)
		{
			if (gear == null || gearDataComponent == null || gearDataComponent.IsMaxLevel(gear))
				return null;
			gear.Level++;
			if (metaDatabase != null)
				gear.Xp = metaDatabase.GetGearXPForLevel(gear.Star, gear.Level);
			gearDataComponent.UpgradeMainStats(gear);
			return gearDataComponent.UpgradeSubStats(gear);
		}
	}
}
