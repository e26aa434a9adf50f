namespace Game
{
	/// <summary>
	/// One row of the MOBA heroes table: the hero's MOBA stat and talent tables.
	/// </summary>
	public class MOBAHeroData
	{
		public string HeroID { get; set; }

		public string StatsTable { get; set; }

		public string TalentTable { get; set; }

		public bool InMaintenance { get; set; }

		public bool CanBeUsedByBots { get; set; }
	}
}
