/*
 * Builds matchmaking and player-profile data for the matcher. Matches are fetched with a 5-second
 * limit. A full profile item is assembled for the local player. Profile lookups for other
 * credentials are answered from a per-credential cache, falling back to storage. The list and
 * profile-lookup methods first ask MakeRemote whether to forward the call, and run locally only
 * when ShouldInvoke is false. Failures are swallowed, so callers get an empty list, a partly
 * filled item or null rather than an exception.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Logs;
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler
    {
        /// <summary>
        /// Returns match ids from MatcherComponent for the given config, or an empty list when the
        /// call fails or overruns.
        /// </summary>
        public async Task<List<string>> GetMatchesIdListWithConfigAsync(CancellationToken ct, MatcherComponent.MatcherConfig config)
        {
            var remoteContext = MakeRemote(ct, false, "GetMatchesRequest", @"D:\Projects\DHC\Android\trunk\Game\Components\Meta\MatcherComponent.cs", "GetMatchesRequest", 173, WAIT_SYNC_MS);
            // When the remote context says to invoke, the same config is passed through
            // InvokeAsync and the result is cast back to a list.
            if (remoteContext.ShouldInvoke)
                return (List<string>)await remoteContext.InvokeAsync(ct, config);

            List<string> result = null;
            try
            {
                using (var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    // The linked source is cancelled after 5000 ms or whenever ct is cancelled,
                    // whichever comes first.
                    timeoutSource.CancelAfter(5000);
                    result = await World.GetGlobalComponent<MatcherComponent>().GetMatchesForMacher(ct, Session, config);
                    // The deadline is checked only after the matcher returns. For example, a reply
                    // arriving after 6 s is discarded by this throw and becomes an empty list.
                    timeoutSource.Token.ThrowIfCancellationRequested();
                }
            }
            catch
            {
                result = null;
            }

            // Any exception, including the cancellation above, ends here as an empty list, never
            // null.
            return result ?? new List<string>();
        }

        /// <summary>
        /// Fills name, level, ratings and the three defence loadouts synchronously. The avatar path
        /// is empty when there is no hero rep.
        /// </summary>
        public async Task<MatcherComponent.MatcherPlayerProfileItem> GetBaseMatcherPlayerProfileItem(CancellationToken ct)
        {
            var item = new MatcherComponent.MatcherPlayerProfileItem
            {
                FedId = (string)FedId,
                Avatar = GetHeroRep() == null ? "" : $"heroPortraits/{GetHeroRep().HeroID}.png",
                Level = GetPlayerLevel(),
                PlayerName = PlayerName,
                BattleRating = GetPlayerProfileBattleRating(),
                MobaScore = MobaSection.EloScore,
                HeroesDefenseList = GetSimplifiedLoadoutHero(ArenaDefenseLoadoutName, false),
                GuildwarDefenseList1 = GetSimplifiedLoadoutHero(GuildwarDefenseLoadoutName, false),
                GuildwarDefenseList2 = GetSimplifiedLoadoutHero(GuildwarDefenseLoadoutName2, false)
            };
            // Scores, ranks, clan and league images are added afterwards by FillMyInfo on the same
            // object.
            await FillMyInfo(ct, item);
            return item;
        }

        /// <summary>
        /// Each leaderboard lookup has its own catch, so a disabled arena or moba still lets the
        /// later steps run. The outer catch abandons the rest on any other failure and leaves the
        /// item partly filled.
        /// </summary>
        public async Task FillMyInfo(CancellationToken ct, MatcherComponent.MatcherPlayerProfileItem item)
        {
            try
            {
                // The task refreshes CachedArenaScore, which is read on the next line.
                await GetArenaScoreTask(ct, null);
                item.ArenaScore = CachedArenaScore;
                if (item.ArenaScore == -1)
                {
                    // A cached score of -1 means no score, so it becomes 1000. Any other value,
                    // such as 1250, is kept.
                    item.ArenaScore = 1000; //BaseArenaTrophies
                }

                try
                {
                    // During maintenance the leaderboard id is rebuilt from the last event id,
                    // otherwise the current leaderboard is used.
                    var lbId = IsCurrentEventInMaintenance(EventType.Arena)
                        ? CreateLeaderboardId(GetLastEventId(EventType.Arena))
                        : GetCurrentLeaderboardId(EventType.Arena);
                    var lbData = await Session
                        .GetService<LeaderboardService>()
                        .GetLeaderboard(lbId)
                        .GetArbitraryEntry((string)FedId, 1, ct);
                    // The rank is set only when the player has an entry with a rank, otherwise
                    // ArenaRank keeps its prior value.
                    if (lbData.myEntry?.Rank != null)
                    {
                        item.ArenaRank = lbData.myEntry.Rank;
                    }
                }
                catch (Exception knownIssue) // arena disabled or no leaderboards ids
                {

                }

                try
                {
                    var lbId = IsCurrentEventInMaintenance(EventType.Moba)
                        ? CreateLeaderboardId(GetLastEventId(EventType.Moba))
                        : GetCurrentLeaderboardId(EventType.Moba);
                    var lbData = await Session
                        .GetService<LeaderboardService>()
                        .GetLeaderboard(lbId)
                        .GetArbitraryEntry((string)FedId, 1, ct);
                    if (lbData.myEntry?.Rank != null)
                    {
                        item.MobaRank = lbData.myEntry.Rank;
                    }
                }
                catch (Exception knownIssue) // moba disabled or no leaderboards ids
                {
                    
                }

                var clanComponent = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, ct);
                if (clanComponent != null && clanComponent.HasClan)
                {
                    item.ClanId = clanComponent.Clan.Id;
                    item.ClanInfo = clanComponent.Clan.GetPublicInfo();                    
                }

                var ArenaComp = World.GetGlobalComponent<ArenaTableComponent>();
                if (ArenaComp != null)
                {
                    // League lookup uses the rank and score filled above, so this must run after
                    // the leaderboard blocks.
                    var lg = ArenaComp.GetLeagueInfo(this, EventType.Arena, item.ArenaRank, item.ArenaScore);
                    if (lg != null)
                        item.ArenaLeagueImagePath = lg.LeagueImagePath;
                    var lgMoba = ArenaComp.GetLeagueInfo(this, EventType.Moba, item.MobaRank, item.MobaScore);
                    if (lgMoba != null)
                        item.MobaLeagueImagePath = lgMoba.LeagueImagePath;
                }
            }
            catch (Exception knownIssue)
            {
                
            }
        }

        /// <summary>
        /// Resolves a credential in this order: the cache, then the local player's own FedId, then
        /// a storage fetch. Only storage results are cached.
        /// </summary>
        public async Task<MatcherComponent.MatcherPlayerProfileItem> GetPlayerProfileBasedOnConfigAsync(string credential, CancellationToken ct)
        {
            var remoteContext = MakeRemote(ct, false, "GetPlayerProfileRequest", @"D:\Projects\DHC\Android\trunk\Game\Components\Meta\MatcherComponent.PlayerProfile.cs", "GetPlayerProfileRequest", 230, 4000);
            if (remoteContext.ShouldInvoke)
            {
                // The remote path passes the credential and token through and casts the reply.
                return (MatcherComponent.MatcherPlayerProfileItem)await remoteContext.InvokeAsync(credential, ct);
            }
            MatcherComponent.MatcherPlayerProfileItem item =null;

            try
            {
                if (MatcherPlayerProfileItemCache.ContainsKey(credential))
                {
                    item = MatcherPlayerProfileItemCache[credential];
                }
                else if (credential == (string)FedId)
                {
                    item = await GetBaseMatcherPlayerProfileItem(ct);
                }
                else
                {
                    StorageService storageService = Session.GetService<StorageService>();
                    MatcherComponent mc = World.GetGlobalComponent<MatcherComponent>();
                    // If either the storage service or MatcherComponent is missing, nothing is
                    // fetched and null is returned.
                    if (storageService != null && mc != null)
                    {
                        var result = await storageService.GetBatchProfiles(credential, mc.PlayerProfileSelector, ct);

                        item = await GetDataForMatcherAsync(result, ct);
                        // The freshly built item is stored under the credential, so later calls
                        // skip the storage round trip.
                        MatcherPlayerProfileItemCache.Add(credential, item);
                    }
                }
            }
            catch(Exception e)
            { }
            // The result is null when the lookup threw before assignment.
            return item;
        }
    }
}
