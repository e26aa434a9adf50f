using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// An inventory upgrade of the design tables (by name) and its levels.
	/// </summary>
	public class InventoryUpgrades
	{
		public string Name { get; set; }

		public List<InventoryUpgradeRow> InventoryUpgradeTable { get; set; } = new List<InventoryUpgradeRow>();
	}
}
