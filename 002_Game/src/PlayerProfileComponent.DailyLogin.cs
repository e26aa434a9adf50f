using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	// The login calendars: each live calendar gives the next day's rewards once a server day, and
	// its end rewards with the last day's; a new user's calendar is for the players who started
	// while it runs; the CRM may switch calendars off; the cheats that force the next day and a
	// returning user.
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

		// A new user's login calendar is for the players who started while it runs: for a player
		// whose profile was made before the calendar began, every day counts as claimed.
		void CheckNewUserCalendar()
		{
			foreach (TimeLimitedCalendarEvent calendar in GetActiveTLE<TimeLimitedCalendarEvent>())
			{
				if (calendar.CalendarID != DailyLoginRewardComponent.Calendar.CalendarType.NewUser.ToString() || CreatedDate >= calendar.StartDate)
					continue;
				DailyLoginState state;
				if (!DailyLogin.TryGetValue(calendar.Id, out state))
				{
					state = new DailyLoginState();
					DailyLogin[calendar.Id] = state;
				}
				state.CurrentRewardIdx = Math.Max(state.CurrentRewardIdx, calendar.Days.Count);
			}
		}

		Task DebugForceNextDayTask(CancellationToken ct, string key, int offset, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugForceNextDayRequest(ct, key, offset), callback);
		}

		// The login calendar kept under key (its event's id) gives its next day now: its last claim
		// is set to the day before today, and offset days earlier.
		public async Task<UserInterfaceRequestResponse> DebugForceNextDayRequest(CancellationToken ct, string key, int offset)
		{
			var request = this.RemoteRequest("DebugForceNextDayRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, key, offset);
			return await DebugChange(ct, () =>
			{
				DailyLoginState state;
				if (DailyLogin.TryGetValue(key, out state))
					state.LastDailyLoginReward = GetServerTime().Date.AddDays(-1 - offset);
			});
		}

		Task DebugForceReturningUserTask(CancellationToken ct, Action<UserInterfaceRequestResponse> callback)
		{
			return DebugAnswer(DebugForceReturningUserRequest(ct), callback);
		}

		// The player comes back: the returning users' login calendars start again from their
		// first day.
		public async Task<UserInterfaceRequestResponse> DebugForceReturningUserRequest(CancellationToken ct)
		{
			var request = this.RemoteRequest("DebugForceReturningUserRequest", __FILE__, __METHOD__, __LINE__);
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct);
			return await DebugChange(ct, () =>
			{
				foreach (TimeLimitedCalendarEvent calendar in GetActiveTLE<TimeLimitedCalendarEvent>())
				{
					if (calendar.CalendarID == DailyLoginRewardComponent.Calendar.CalendarType.ReturningUser.ToString())
						DailyLogin.Remove(calendar.Id);
				}
			});
		}

		// Once this player's CRM component is there (and whenever it initializes again), the
		// day's login calendars are checked, since the CRM may switch calendars off.
		void CrmRefreshedCalendar(object sender, UserComponentBase component)
		{
			var crm = component as GameCrmComponent;
			if (crm == null || crm.FedId != FedId)
				return;
			crm.Initialized -= CrmInitializedCalendar;
			crm.Initialized += CrmInitializedCalendar;
			if (crm.IsInitialized)
				CrmInitializedCalendar(crm, EventArgs.Empty);
		}

		void CrmInitializedCalendar(object sender, EventArgs e)
		{
			// The calendars' rewards are asked for by the player's client.
			if (!World.IsServer())
				MoreAsync.FireAndForgetTask(CheckTimeLimitedCalendarAvailability(CancellationToken, null));
		}

		public Task GetAllNextDailyLoginRewardTask(CancellationToken ct, Action<CalendarResult> callback)
		{
			return AnswerWithTimeout(GetAllNextDailyLoginRewardRequest(ct), callback, () => new CalendarResult());
		}
	}
}
