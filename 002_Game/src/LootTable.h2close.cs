using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public partial class LootTable
	{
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
