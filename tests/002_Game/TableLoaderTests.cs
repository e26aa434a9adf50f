/*
 * Checks that table rows load as the class named in their __type__ column. Loading goes through
 * the list, dictionary and collection loaders, and a missing table gives null.
 */
using System.Linq;
using Game;
using Game.Util;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class TableLoaderTests
	{
		[Fact]
		public void RowsLoadAsTheTypeTheirTypeColumnNames()
		{
			Database db = new Database("Design/TableLoaderTest.xlsx");
			// The cells are strings, and the loader converts "5" to an int and "HARD_CURRENCY" to
			// the currency enum.
			Database.Table table = db.AddTable("Rewards", new[] { "__type__", "Id", "Amount", "CurrencyId" }, new[]
			{
				new object[] { "CurrencyReward", "gold", "5", "HARD_CURRENCY" },
				new object[] { "LevelRewardData", "xp", "3", null },
			});

			var list = table.LoadTableAsList<LevelRewardData>();
			CurrencyReward gold = Assert.IsType<CurrencyReward>(list[0]);
			Assert.Equal(5, gold.Amount);
			Assert.Equal(global::Game.Tracking.Currency.HARD_CURRENCY, gold.CurrencyId);
			Assert.Equal(typeof(LevelRewardData), list[1].GetType());

			// The dictionary is keyed by the Id column, so "xp" finds the second row with an
			// amount of 3.
			Assert.Equal(3, db.LoadTableAsDict<string, LevelRewardData>("Rewards", "Id")["xp"].Amount);
			Assert.Null(db.LoadTableAsList<LevelRewardData>("Missing"));

			// The collection keeps the rows' order and the derived type of the first row.
			var collection = TableLoader.LoadTable<GenericListCollection<LevelRewardData>>(table);
			Assert.Equal(new[] { "gold", "xp" }, collection.Cast<LevelRewardData>().Select(x => x.Id));
			Assert.IsType<CurrencyReward>(collection[0]);
		}
	}
}
