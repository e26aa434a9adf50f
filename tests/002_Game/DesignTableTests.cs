/*
 * Builds two clan design tables in an in-memory Database and reads them through their typed
 * collections. Columns are matched by name.
 */
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class DesignTableTests
	{
		[Fact]
		public void ClanTablesLoadTheirRowsByColumnName()
		{
			Database db = new Database("Design/ClanTest.xlsx");
			// The rows are not sorted by limit, so MaxLimit has to find the highest value, 30.
			db.AddTable("Limits", new[] { "Id", "Limit", "Price" }, new[]
			{
				new object[] { "1", "10", "100" },
				new object[] { "2", "30", "300" },
				new object[] { "3", "20", "200" },
			});
			// Dotted column names fill MaxAmount and the Rights entries. Rank 2 is missing, and
			// the lowercase "yes" reads as false below.
			db.AddTable("Ranks", new[] { "Index", "Rank", "Amount.Max", "Right.Kick", "Right.Invite" }, new[]
			{
				new object[] { "1", "Leader", "1", "YES", "YES" },
				new object[] { "3", "Member", "40", "NO", "yes" },
			});

			ClanUpgradeLimitDataCollection limits = db.GetTable<ClanUpgradeLimitDataCollection>("Limits");
			Assert.Equal(30, limits.MaxLimit);
			// As asserted, limit 10 leads to the row with limit 30 and price 300, not to the row
			// with 20. Limit 30, the maximum, gives null.
			Assert.Equal(300, limits.GetNextLimit(10).Price);
			Assert.Null(limits.GetNextLimit(30));

			ClanHierarchySpecsCollection ranks = db.GetTable<ClanHierarchySpecsCollection>("Ranks");
			Assert.Equal(40, ranks[ClanHierarchy.Member].MaxAmount);
			Assert.True(ranks[ClanHierarchy.Leader].Rights[GameClanRight.Kick]);
			Assert.False(ranks[ClanHierarchy.Member].Rights[GameClanRight.Invite]);
			// An Officer rank with no row gives null, just as a missing table does.
			Assert.Null(ranks[ClanHierarchy.Officer]);
			Assert.Null(db.GetTable<ClanHierarchySpecsCollection>("Missing"));
		}
	}
}
