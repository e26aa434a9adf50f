using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using static Ixtarex.OnlinePlatform.Leaderboard;

namespace Game
{
	// The events' seasons (arena, MOBA, guild war): their schedule, ids and leaderboards, whether
	// an event is available or in maintenance, the rewards of a season's results; the server's
	// days.
	public partial class PlayerProfileComponent
	{
		#region Event seasons

		// What a client knows of an event: read from the availability and maintenance that the
		// server synchronizes.
		public enum EventStatus
		{
			Unavailable,
			Available,
			InMaintenance,
		}

		public class EventStatusResponse : UserInterfaceRequestResponse
		{
			public EventStatus EventStatus { get; set; }
		}

		// The seasons of one event type: season n starts at First + n * Length and opens with a
		// maintenance of MaintenanceLength, while the results of season n - 1 are processed.
		public class EventSeasonSchedule
		{
			public DateTime First { get; set; }
			public TimeSpan Length { get; set; }
			public TimeSpan MaintenanceLength { get; set; }
		}

		public static Dictionary<EventType, EventSeasonSchedule> EventSeasons { get; } = new Dictionary<EventType, EventSeasonSchedule>
		{
			{ EventType.Arena, new EventSeasonSchedule { First = towerSeasonStart, Length = TimeSpan.FromDays(14), MaintenanceLength = TimeSpan.FromHours(2) } },
			{ EventType.Moba, new EventSeasonSchedule { First = towerSeasonStart, Length = TimeSpan.FromDays(28), MaintenanceLength = TimeSpan.FromHours(2) } },
			{ EventType.Guildwar, new EventSeasonSchedule { First = towerSeasonStart, Length = TimeSpan.FromDays(14), MaintenanceLength = TimeSpan.FromHours(2) } },
		};

		// The end of each event's current season, by event id, once the server found it available.
		[SyncReliable]
		public Dictionary<string, DateTime> AvailableEvent { get; set; } = new Dictionary<string, DateTime>();

		// The end of the maintenance that opens each event's season, by event id.
		[SyncReliable]
		public Dictionary<string, DateTime> InMaintenanceEvent { get; set; } = new Dictionary<string, DateTime>();

		// Server only: whether each event's key is stored, and when a missing key is read again.
		Dictionary<string, bool> EventKeyServerCache = new Dictionary<string, bool>();
		Dictionary<string, DateTime> EventKeyServerCacheDate = new Dictionary<string, DateTime>();

		public int FirstArenaSeasonIndex { get; set; } = -1;
		public int FirstMobaSeasonIndex { get; set; } = -1;
		public int FirstGuildwarSeasonIndex { get; set; } = -1;

		// By event type: the season of the best result, the last season compared with it, the last
		// season whose personal and clan rewards were given.
		public Dictionary<string, int> BestEventSeason { get; set; } = new Dictionary<string, int>();
		public Dictionary<string, int> LastProceedBestEventSeason { get; set; } = new Dictionary<string, int>();
		public Dictionary<string, string> LastReceivedSeasonReward { get; set; } = new Dictionary<string, string>();
		public Dictionary<string, string> LastReceivedClanSeasonReward { get; set; } = new Dictionary<string, string>();

		// The current season's index, -1 before the first season.
		public int GetCurrentEventIndex(EventType eventType)
		{
			var schedule = EventSeasons[eventType];
			var now = GetServerTime();
			if (now < schedule.First)
				return -1;
			return (int)((now - schedule.First).Ticks / schedule.Length.Ticks);
		}

		public int GetLastEventIndex(EventType eventType)
		{
			int index = GetCurrentEventIndex(eventType);
			return index < 0 ? -1 : index - 1;
		}

		public string CreateEventId(EventType eventType, int seasonIndex)
		{
			return string.Format("{0}_season_{1}", eventType.ToString().ToLower(), seasonIndex);
		}

		public string CreateClanEventId(EventType eventType, int seasonIndex)
		{
			return string.Format("{0}_clan_season_{1}", eventType.ToString().ToLower(), seasonIndex);
		}

