namespace Game
{
	/// <summary>
	/// A hero of a saved loadout as others see it: the champion, its level, its tier (one-based
	/// stars) and its battle rating (0 when unknown).
	/// </summary>
	public class LoadoutDataSimplified
	{
		public LoadoutDataSimplified()
		{
		}

		public LoadoutDataSimplified(string championID, int level, int tier, int br)
		{
			ChampionID = championID;
			Level = level;
			Tier = tier;
			BR = br;
		}

		public string ChampionID { get; set; }

		public int Level { get; set; }

		public int Tier { get; set; }

		public int BR { get; set; }

		public bool HasBattleRate() => BR > 0;
	}
}
