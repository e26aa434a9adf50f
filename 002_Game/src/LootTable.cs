using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A named loot table: the entries a draw picks from.
	/// </summary>
	public class LootTable
	{
		public string LootTableName { get; set; }

		public List<LootTableData> LootTableDataList { get; set; } = new List<LootTableData>();

		public LootTable()
		{
		}

		public LootTable(string lootTableName)
		{
			LootTableName = lootTableName;
		}

		/// <summary>
		/// Fills the entries from the database's table of this table's name (each row of the kind
		/// it names); false when the database has no such table.
		/// </summary>
		public bool BuildFromDatabaseTable(Database database)
		{
			var entries = database?.LoadTableAsList<LootTableData>(LootTableName);
			if (entries == null)
			{
				return false;
			}
			LootTableDataList = entries;
			return true;
		}

		/// <summary>
		/// One draw from the table's entries, by their rates.
		/// </summary>
		public LevelRewardData GetReward(PlayerProfileComponent profile, GameDatabase gameDb, GearDataComponent gearData = null)
		{
			return LootTableData.Generate(profile, LootTableDataList, gameDb, gearData);
		}

		/// <summary>
		/// The table described entry by entry, the entries that name no hero marked.
		/// </summary>
		public List<string> Debug(GameDatabase gameDb)
		{
			return LootTableDataList.Select(x => $"{LootTableName}: {x.ToDebugString()}{(gameDb?.GetHeroData(x.Id) == null ? " (no hero)" : "")}").ToList();
		}
	}
}
