using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A named loot table: the entries a draw picks from.
	/// </summary>
	public partial class LootTable
	{
		public string LootTableName { get; set; }

		public List<LootTableData> LootTableDataList { get; set; } = new List<LootTableData>();
	}
}