		public string CreateLeaderboardId(string eventId)
		{
			return string.IsNullOrEmpty(eventId) ? string.Empty : "lb_" + eventId;
		}

		public string GetCurrentEventId(EventType eventType)
		{
			int index = GetCurrentEventIndex(eventType);
			return index < 0 ? string.Empty : CreateEventId(eventType, index);
		}

		public string GetLastEventId(EventType eventType)
		{
			int index = GetLastEventIndex(eventType);
			return index < 0 ? string.Empty : CreateEventId(eventType, index);
		}

		public string GetCurrentLeaderboardId(EventType eventType)
		{
			return CreateLeaderboardId(GetCurrentEventId(eventType));
		}

		public string GetCurrentClanLeaderboardId(EventType eventType)
		{
			int index = GetCurrentEventIndex(eventType);
			return index < 0 ? string.Empty : CreateLeaderboardId(CreateClanEventId(eventType, index));
		}

		/// <summary>
		/// The end of the current arena season (the season clan scores count in); the first
		/// season's start before it began.
		/// </summary>
		public DateTime GetCurrentSeasonEndDate()
		{
			var schedule = EventSeasons[EventType.Arena];
			int index = GetCurrentEventIndex(EventType.Arena);
			return index < 0 ? schedule.First : schedule.First + TimeSpan.FromTicks(schedule.Length.Ticks * (index + 1));
		}

		public int DebugGetCurrentSeasonIndex(EventType eventType) => GetCurrentEventIndex(eventType);

		// The start of the season that is offset seasons from the current one.
		public DateTime GetSupposedStartForType(EventType eventType, int offset)
		{
			var schedule = EventSeasons[eventType];
			return schedule.First + TimeSpan.FromTicks(schedule.Length.Ticks * (Math.Max(GetCurrentEventIndex(eventType), 0) + offset));
		}

		public DateTime GetSupposedEndForType(EventType eventType, int offset)
		{
			return GetSupposedStartForType(eventType, offset) + EventSeasons[eventType].Length;
		}

		public DateTime GetSupposedMaintenanceEndForType(EventType eventType, int offset)
		{
			return GetSupposedStartForType(eventType, offset) + EventSeasons[eventType].MaintenanceLength;
		}

		public bool IsCurrentEventInMaintenance(EventType eventType)
		{
			var eventId = GetCurrentEventId(eventType);
			if (string.IsNullOrEmpty(eventId) || !InMaintenanceEvent.TryGetValue(eventId, out var end))
				return true;
			return GetServerTime() < end;
		}

		public bool IsCurrentEventAvailable(EventType eventType)
		{
			var eventId = GetCurrentEventId(eventType);
			return !string.IsNullOrEmpty(eventId) && AvailableEvent.TryGetValue(eventId, out var end)
				&& GetServerTime() < end && !IsCurrentEventInMaintenance(eventType);
		}

		public EventStatus GetCurrentEventStatus(EventType eventType)
		{
			if (IsCurrentEventAvailable(eventType))
				return EventStatus.Available;
			return IsCurrentEventInMaintenance(eventType) ? EventStatus.InMaintenance : EventStatus.Unavailable;
		}

		public async Task GetEventStatusTask(CancellationToken ct, EventType eventType, Action<EventStatusResponse> callback)
		{
			var response = new EventStatusResponse();
			try
			{
				await RefreshEventStatus(ct);
				response.EventStatus = GetCurrentEventStatus(eventType);
			}
			catch (Exception)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			callback?.Invoke(response);
		}

		// Asks the server side to refresh the events' availability, which the profile synchronizes.
		public async Task RefreshEventStatus(CancellationToken ct)
		{
			var context = MakeRemote(ct, false, nameof(RefreshEventStatus));
			if (context.ShouldInvoke)
			{
				await context.InvokeAsync(ct);
				return;
			}
			await RefreshEventAvailability(ct);
		}

		// The first character of a stored event key; an empty or missing key reads as '0'.
		static char ByteToChar(byte[] data)
		{
			return data == null || data.Length == 0 ? '0' : (char)data[0];
		}

