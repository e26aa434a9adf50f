using Ixtarex.Engine;

namespace Game
{
	public partial class LootTable
	{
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
	}
}
