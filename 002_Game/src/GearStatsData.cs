/*
 * One row of gear stat values: for one level, a float value for each of six star ratings.
 */
namespace Game
{
	public class GearStatsData
	{
		public int Level { get; set; }
		public float Star1 { get; set; }
		public float Star2 { get; set; }
		public float Star3 { get; set; }
		public float Star4 { get; set; }
		public float Star5 { get; set; }
		public float Star6 { get; set; }

		/// <summary>
		/// Same mapping as the price table: 0-4 give Star1-Star5, and any other index returns
		/// Star6.
		/// </summary>
		public float this[int idx]
		{
			get
			{
				if (idx == 0) return Star1;
				if (idx == 1) return Star2;
				if (idx == 2) return Star3;
				if (idx == 3) return Star4;
				if (idx == 4) return Star5;
				return Star6;
			}
		}
	}
}
