using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Util;

namespace Game
{
	/// <summary>
	/// How much of a currency a co-op difficulty gives at most during one event.
	/// </summary>
	public class CurrencyLimit
	{
		public Difficulty Difficulty { get; set; }
		public string Currency { get; set; }
		public int Limit { get; set; }
	}

	public partial class MissionComponent
	{
		// The missions' database table of the co-op currencies' limits, a row a difficulty and currency.
		public const string CoopCurrencyLimitsTable = "CoopCurrencyLimits";

		public IList<CurrencyLimit> GetCoopCurrencyLimits(Difficulty difficulty)
		{
			Database.Table table;
			var database = loader.Database;
			if (database == null || !database.Tables.TryGetValue(CoopCurrencyLimitsTable, out table))
				return new List<CurrencyLimit>();
			return table.Rows.Select(r => (CurrencyLimit)Database.LoadRow(table, r, typeof(CurrencyLimit))).Where(x => x.Difficulty == difficulty).ToList();
		}

		// A co-op difficulty's limit of a currency (0: none).
		public int GetCoopCurrencyLimit(Difficulty difficulty, string currency)
		{
			return GetCoopCurrencyLimits(difficulty).FirstOrDefault(x => x.Currency == currency)?.Limit ?? 0;
		}

		// The loot tables that a co-op level at a difficulty rewards.
		public List<LootTable> GetCoopReward(Difficulty difficulty)
		{
			return GetList(LevelType.Coop).FirstOrDefault()?.Difficulties.FirstOrDefault(d => d.Level == difficulty)?.LootTables ?? new List<LootTable>();
		}
	}
}
