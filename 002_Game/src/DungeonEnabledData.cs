using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A dungeon (or champion event) that is open: its name (the Scenario of its levels' table),
	/// the days of the week it opens (every day when none is named), and the live event that
	/// opened it, if any.
	/// </summary>
	public class DungeonEnabledData
	{
		public DungeonEnabledData()
		{
		}

		public DungeonEnabledData(string scenario)
		{
			Scenario = scenario;
		}

		public string Scenario { get; set; }

		public List<DayOfWeek> EnabledDays { get; set; } = new List<DayOfWeek>();

		public string SEMId { get; set; } = "";

		public int SEMRevision { get; set; } = -1;

		public bool IsEnabledOn(DayOfWeek day)
		{
			return EnabledDays == null || EnabledDays.Count == 0 || EnabledDays.Contains(day);
		}
	}
}
