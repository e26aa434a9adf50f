using System.Collections.Generic;

namespace Game
{
	public partial class GearInstance
	{
		/// <summary>
		/// The piece's main stat: its type is rolled when the gear is made (Invalid until then) and
		/// its value follows the gear's level and star.
		/// </summary>
		public MainStats MainStats { get; set; } = new MainStats(GearStatsType.Invalid, 0f);

		public List<SubStats> SubStats { get; set; } = new List<SubStats>();
	}
}
