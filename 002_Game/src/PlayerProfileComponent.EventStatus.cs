/*
 * Reads and caches, per player profile, whether each event type is currently available, in
 * maintenance or unlocked by a stored key. RefreshEventAvailability walks every event type on the
 * server and fills the AvailableEvent and InMaintenanceEvent maps keyed by current event id.
 * HasEventKey keeps its own EventKeyServerCache of results and EventKeyServerCacheDate of retry
 * times. DebugInfoAsync reports this shared state for the Arena event, and the leaderboard helpers
 * fetch data.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.Leaderboard;

namespace Game
{
	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
	{
		public async Task<string> DebugInfoAsync()
		{
			string DebugInfo = @$"Name={GetCurrentEventId(EventType.Arena)}, Status={GetCurrentEventStatus(EventType.Arena).ToString()}";
			DebugInfo += $"\nInMaintenanceEvent={InMaintenanceEvent.ToDebugString()}";
			DebugInfo += $"\nAvailableEvent={AvailableEvent.ToDebugString()}";
			// Only the server adds the live checks and cache dumps; clients get the first three
			// lines.
			if (World.Ts_IsServer())
			{
				DebugInfo += $"\nIsAvailable={await IsCurrentEventAvailableServer(CancellationToken, EventType.Arena)}";
				DebugInfo += $", InMaintenance={await IsEventInMaintenanceServer(CancellationToken, EventType.Arena)}";
				DebugInfo += $", Key={await HasEventKey(CancellationToken, EventType.Arena, CreateLeaderboardId(GetLastEventId(EventType.Arena)))}";
				DebugInfo += $", Time={GetServerTime()}";
				DebugInfo += $"\nEventData={EventKeyServerCache.ToDebugString()}";
				DebugInfo += $"\nNextRefreshDataTimer={EventKeyServerCacheDate.ToDebugString()}";
				// Clearing the retry times lets the next HasEventKey call read storage again, so
				// this debug call changes state and is not read-only.
				if (EventKeyServerCacheDate.Count > 0 && !IsCurrentEventAvailable(EventType.Arena))
				{
					EventKeyServerCacheDate.Clear();
					DebugInfo += $"\nWorkaround-InMaintenance={await IsEventInMaintenanceServer(CancellationToken, EventType.Arena)}";
				}
			}

			return DebugInfo;
		}

		#region EventStatus

		public async Task RefreshEventAvailability(CancellationToken ct)
		{
			// On a client the call does nothing.
			if (World.IsServer())
			{
				// Each event type gets its availability refreshed before its maintenance, and
				// cancellation is checked after every step.
				foreach (EventType eventType in Enum.GetValues(typeof(EventType)))
				{
					await RefreshEventAvailabilityForEventType(ct, eventType);
					ct.ThrowIfCancellationRequested();
					await RefreshEventMaintenanceForEventType(ct, eventType);
					ct.ThrowIfCancellationRequested();
				}
			}
		}

		public async Task RefreshEventAvailabilityForEventType(CancellationToken ct, EventType eventType)
		{
			var eventId = GetCurrentEventId(eventType);
			// An entry is added once per event id, so later refreshes skip it until the current
			// event id changes.
			if (AvailableEvent.ContainsKey(eventId) == false)
			{
				if (await IsCurrentEventAvailableServer(ct, eventType))
				{
					await World.CRM?.GetUserComponentAsync<GameCrmComponent>(FedId, ct);
					ct.ThrowIfCancellationRequested();

					var endTime = GetSupposedEndForType(eventType, 0);
					AvailableEvent[eventId] = endTime;
				}
			}
		}

		public async Task RefreshEventMaintenanceForEventType(CancellationToken ct, EventType eventType)
		{
			var eventId = GetCurrentEventId(eventType);
			if (InMaintenanceEvent.ContainsKey(eventId) == false)
			{
				GameCrmComponent crm = World.CRM != null ? await World.CRM.GetUserComponentAsync<GameCrmComponent>(FedId, ct) : null;
				ct.ThrowIfCancellationRequested();
				// With no CRM the key stays absent, so a later refresh tries again.
				if (crm != null)
				{
					var endTime = GetSupposedMaintenanceEndForType(eventType, 0);
					InMaintenanceEvent[eventId] = endTime;
				}
			}
		}

		public async Task RefreshFirstEventSeasonIndex(CancellationToken ct, EventType eventType)
		{
			// A value of -1 means not yet recorded, so once an index is stored this method returns
			// immediately for that type.
			if (eventType == EventType.Arena && FirstArenaSeasonIndex != -1
				|| eventType == EventType.Moba && FirstMobaSeasonIndex != -1
				|| eventType == EventType.Guildwar && FirstGuildwarSeasonIndex != -1)
				return;
			bool isInMaintenance = await IsEventInMaintenanceServer(ct, eventType);

			ct.ThrowIfCancellationRequested();

			if (isInMaintenance == false)
			{
				World.CRM?.GetUserComponent<GameCrmComponent>(FedId);
				int seasonIndex = GetCurrentEventIndex(eventType);
				// A -1 index is not stored, leaving the field unset so a later call retries.
				if (seasonIndex != -1)
				{
					if (eventType == EventType.Arena)
						FirstArenaSeasonIndex = seasonIndex;
					else if (eventType == EventType.Moba)
						FirstMobaSeasonIndex = seasonIndex;
					else if (eventType == EventType.Guildwar)
						FirstGuildwarSeasonIndex = seasonIndex;
				}
			}
		}

		public async Task<bool> HasEventKey(CancellationToken ct, EventType eventType, string eventId)
		{
			// Clients always get false, and the Guildwar type always gets true without any lookup.
			if (World.IsServer() == false)
				return false;

			if (eventType == EventType.Guildwar)
				return true;

			// A cached true never expires, but a cached false is kept only until its retry time.
			if (EventKeyServerCache.ContainsKey(eventId) && EventKeyServerCache[eventId] == true)
			{
				return true;
			}

			var now = GetServerTime();
			// For example, a false read at minute 0 gets a retry time of minute 5, and calls until
			// then return false without a storage read.
			if (EventKeyServerCacheDate.TryGetValue(eventId, out var refreshTime))
			{
				if (now <= refreshTime)
				{
					return false;
				}
			}

			byte[] prfData = null;
			// Read or cancellation failures are swallowed, leaving prfData null for the conversion
			// below.
			try
			{
				prfData = await Session.GetService<StorageService>().GetData(eventId, "storage", World.Authentication.SuperCredential, ct);
				ct.ThrowIfCancellationRequested();
			}
			catch
			{
			}

			// Any character other than '0' counts as having the key, and the result is cached with
			// a new retry time.
			var hasKey = ByteToChar(prfData) != '0';
			EventKeyServerCache[eventId] = hasKey;
			EventKeyServerCacheDate[eventId] = now.AddMinutes(5);
			return hasKey;
		}
		#endregion

		public async Task<LeaderboardData> GetLeaderboard(string eventId)
		{
			// An empty id or any service error gives null.
			if (!String.IsNullOrEmpty(eventId))
			{
				try
				{
					return await Session.GetService<LeaderboardService>()
						.GetLeaderboard(eventId, Ixtarex.OnlinePlatform.Leaderboard.LeaderboardSort.Descending)
						.Top(0, 0, World.CancellationToken);
				}
				catch
				{
				}
			}

			return null;
		}

		public async Task<LeaderboardEntry> GetMyLeaderboardEntry(string leaderboardId, string entry_id)
		{
			if (!String.IsNullOrEmpty(leaderboardId) && !String.IsNullOrEmpty(entry_id))
			{
				try
				{
					// The null-conditional returns null when the service gives no response.
					return (await Session.GetService<LeaderboardService>()
						.GetLeaderboard(leaderboardId, Ixtarex.OnlinePlatform.Leaderboard.LeaderboardSort.Descending)
						.GetArbitraryEntry(entry_id, 1, World.CancellationToken))?.myEntry;
				}
				catch
				{
				}

			}

			return null;
		}
	}
}
