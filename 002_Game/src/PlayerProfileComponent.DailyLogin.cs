using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Game.Tracking;

namespace Game
{
	// The login calendars: each live calendar gives the next day's rewards once a server day, and
	// its end rewards with the last day's.
	public partial class PlayerProfileComponent
	{
		public class DailyLoginState
		{
			// How many days of the calendar were claimed (the next day's index).
			public int CurrentRewardIdx { get; set; }
			public DateTime LastDailyLoginReward { get; set; }
		}

		[SyncReliable, TemplateIgnore(false)]
		public Dictionary<string, DailyLoginState> DailyLogin { get; set; } = new Dictionary<string, DailyLoginState>();

		// Gives a calendar's next day, unless it was claimed today or every day was; true when a
		// day was given.
		public bool GetNextDailyLoginReward(TimeLimitedCalendarEvent calendar)
		{
			DailyLoginState state;
			if (!DailyLogin.TryGetValue(calendar.Id, out state))
			{
				state = new DailyLoginState();
				DailyLogin[calendar.Id] = state;
			}
			DateTime today = GetServerTime().Date;
			if (state.LastDailyLoginReward >= today || state.CurrentRewardIdx >= calendar.Days.Count)
				return false;

			foreach (var reward in calendar.Days[state.CurrentRewardIdx])
				ProcessReward(null, new KeyValuePair<string, int>(reward.Id, reward.Quantity), IncomeSource.DAILY_REWARD);
			state.CurrentRewardIdx++;
			state.LastDailyLoginReward = today;
			if (state.CurrentRewardIdx == calendar.Days.Count)
			{
				foreach (var reward in calendar.EndRewards)
					ProcessReward(null, new KeyValuePair<string, int>(reward.Id, reward.Quantity), IncomeSource.DAILY_REWARD);
			}
			return true;
		}
	}
}
