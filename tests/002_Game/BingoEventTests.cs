using System;
using System.Collections.Generic;
using Game;
using Xunit;

namespace Tests.Game
{
	public class BingoEventTests
	{
		[Fact]
		public void ABingoEventCountsItsTasksOnlyUntilItEnds()
		{
			var profile = new PlayerProfileComponent();
			var data = new BingoEventData();
			data.Tasks.Add(new List<BingoEventData.BingoTask> { new BingoEventData.BingoTask { TaskId = "kill_10" }, new BingoEventData.BingoTask { TaskId = "win_3" } });
			profile.AddBingoEventDataState("bingo1", data, DateTime.UtcNow, DateTime.UtcNow.AddDays(7));

			Assert.Equal("bingo1", profile.CheckBingoEventDataState("win_3"));
			Assert.Null(profile.CheckBingoEventDataState("open_chest"));
			var state = profile.GetBingoEventDataState("bingo1");
			Assert.Equal((1, 2, true), (state.RowCount, state.ColumnCount, state.HasUndisplayed()));
			state.SetDisplayed();
			Assert.False(state.HasUndisplayed());

			state.Expired = true;
			Assert.Null(profile.CheckBingoEventDataState("win_3"));
			Assert.Empty(profile.GetAllBingoEventIds());
		}
	}
}