		public bool HasReceivedSeasonReward(EventType eventType, string eventId)
		{
			return LastReceivedSeasonReward.TryGetValue(eventType.ToString(), out var id) && id == eventId;
		}

		public bool HasReceivedClanSeasonReward(EventType eventType, string clanEventId)
		{
			return LastReceivedClanSeasonReward.TryGetValue(eventType.ToString(), out var id) && id == clanEventId;
		}

		public int GetBestEventSeasonIndex(string eventType)
		{
			return BestEventSeason.TryGetValue(eventType, out var index) ? index : -1;
		}

		public int GetLastProceedBestEventSeasonIndex(string eventType)
		{
			return LastProceedBestEventSeason.TryGetValue(eventType, out var index) ? index : -1;
		}

		// A season's rewards are given once its results are out: the event is past the maintenance
		// that opens the next season.
		async Task<bool> CanProcessEventReward(CancellationToken ct, EventType eventType)
		{
			return !await IsEventInMaintenanceServer(ct, eventType);
		}

		public async Task<LeaderboardEntry> GetMyEntryFromArbitraryLeaderboard(string leaderboardId, string entryId)
		{
			return (await GetLeaderboardByEntryId(leaderboardId, entryId, 1))?.myEntry;
		}

		// The player's rank and score in the season's leaderboard give its league, whose rewards for
		// the season are given.
		async Task GiveEventReward(EventType eventType, string eventId, int seasonIndex)
		{
			var entry = await GetMyEntryFromArbitraryLeaderboard(CreateLeaderboardId(eventId), (string)FedId);
			if (entry != null && entry.Rank > 0)
			{
				var table = World.GetGlobalComponent<ArenaTableComponent>();
				var league = table.GetLeagueInfo(this, eventType, entry.Rank, entry.Score);
				var rewards = table.GetRewardListByIndex(this, eventType, seasonIndex, table.GetLeagueDefinitions(this, eventType).IndexOf(league));
				foreach (var reward in rewards ?? new List<LevelRewardData>())
					reward.Give(this);
			}
			LastReceivedSeasonReward[eventType.ToString()] = eventId;
		}

		void SendEventClanReward(List<LevelRewardData> rewards, EventType eventType, int seasonIndex, int rank, int score, int guildPosition)
		{
			foreach (var reward in rewards)
				reward.Give(this);
		}

		bool IsOwnClanMember(ClanMember member)
		{
			return member.FedId == FedId;
		}

		// Compares two seasons' results by the player's rank: positive when the second is better.
		async Task<int> CompareEventResult(string bestEventId, string lastEventId)
		{
			var best = await GetMyEntryFromArbitraryLeaderboard(CreateLeaderboardId(bestEventId), (string)FedId);
			var last = await GetMyEntryFromArbitraryLeaderboard(CreateLeaderboardId(lastEventId), (string)FedId);
			if (last == null || last.Rank <= 0)
				return -1;
			if (best == null || best.Rank <= 0)
				return 1;
			return best.Rank - last.Rank;
		}

		// The player's leaderboard scores, posted when they change.
		public LeaderboardProfile LeaderboardSection { get; set; } = new LeaderboardProfile();

		// The first season the player took part in, and what the server knows of the event now.
		async Task InitEvent(CancellationToken ct, EventType eventType)
		{
			await RefreshFirstEventSeasonIndex(ct, eventType);
			ct.ThrowIfCancellationRequested();
			await RefreshEventAvailabilityForEventType(ct, eventType);
			ct.ThrowIfCancellationRequested();
			await RefreshEventMaintenanceForEventType(ct, eventType);
		}

		#endregion

		#region Server days

		// 0 until decided, then 1 when the scores were reset for the Chinese servers, 2 when the
		// account did not qualify.
		public int ChinaReset { get; set; }

		Timer DailyCalendarTimer;

		// At each UTC midnight the new day is posted and the next midnight waited for.
		void CheckNewServerDay(object state)
		{
			MoreAsync.FireAndForgetTask(ResetUrcDate());
		}

		#endregion
	}
}
