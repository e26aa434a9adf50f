using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static Ixtarex.OnlinePlatform.SocialEvent;

namespace Game
{
	// The spending events' leaderboard rewards: sent as the co-op events' are, with the spending event's texts.
	public partial class PlayerProfileComponent
	{
		public Task<bool> GiveSpendingEventLeaderboardRewards(string eventId, string leaderboardId, List<TournamentRewards> leaderboardRewards, SpendingEventData data, DateTime endDate)
		{
			return GiveCoopEventLeaderboardRewards(eventId, leaderboardId, leaderboardRewards, data.LeaderboardRewardMessageTitle, data.LeaderboardRewardMessageSubitle, data.LeaderboardRewardMessageDesc);
		}
	}
}
