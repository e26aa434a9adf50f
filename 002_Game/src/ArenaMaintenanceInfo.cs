using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The arena's maintenance as the standard data service keeps it: the maintenances by name.
	/// </summary>
	public class ArenaMaintenanceInfo
	{
		public class Entry
		{
			public string Name { get; set; }
		}

		public List<Entry> Maintenance { get; set; } = new List<Entry>();
	}
}
