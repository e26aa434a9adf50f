namespace Game
{
	/// <summary>
	/// A currency of the design tables: its category, the most a player may hold (0 for no limit),
	/// how much may be earned a week, and its name and icon.
	/// </summary>
	public class Currency
	{
		// The currencies' categories; a currency's id is its category's name for the main ones
		// (Soft, Hard, Exp, ...), while essences and potions share a category.
		public enum Type
		{
			Free,
			Soft,
			Hard,
			Exp,
			Pvp,
			Essence,
			Point,
			SpeedStone,
			SpeedShard,
			Potion,
			Rating,
		}

		public string Id { get; set; }

		public Type Category { get; set; }

		public int MaximumAmount { get; set; }

		public int WeeklyLimit { get; set; }

		public string LocId { get; set; }

		public string IconPath { get; set; }

		// The icon the table names, else the one named after the currency.
		public string EffectiveIconPath => string.IsNullOrEmpty(IconPath) ? Id + ".png" : IconPath;
	}
}
