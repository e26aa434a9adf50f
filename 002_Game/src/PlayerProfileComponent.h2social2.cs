using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	// The profile's side of the time-limited events (the player's state in each bingo and spending
	// event) and of the ads (what they gave).
	public partial class PlayerProfileComponent
	{
		// The version of the bingo events' saved states that this build writes.
		public static int BingoEventDataStateVersion;

		// A player's state in one bingo event, saved with the profile: its grid of tasks, which
		// the player has seen.
		public partial class BingoEventDataState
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
			public List<List<Task>> Tasks { get; set; } = new List<List<Task>>();

			public int RowCount => Tasks.Count;

			public int ColumnCount => Tasks.Count > 0 ? Tasks.Max(x => x.Count) : 0;

			public bool HasUndisplayed()
			{
				return Tasks.Any(row => row.Any(x => !x.Displayed));
			}

			public void SetDisplayed()
			{
				foreach (var task in Tasks.SelectMany(x => x))
				{
					task.Displayed = true;
				}
			}
		}

		public List<BingoEventDataState> BingoEventStates { get; set; }

		public BingoEventDataState GetBingoEventDataState(string eventId)
		{
			return BingoEventStates?.FirstOrDefault(x => x.Id == eventId);
		}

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
			return BingoEventStates?.FirstOrDefault(x => !x.Expired && x.Tasks.Any(row => row.Any(t => t.TaskId == achievementId)))?.Id;
		}

		public IEnumerable<string> GetAllBingoEventIds()
		{
			return BingoEventStates?.Where(x => !x.Expired).Select(x => x.Id) ?? Enumerable.Empty<string>();
		}

		// The player's leaderboard scores, posted when they change.
		public LeaderboardProfile LeaderboardSection { get; set; } = new LeaderboardProfile();

		// How many times the player watched an ad for each of these rewards.
		public int AdRefreshBlackMarket { get; set; }
		public int AdSkipChallenger { get; set; }
		int adDoubleReward;

		// Raises AdDoubleRewardReceived when the count goes up (on the server, and on the client as it
		// synchronizes).
		public int AdDoubleReward
		{
			get { return adDoubleReward; }
			set
			{
				bool received = value > adDoubleReward;
				adDoubleReward = value;
				if (received)
					DispatchAdDoubleRewardReceived();
			}
		}

		public void AddSpendingEventDataState(string eventId, string currencyId, List<SpendingEventData.Milestone> milestones)
		{
			SpendingEventStates.Add(new SpendingEventDataState
			{
				Id = eventId,
				CurrencyId = currencyId,
				Version = SpendingEventDataStateVersion,
				Milestones = milestones.Select(x => new SpendingEventDataState.Milestone()).ToList(),
			});
		}
	}
}
