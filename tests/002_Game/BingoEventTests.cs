/*
 * Checks how a player profile tracks bingo events. One test covers task lookup, display flags and
 * expiry. The other adds a cached event definition and achievement states so that a row reward can
 * be claimed, and checks that it pays out exactly once.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.OnlinePlatform;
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
			// One row with two tasks, so the state reports RowCount 1 and ColumnCount 2.
			data.Tasks.Add(new List<BingoEventData.BingoTask> { new BingoEventData.BingoTask { TaskId = "kill_10" }, new BingoEventData.BingoTask { TaskId = "win_3" } });
			profile.AddBingoEventDataState("bingo1", data, DateTime.UtcNow, DateTime.UtcNow.AddDays(7));

			// The lookup returns the id of the event that contains the task, and null for a task
			// that no event holds.
			Assert.Equal("bingo1", profile.CheckBingoEventDataState("win_3"));
			Assert.Null(profile.CheckBingoEventDataState("open_chest"));
			var state = profile.GetBingoEventDataState("bingo1");
			Assert.Equal((1, 2, true), (state.RowCount, state.ColumnCount, state.HasUndisplayed()));
			state.SetDisplayed();
			Assert.False(state.HasUndisplayed());

			// Once the state is marked expired, the task lookup and the id list both leave the
			// event out.
			state.Expired = true;
			Assert.Null(profile.CheckBingoEventDataState("win_3"));
			Assert.Empty(profile.GetAllBingoEventIds());
		}

		[Fact]
		public void ABingoRowsRewardIsGivenOnceAllItsTasksAreDoneAndOnlyOnce()
		{
			var profile = new PlayerProfileComponent();
			var data = new BingoEventData();
			data.Tasks.Add(new List<BingoEventData.BingoTask> { new BingoEventData.BingoTask { TaskId = "kill_10" }, new BingoEventData.BingoTask { TaskId = "win_3" } });
			data.RowRewards.Add(new List<Reward> { new Reward { Item = "Soft", Quantity = 50 } });
			// The row rewards come from this cached time-limited event entry, and its Id must
			// match the bingo id used in the claim.
			profile.CachedGameTimeLimitedEvents = new List<GameTimeLimitedEventData> { new GameTimeLimitedEventData { Id = "bingo1", Event = new TimeLimitedBingoEvent { Data = data } } };
			profile.AddBingoEventDataState("bingo1", data, DateTime.UtcNow, DateTime.UtcNow.AddDays(7));
			profile.AchievementSection = new AchievementProfile();
			// Only kill_10 is done at this point, so the row is incomplete and the first claim
			// below fails.
			profile.AchievementSection.EventBingo = new Dictionary<string, AchievementState> { ["kill_10"] = new AchievementState(AchievementState.State.Completed) };
			ClaimedSpendingEventMilestoneRewards answer = null;

			profile.ClaimBingoEventRowReward("bingo1", 0, r => answer = r);
			Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, answer.Status);

			// A Claimed achievement counts as done as well, so with both tasks finished the claim
			// succeeds and pays 50 Soft.
			profile.AchievementSection.EventBingo["win_3"] = new AchievementState(AchievementState.State.Claimed);
			profile.ClaimBingoEventRowReward("bingo1", 0, r => answer = r);
			Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, answer.Status);
			Assert.Equal(50, profile.GetCurrencyAmount("Soft"));
			Assert.True(profile.GetBingoEventRowRewards("bingo1")[0].Claimed);

			// A second claim on the same row fails, and the balance stays at 50.
			profile.ClaimBingoEventRowReward("bingo1", 0, r => answer = r);
			Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, answer.Status);
			Assert.Equal(50, profile.GetCurrencyAmount("Soft"));
		}
	}
}
