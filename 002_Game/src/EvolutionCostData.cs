/*
 * Describes what one evolution at a given star costs: a currency amount plus counts of champions
 * for each star level from 1 to 5. GetEvolutionRequirements collects those counts into a
 * star-to-count map.
 */
using System.Collections.Generic;
using static Ixtarex.Engine.Database;

namespace Game
{
	public class EvolutionCostData
	{
		public int Star { get; set; }

		/// <summary>
		/// Star 3 reads as 2, and assigning 0 stores Star 1.
		/// </summary>
		public int ZeroBasedStar { get { return Star - 1; } set { Star = value + 1; } }

		public string CurrencyId { get; set; }
		public int CurrencyQty { get; set; }

		public int NumChampionsStar1 { get; set; }
		public int NumChampionsStar2 { get; set; }
		public int NumChampionsStar3 { get; set; }
		public int NumChampionsStar4 { get; set; }
		public int NumChampionsStar5 { get; set; }

		public Dictionary<int, int> GetEvolutionRequirements ()
		{
			// Zero or negative counts are left out, so counts 2,0,1,0,0 give {1:2, 3:1}.
			Dictionary<int, int> result = new Dictionary<int, int> ();
			if (this.NumChampionsStar1 > 0) {
				result.Add (1, NumChampionsStar1);
			}

			if (this.NumChampionsStar2 > 0) {
				result.Add (2, NumChampionsStar2);
			}

			if (this.NumChampionsStar3 > 0) {
				result.Add (3, NumChampionsStar3);
			}

			if (this.NumChampionsStar4 > 0) {
				result.Add (4, NumChampionsStar4);
			}

			if (this.NumChampionsStar5 > 0) {
				result.Add (5, NumChampionsStar5);
			}

			return result;
		}

	}
}
