/*
 * Runs on the server to handle event seasons for a player profile. It checks whether each event
 * type is available or in maintenance, grants personal and clan rewards for the last season, and
 * tracks the player's best season per event. ProcessEventRewardsServer and
 * UpdateBestEventSeasonsServer walk every EventType value. Progress is recorded in dictionaries
 * keyed by the event type's name (LastReceivedClanSeasonReward, BestEventSeason,
 * LastProceedBestEventSeason), so later runs skip seasons already handled.
 */
namespace Game
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.OnlinePlatform;
    using static Ixtarex.OnlinePlatform.Leaderboard;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;

    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
    {
        /// <summary>
        /// Returns null when either id is empty or when the leaderboard call throws anything, so
        /// callers cannot tell a missing entry from a failed request. The leaderboard is always
        /// read with descending sort, and limit is passed through unchanged.
        /// </summary>
        public async Task<LeaderboardData> GetLeaderboardByEntryId(string leaderboardId, string entry_id, int? limit)
        {
            if (!string.IsNullOrEmpty(leaderboardId) && !string.IsNullOrEmpty(entry_id))
            {
                try
                {
                    return await base.Session.GetService<LeaderboardService>().GetLeaderboard(leaderboardId, LeaderboardSort.Descending).GetArbitraryEntry(entry_id, limit, base.World.CancellationToken);
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// An event counts as available only on the server, with a non-empty current event id and
        /// no maintenance; off the server the answer is false.
        /// </summary>
        public async Task<bool> IsCurrentEventAvailableServer(CancellationToken ct, EventType eventType)
        {
            if (!base.World.IsServer())
            {
                return false;
            }
            bool available = !string.IsNullOrEmpty(GetCurrentEventId(eventType));
            if (available)
            {
                available = !await IsEventInMaintenanceServer(ct, eventType);
            }
            // Checked after the maintenance await, so a cancelled token throws even when the
            // answer is already known.
            ct.ThrowIfCancellationRequested();
            return available;
        }

        /// <summary>
        /// Defaults to true (in maintenance) when not on the server or when no CRM component exists
        /// for this player, and returns false at once when the CRM fail-safe is deactivated.
        /// </summary>
        public async Task<bool> IsEventInMaintenanceServer(CancellationToken ct, EventType eventType)
        {
            if (!base.World.IsServer())
            {
                return true;
            }
            GameCrmComponent crmCmp = base.World.CRM?.GetUserComponent<GameCrmComponent>(base.FedId);
            if (crmCmp == null)
            {
                return true;
            }
            if (crmCmp.IsEventFailSafeDesactivated())
            {
                return false;
            }
            DateTime now = GetServerTime();
            DateTime maintenanceEnd = GetSupposedMaintenanceEndForType(eventType, 0);
            // Both bounds are strict, so being exactly at the supposed start or at the maintenance
            // end does not count as maintenance.
            if (GetSupposedStartForType(eventType, 0) < now && now < maintenanceEnd)
            {
                return true;
            }
            string lastEventId = GetLastEventId(eventType);
            string leaderboardId = CreateLeaderboardId(lastEventId);
            // An empty leaderboard id sets hasKey to true, which makes the result false (not in
            // maintenance). Otherwise maintenance is reported when HasEventKey finds no key for
            // the last event's leaderboard.
            bool hasKey = string.IsNullOrEmpty(leaderboardId);
            if (!hasKey)
            {
                hasKey = await HasEventKey(ct, eventType, leaderboardId);
            }
            ct.ThrowIfCancellationRequested();
            return !hasKey;
        }

        /// <summary>
        /// Guildwar uses its own end rewards; every other type is resolved by the
        /// ArenaTableComponent from rank, score and guild position.
        /// </summary>
        public async Task<List<LevelRewardData>> GetEventClanRewardList(EventType eventType, int rank, int score, int guildPosition)
        {
            if (eventType == EventType.Guildwar)
            {
                return await GW_GetGuildwarEndRewards();
            }
            return base.World.GetGlobalComponent<ArenaTableComponent>().GetClanRewardList(this, eventType, rank, score, guildPosition);
        }

        /// <summary>
        /// Marks the clan season as received for Moba or clanless players without rewarding them.
        /// It leaves the season unmarked when the entry, rank or clan component is missing, so a
        /// later run tries again.
        /// </summary>
        private async Task<bool> GiveClanEventReward(CancellationToken ct, EventType eventType, int seasonIndex)
        {
            string clanEventId = CreateClanEventId(eventType, seasonIndex);
            string leaderboardId = CreateLeaderboardId(clanEventId);
            StandardProfile profile = await base.Session.GetService<StorageService>().GetProfile().GetStandardProfile(ct);
            ct.ThrowIfCancellationRequested();
            string clanId = profile?.Clan;
            if (eventType == EventType.Moba || string.IsNullOrEmpty(clanId))
            {
                LastReceivedClanSeasonReward[eventType.ToString()] = clanEventId;
                return false;
            }
            LeaderboardEntry entry = await GetMyEntryFromArbitraryLeaderboard(leaderboardId, clanId);
            if (entry == null)
            {
                return false;
            }
            int rank = entry.Rank;
            int score = entry.Score;
            // A rank of -1 means the clan has no placing on that leaderboard.
            if (rank == -1)
            {
                return false;
            }
            GameClanComponent clanCmp = await base.World.Clan.GetUserComponentAsync<GameClanComponent>(base.FedId, ct);
            if (clanCmp == null || clanCmp.Clan == null)
            {
                return false;
            }
            // The member sort filter lives on the clan component, so the previous one is saved
            // here and put back before returning true.
            Func<ClanMember, ClanMember, int> previousFilter = clanCmp.GetFilter();
            if (eventType == EventType.Arena)
            {
                clanCmp.SelectFilter(clanCmp.ClanOrderByArenaScore);
            }
            else if (eventType == EventType.Moba)
            {
                clanCmp.SelectFilter(clanCmp.ClanOrderByMobaScore);
            }
            else if (eventType == EventType.Guildwar)
            {
                clanCmp.SelectFilter(clanCmp.ClanOrderByGuildwarScore);
            }
            // FindIndex is zero-based and gives -1 when the player is absent. After the increment
            // the first member is position 1, and an absent player becomes 0.
            int guildPosition = clanCmp.Clan.Members.FindIndex(IsOwnClanMember);
            guildPosition++;
            List<LevelRewardData> rewards = await GetEventClanRewardList(eventType, rank, score, guildPosition);
            // Rewards are sent only when the list is non-empty, but the season is marked received
            // either way.
            if (rewards != null && rewards.Count > 0)
            {
                SendEventClanReward(rewards, eventType, seasonIndex, rank, score, guildPosition);
            }
            LastReceivedClanSeasonReward[eventType.ToString()] = clanEventId;
            clanCmp.SelectFilter(previousFilter);
            return true;
        }

        /// <summary>
        /// Personal and clan rewards for the last season are checked and granted separately, so one
        /// can be granted while the other is still pending.
        /// </summary>
        public async Task ProcessEventRewardsServer(CancellationToken ct)
        {
            if (!base.World.IsServer())
            {
                return;
            }
            foreach (EventType eventType in Enum.GetValues(typeof(EventType)))
            {
                if (!await CanProcessEventReward(ct, eventType))
                {
                    continue;
                }
                int lastEventIndex = GetLastEventIndex(eventType);
                // A negative index means no season has finished yet for this type.
                if (lastEventIndex < 0)
                {
                    continue;
                }
                string eventId = CreateEventId(eventType, lastEventIndex);
                if (!HasReceivedSeasonReward(eventType, eventId))
                {
                    await GiveEventReward(eventType, eventId, lastEventIndex);
                    ct.ThrowIfCancellationRequested();
                }
                string clanEventId = CreateClanEventId(eventType, lastEventIndex);
                if (!HasReceivedClanSeasonReward(eventType, clanEventId))
                {
                    await GiveClanEventReward(ct, eventType, lastEventIndex);
                    ct.ThrowIfCancellationRequested();
                }
            }
        }

        public async Task UpdateBestEventSeasonsServer(CancellationToken ct)
        {
            if (!base.World.IsServer())
            {
                return;
            }
            foreach (EventType eventType in Enum.GetValues(typeof(EventType)))
            {
                if (!await IsCurrentEventAvailableServer(ct, eventType))
                {
                    continue;
                }
                int bestSeasonIndex = GetBestEventSeasonIndex(eventType.ToString());
                int lastProceedIndex = GetLastProceedBestEventSeasonIndex(eventType.ToString());
                int lastEventIndex = GetLastEventIndex(eventType);
                // Skips when the last index is 0 or lower, or was already processed. For example,
                // last index 5 with last processed 5 skips, while last processed 4 goes on.
                if (lastEventIndex <= 0 || lastProceedIndex >= lastEventIndex)
                {
                    continue;
                }
                // -1 means no best season is recorded yet, so the last season becomes best without
                // a comparison.
                if (bestSeasonIndex == -1)
                {
                    BestEventSeason[eventType.ToString()] = lastEventIndex;
                }
                else
                {
                    string bestEventId = CreateEventId(eventType, bestSeasonIndex);
                    string lastEventId = CreateEventId(eventType, lastEventIndex);
                    int comparison = await CompareEventResult(bestEventId, lastEventId);
                    ct.ThrowIfCancellationRequested();
                    // A positive comparison of best against last makes the last season the new
                    // best.
                    if (comparison > 0)
                    {
                        BestEventSeason[eventType.ToString()] = lastEventIndex;
                    }
                }
                // Recorded in both branches, so each season index is compared at most once.
                LastProceedBestEventSeason[eventType.ToString()] = lastEventIndex;
            }
        }
    }
}
