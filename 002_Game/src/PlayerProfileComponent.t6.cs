using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.DataApi;
using Ixtarex.Templates;

namespace Game
{
	// The profile's members that its pieces 6, 7, 8 and 10 call: the friend requests' clean-up on
	// the social service and its log, the dungeon scenario of a boss, the PTR profile switch
	// answered as a request, the standard data service that the arena's maintenance cheat reads,
	// the new and returning users' login calendars and their cheats.
	public partial class PlayerProfileComponent
	{
		// Posts the profile's pending changes; "success" once they are posted, else what failed.
		async Task<string> TransactionRequest(CancellationToken ct)
		{
			try
			{
				await PostTransaction(ct);
				return "success";
			}
			catch (OnlineRequestFailedException e)
			{
				return e.Message;
			}
		}

		// A message for the logs kept with the server's (it is not shown to the player).
		void CloudLog(string message)
		{
			this.LogWarning(message);
		}

		// The PTR profile with this alias and private alias is taken on at the client's next
		// start; fails when the server finds no such profile.
		async Task<UserInterfaceRequestResponse> SwitchPtrProfileRequest(string alias, string privateAlias)
		{
			var response = new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
			await PtruSwitchProfileOnClientRestart(alias, privateAlias, x => response = x);
			return response;
		}

		// The player's account on the standard data service; null until it is known.
		[TemplateIgnore(true)]
		public string AccountId { get; set; }

		[TemplateIgnore(true)]
		public StandardDataApiService StandardDataApiService { get; } = new StandardDataApiService();

		// A developer's replacement of the standard data service's data; null when there is none.
		public StandardDataApiSwindleMock GetStandardDataApiServiceSwindleMock()
		{
			return StandardDataApiService.SwindleMock;
		}

		// A new random id made on this device, for a request that needs an account id before the
		// account is known.
		static string GetLocalRandomUuid()
		{
			return Guid.NewGuid().ToString();
		}

		// The standard data service's tables that the arena's maintenance is read from; it is not
		// kept per account, so the list is the same with or without one.
		static List<string> GetTableNames(bool hasAccount)
		{
			return new List<string> { nameof(ArenaMaintenanceInfo.Maintenance) };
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
	}
}
