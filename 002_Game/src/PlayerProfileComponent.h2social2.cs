using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	// The profile's side of the time-limited events (the player's state in each bingo and spending
	// event) and of the ads (what they gave).
	public partial class PlayerProfileComponent
	{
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
