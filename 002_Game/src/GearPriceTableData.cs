/*
 * One row of a gear price table: for one level, a currency id and an integer price for each of six
 * star ratings.
 */
namespace Game
{
	public class GearPriceTableData
	{
		public int Level { get; set; }
		public string CurrencyId { get; set; }
		public int Star1 { get; set; }
		public int Star2 { get; set; }
		public int Star3 { get; set; }
		public int Star4 { get; set; }
		public int Star5 { get; set; }
		public int Star6 { get; set; }

		/// <summary>
		/// Maps a zero-based star index to its column: 0 gives Star1 and 4 gives Star5. Every other
		/// value, including negatives and anything above 5, falls through to Star6.
		/// </summary>
		public int this[int idx]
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
