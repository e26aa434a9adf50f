using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A MOBA rival of the design tables: a level whose opponent has a portrait, a name and a
	/// level, and the rewards a win shows.
	/// </summary>
	public class RivalData : LevelData
	{
		public string Avatar { get; set; }

		public string NameStrId { get; set; }

		public int Level { get; set; }

		public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
	}
}
