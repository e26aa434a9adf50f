/*
 * Answers bingo questions by combining three sources. These are the event definition from the
 * cached time-limited events, the player's saved BingoEventDataState, and the live EventBingo
 * achievements. The reward getters build one BingoEventRewardState per task, row, column or whole
 * grid, taking the earned flag from the achievements and the claimed flag from the saved lists.
 * The Claim methods pass the matching rewards, the earned flag and the claim accessors to one
 * shared ClaimBingoReward. Rows and columns are identified by their index in the definition's
 * reward lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Tracking;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// The bingo events: the player's state in each (its grid of tasks, those it has seen, what it
	/// claimed), and the rewards as the journal shows them: each task's, each full row's, each
	/// full column's and the full grid's, whether they are earned (the tasks' achievements
	/// completed) and claimed; a claim gives an earned reward once.
	/// </summary>
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Display form of one reward group: the rewards built through GetReward, plus whether they
		/// are earned and whether they are claimed.
		/// </summary>
		public class BingoEventRewardState
		{
			public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
			public bool Completed { get; set; }
			public bool Claimed { get; set; }
		}

		// The version of the bingo events' saved states that this build writes.
		public static int BingoEventDataStateVersion;

		// A player's state in one bingo event, saved with the profile: its grid of tasks, which
		// the player has seen.
		public class BingoEventDataState
		{
			public class Task
			{
				public string TaskId { get; set; }
				public bool Displayed { get; set; }
			}

			public string Id { get; set; }
			public int Version { get; set; }
			public bool Expired { get; set; }
			public DateTime StartDate { get; set; }
			public DateTime EndDate { get; set; }
			/// <summary>
			/// Rows may differ in length.
			/// </summary>
			public List<List<Task>> Tasks { get; set; } = new List<List<Task>>();

			public int RowCount => Tasks.Count;

			/// <summary>
			/// The longest row sets the column count, so a grid with rows of 3, 3 and 2 tasks
			/// reports three columns.
			/// </summary>
			public int ColumnCount => Tasks.Count > 0 ? Tasks.Max(x => x.Count) : 0;

			public bool HasUndisplayed()
			{
				return Tasks.Any(row => row.Any(x => !x.Displayed));
			}

			/// <summary>
			/// Marks every task as seen, which makes HasUndisplayed return false.
			/// </summary>
			public void SetDisplayed()
			{
				foreach (var task in Tasks.SelectMany(x => x))
				{
					task.Displayed = true;
				}
			}

			// What the player claimed of the event, saved with its state.
			public List<string> ClaimedTasks { get; set; } = new List<string>();
			public List<int> ClaimedRows { get; set; } = new List<int>();
			public List<int> ClaimedColumns { get; set; } = new List<int>();
			public bool GridClaimed { get; set; }
		}

		/// <summary>
		/// Stays null until the first event state is added.
		/// </summary>
		public List<BingoEventDataState> BingoEventStates { get; set; }

		public BingoEventDataState GetBingoEventDataState(string eventId)
		{
			return BingoEventStates?.FirstOrDefault(x => x.Id == eventId);
		}

		/// <summary>
		/// Copies only the task ids from the definition, with every task unseen and nothing
		/// claimed. It doesn't check for an existing state with the same id, and lookups return the
		/// first match.
		/// </summary>
		public void AddBingoEventDataState(string eventId, BingoEventData data, DateTime startDate, DateTime endDate)
		{
			if (BingoEventStates == null)
			{
				BingoEventStates = new List<BingoEventDataState>();
			}
			BingoEventStates.Add(new BingoEventDataState
			{
				Id = eventId,
				Version = BingoEventDataStateVersion,
				StartDate = startDate,
				EndDate = endDate,
				Tasks = data.Tasks.Select(row => row.Select(x => new BingoEventDataState.Task { TaskId = x.TaskId }).ToList()).ToList(),
			});
		}

		// The running bingo event that has the achievement among its tasks, or null.
		public string CheckBingoEventDataState(string achievementId)
		{
			// Expired states are skipped. When several running events share the task, the first
			// one wins.
			return BingoEventStates?.FirstOrDefault(x => !x.Expired && x.Tasks.Any(row => row.Any(t => t.TaskId == achievementId)))?.Id;
		}

		public IEnumerable<string> GetAllBingoEventIds()
		{
			// Returns an empty sequence rather than null when no states exist.
			return BingoEventStates?.Where(x => !x.Expired).Select(x => x.Id) ?? Enumerable.Empty<string>();
		}

		BingoEventData GetBingoEventData(string eventId)
		{
			// Only a cached event that is a TimeLimitedBingoEvent with this id counts; otherwise
			// the result is null.
			return (CachedGameTimeLimitedEvents?.FirstOrDefault(x => x.Event is TimeLimitedBingoEvent && x.Id == eventId)?.Event as TimeLimitedBingoEvent)?.Data;
		}

		bool IsBingoTaskCompleted(string taskId)
		{
			var state = AchievementSection?.GetAchievement(AchievementType.EventBingo, taskId);
			// A claimed achievement still counts as completed, so claiming it doesn't undo its
			// row, column or grid.
			return state != null && (state.Completed || state.Claimed);
		}

		BingoEventRewardState BingoRewardState(List<Reward> rewards, bool completed, bool claimed)
		{
			// Rewards are built with GetReward here, while a claim gives them through
			// ProcessReward.
			return new BingoEventRewardState
			{
				Rewards = rewards.Select(r => GetReward(new KeyValuePair<string, int>(r.Item, r.Quantity), IncomeSource.EVENT_ENERGY)).ToList(),
				Completed = completed,
				Claimed = claimed,
			};
		}

		public List<List<BingoEventRewardState>> GetBingoEventTaskRewards(string eventId)
		{
			var data = GetBingoEventData(eventId);
			var state = GetBingoEventDataState(eventId);
			// A missing definition or saved state gives an empty list instead of null.
			if (data == null || state == null)
				return new List<List<BingoEventRewardState>>();
			return data.Tasks.Select(row => row.Select(t => BingoRewardState(t.TaskRewards, IsBingoTaskCompleted(t.TaskId), state.ClaimedTasks.Contains(t.TaskId))).ToList()).ToList();
		}

		public List<BingoEventRewardState> GetBingoEventRowRewards(string eventId)
		{
			var data = GetBingoEventData(eventId);
			var state = GetBingoEventDataState(eventId);
			if (data == null || state == null)
				return new List<BingoEventRewardState>();
			return data.RowRewards.Select((rewards, row) => BingoRewardState(rewards, IsBingoRowCompleted(data, row), state.ClaimedRows.Contains(row))).ToList();
		}

		public List<BingoEventRewardState> GetBingoEventColumnRewards(string eventId)
		{
			var data = GetBingoEventData(eventId);
			var state = GetBingoEventDataState(eventId);
			if (data == null || state == null)
				return new List<BingoEventRewardState>();
			return data.ColumnRewards.Select((rewards, column) => BingoRewardState(rewards, IsBingoColumnCompleted(data, column), state.ClaimedColumns.Contains(column))).ToList();
		}

		public BingoEventRewardState GetBingoEventGridRewards(string eventId)
		{
			var data = GetBingoEventData(eventId);
			var state = GetBingoEventDataState(eventId);
			// Unlike the list getters, this one returns null when the event is missing.
			if (data == null || state == null)
				return null;
			return BingoRewardState(data.GridRewards, IsBingoGridCompleted(data), state.GridClaimed);
		}

		bool IsBingoRowCompleted(BingoEventData data, int row)
		{
			// A row index beyond the grid is never complete, so extra entries in RowRewards can't
			// be earned.
			return row < data.Tasks.Count && data.Tasks[row].All(t => IsBingoTaskCompleted(t.TaskId));
		}

		bool IsBingoColumnCompleted(BingoEventData data, int column)
		{
			// Every row must be long enough to hold the column. With rows of 3, 3 and 2 tasks,
			// column 2 can never complete.
			return data.Tasks.Count > 0 && data.Tasks.All(row => column < row.Count && IsBingoTaskCompleted(row[column].TaskId));
		}

		bool IsBingoGridCompleted(BingoEventData data)
		{
			// An empty grid never counts as complete.
			return data.Tasks.Count > 0 && data.Tasks.All(row => row.All(t => IsBingoTaskCompleted(t.TaskId)));
		}

		public void ClaimBingoEventTaskReward(string eventId, string taskId, Action<ClaimedSpendingEventMilestoneRewards> callback = null)
		{
			var data = GetBingoEventData(eventId);
			// The earned flag comes from the achievement alone. A task id that isn't in the event
			// yields null rewards, which fails the claim.
			ClaimBingoReward(eventId, data?.GetTask(taskId)?.TaskRewards, IsBingoTaskCompleted(taskId), s => s.ClaimedTasks.Contains(taskId), s => s.ClaimedTasks.Add(taskId), callback);
		}

		public void ClaimBingoEventRowReward(string eventId, int row, Action<ClaimedSpendingEventMilestoneRewards> callback = null)
		{
			var data = GetBingoEventData(eventId);
			// ElementAtOrDefault gives null for an out-of-range row, which fails the claim.
			// Columns behave the same way below.
			ClaimBingoReward(eventId, data?.RowRewards.ElementAtOrDefault(row), data != null && IsBingoRowCompleted(data, row), s => s.ClaimedRows.Contains(row), s => s.ClaimedRows.Add(row), callback);
		}

		public void ClaimBingoEventColumnReward(string eventId, int column, Action<ClaimedSpendingEventMilestoneRewards> callback = null)
		{
			var data = GetBingoEventData(eventId);
			ClaimBingoReward(eventId, data?.ColumnRewards.ElementAtOrDefault(column), data != null && IsBingoColumnCompleted(data, column), s => s.ClaimedColumns.Contains(column), s => s.ClaimedColumns.Add(column), callback);
		}

		public void ClaimBingoEventGridReward(string eventId, Action<ClaimedSpendingEventMilestoneRewards> callback = null)
		{
			var data = GetBingoEventData(eventId);
			ClaimBingoReward(eventId, data?.GridRewards, data != null && IsBingoGridCompleted(data), s => s.GridClaimed, s => s.GridClaimed = true, callback);
		}

		// An earned, unclaimed reward is given and marked claimed; anything else fails.
		void ClaimBingoReward(string eventId, List<Reward> rewards, bool completed, Func<BingoEventDataState, bool> isClaimed, Action<BingoEventDataState> markClaimed, Action<ClaimedSpendingEventMilestoneRewards> callback)
		{
			var response = new ClaimedSpendingEventMilestoneRewards();
			var state = GetBingoEventDataState(eventId);
			// Any one of the four conditions fails the claim on its own. The claimed mark is what
			// stops a second claim from paying again.
			if (rewards != null && state != null && completed && !isClaimed(state))
			{
				// The group is marked claimed before any of its rewards is given.
				markClaimed(state);
				foreach (var reward in rewards)
				{
					response.GivenRewards.Add(ProcessReward(null, new KeyValuePair<string, int>(reward.Item, reward.Quantity), IncomeSource.EVENT_ENERGY));
				}
				response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
			}
			else
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			// The callback runs synchronously in both cases, with GivenRewards empty on failure.
			callback?.Invoke(response);
		}
	}
}
