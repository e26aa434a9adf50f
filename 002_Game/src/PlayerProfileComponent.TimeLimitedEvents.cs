using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using static Ixtarex.OnlinePlatform.SocialEvent;

namespace Game
{
	// The time-limited events: when each next needs its update on the server, and the spending
	// events' states, leaderboards and rewards.
	public partial class PlayerProfileComponent
	{
		public Task<bool> GiveSpendingEventLeaderboardRewards(string eventId, string leaderboardId, List<TournamentRewards> leaderboardRewards, SpendingEventData data, DateTime endDate)
		{
			return GiveCoopEventLeaderboardRewards(eventId, leaderboardId, leaderboardRewards, data.LeaderboardRewardMessageTitle, data.LeaderboardRewardMessageSubitle, data.LeaderboardRewardMessageDesc);
		}

		// When each time-limited event (by id) next needs its server-side update.
		[TemplateIgnore(true)]
		public Dictionary<string, DateTime> GameTimeLimitedEventsToUpdate { get; } = new Dictionary<string, DateTime>();

		// Posts a spending event's score of the current period (what was spent since the last
		// reset) on its leaderboard; resetIndex names the period's board.
		Task PostInSpendingLeaderboard(SpendingEventDataState state, string leaderboardId, int? resetIndex)
		{
			return LeaderboardPostSpendingEvent(DateTime.MinValue, null, state, leaderboardId, null, resetIndex);
		}

		// The client marked a spending event's milestone as seen: the profile kept on the server
		// marks it too, with the client's rule.
		void SetSpendingEventDisplayedServer(string id, int milestoneIndex, bool isRecurring)
		{
			MoreAsync.FireAndForgetTask(SetSpendingEventDisplayedRequest(CancellationToken, id, milestoneIndex, isRecurring));
		}

		public async Task SetSpendingEventDisplayedRequest(CancellationToken ct, string id, int milestoneIndex, bool isRecurring)
		{
			var request = this.RemoteRequest("SetSpendingEventDisplayedRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct, id, milestoneIndex, isRecurring);
				return;
			}

			var milestone = SpendingEventStates?.Find(x => x.Id == id)?.Milestones.ElementAtOrDefault(milestoneIndex);
			if (milestone != null && !milestone.Displayed && (isRecurring || milestone.Completed))
			{
				milestone.Displayed = true;
				await PostTransaction(ct, false);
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
