/*
 * Chains two DatabaseLoaders: the main loader waits on an outside task, and the split loader waits
 * on the main loader's task. The test checks that nothing loads before the first task completes
 * and that each loader's TablesChanged fires in chain order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Game.Util;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class DatabaseLoaderTests
	{
		[Fact]
		public void ALoaderWaitsForItsDependencyAndHandsOnTheDatabaseBeforeItsTaskEnds()
		{
			// Builds the database under the path that the main loader later opens, holding one
			// table with one row.
			new Database("Design/LoaderTest.xlsx").AddTable("Heroes", new[] { "Id" }, new[] { new object[] { "hero_1" } });
			TaskCompletionSource<bool> dlc = new TaskCompletionSource<bool>();
			List<string> order = new List<string>();
			DatabaseLoader main = new DatabaseLoader(), split = new DatabaseLoader();
			main.TablesChanged += db => { lock (order) order.Add("main:" + db.Tables.Count); };
			split.TablesChanged += db => { lock (order) order.Add("split:" + db.File); };

			// The main loader's load waits on dlc, and the split loader's load waits on
			// main.LoadTask.
			main.LoadAsync("Design/LoaderTest.xlsx", null, false, dlc.Task);
			split.LoadAsync("Design/Split.xlsx", null, false, main.LoadTask);
			// dlc is still pending, so no loader has finished or raised its event.
			Assert.False(main.IsLoadingFinished);
			Assert.Empty(order);

			dlc.SetResult(true);
			// Completing dlc releases the chain, and EnsureLoaded on the split waits until it
			// ends. The main loader's event comes first.
			split.EnsureLoaded();

			Assert.Equal(new[] { "main:1", "split:Design/Split.xlsx" }, order);
			Assert.True(main.IsLoadingFinished);
			Assert.Equal("hero_1", main.Database.Tables["Heroes"].Rows[0][0]);
		}
	}
}
