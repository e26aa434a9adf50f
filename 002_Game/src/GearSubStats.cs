/*
 * Pairs a gear instance number with a sub-stat list; the two-gear constructor keeps the old gear's
 * instance but takes the new gear's sub-stats.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Rules;
using Ixtarex.Utility.BinarySerializer;

namespace Game
{
	#region info structs

	public class GearSubStats
	{
		public GearSubStats()
		{
			Instance = 0;
			SubStats = null;
		}

		public GearSubStats(GearInstance oldGear, GearInstance newGear)
		{
			Instance = oldGear.Instance;
			SubStats = newGear.SubStats;
		}
		public int Instance { get; set; }
		public List<SubStats> SubStats { get; set; }
	}
	#endregion
}
