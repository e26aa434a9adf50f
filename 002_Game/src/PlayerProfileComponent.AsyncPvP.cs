/*
 * Refreshes a player's arena opponent list, and on the server sets or clamps the player's arena
 * score at lifecycle points. GetArenaOpponentRequest forwards the call through RemoteRequest when
 * ShouldInvoke is true. Otherwise it classifies the refresh, checks that the arena event is
 * available, and gathers candidate profiles from the leaderboard's top 10 (only for players ranked
 * 1 to 10) and from the matcher. It then parses them into ArenaOpponentList, charges currency if
 * needed, resets the free-refresh timer and winning streak, records the event index and posts the
 * transaction. The other methods run a free automatic refresh after loading the CRM component,
 * seed the score at 1000 once, and raise a negative score to 0.
 */
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    public partial class PlayerProfileComponent
    {
        public async Task<RefreshArenaOpponentListResult.Result> GetArenaOpponentRequest(CancellationToken ct, bool isFreeRefresh, bool automatic)
        {
            // When ShouldInvoke is true the call runs remotely and its boxed result is cast back;
            // the local logic below runs only otherwise.
            var remoteRequest = this.RemoteRequest(nameof(GetArenaOpponentRequest));

            if (remoteRequest.ShouldInvoke)
            {
                return (RefreshArenaOpponentListResult.Result)await remoteRequest.InvokeAsync(ct, isFreeRefresh, automatic);
            }
            // A refresh counts as in activity time when CanRefreshOpponentList allows it or when
            // the stored event index differs from the current one, so the first refresh of a new
            // arena event is treated as in time.
            var isActivityTimeValid = CanRefreshOpponentList() || (ArenaCurEventId != GetCurrentEventIndex(EventType.Arena));
            
            // This preliminary outcome is Free, InActivityTime or OutOfActyity, and it is returned
            // unchanged by the early exit below.
            var arenaRefreshResult = isFreeRefresh ? RefreshArenaOpponentListResult.Result.Free : (isActivityTimeValid ? RefreshArenaOpponentListResult.Result.InActivityTime : RefreshArenaOpponentListResult.Result.OutOfActyity);

            if (await IsCurrentEventAvailableServer(ct, EventType.Arena) == false)
            {
                ct.ThrowIfCancellationRequested();

                arenaRefreshResult = RefreshArenaOpponentListResult.Result.Failure;
                return arenaRefreshResult;
            }

            var arenaTable = World.GetGlobalComponent<ArenaTableComponent>();
            var currencyCost = arenaTable.RefreshCurrencyCost;
            
            // Outside activity time, a free refresh is refused, and so is a paid one when currency
            // is short; either way no opponents are fetched.
            if (!isActivityTimeValid && (isFreeRefresh || !HasEnoughCurrency(currencyCost)))
            {
                return arenaRefreshResult;
            }

            var matcher = World.GetGlobalComponent<MatcherComponent>();
            if (matcher != null)
            {
                var results = new List<List<JObject>>();
                var rank = await GetArenaRankTask(ct);
                // A rank of 0 or below, or above 10, skips the leaderboard candidates entirely.
                if (rank.Rank > 0 && rank.Rank <= 10)
                {
                    var leaderboardId = GetCurrentLeaderboardId(EventType.Arena);
                    // An empty leaderboard id skips the leaderboard fetch, but matcher results are
                    // still gathered.
                    if (leaderboardId != string.Empty)
                    {
                        var lb = await Session.GetService<Ixtarex.OnlinePlatform.LeaderboardService>().GetLeaderboard(leaderboardId, Ixtarex.OnlinePlatform.Leaderboard.LeaderboardSort.Descending).Top(0, 10, ct);

                        ct.ThrowIfCancellationRequested();

                        // Only entries with a valid credential are joined into the comma-separated
                        // list for the batch lookup; the deserialized profiles become one group in
                        // results.
                        var credentialStr = string.Join(",", lb.entries.Where(item => item.Credential.IsValid).Select(item => (string)item.Credential).ToArray());
                        var data = await Session.GetService<Ixtarex.OnlinePlatform.StorageService>().GetBatchProfiles(credentialStr, matcher.ArenaMatcherConfig.Selector, ct);
                        
                        ct.ThrowIfCancellationRequested();

                        var data1 = JsonConvert.DeserializeObject<List<JObject>>(data);
                        results.Add(data1);
                    }
                }

                // Matcher groups are appended after the leaderboard group, so the leaderboard
                // candidates come first in results.
                var data2 = await matcher.GetMatchesForMatcherWithLimit(ct, Session, matcher.ArenaMatcherConfig, GameCrmComponent.ArenaPrevOpponentIgnoreCount(this));
                results.AddRange(data2);

                // This is captured before parsing, so the streak rule below looks at the list as
                // it was before this refresh.
                bool hadOpponentsBefore = ArenaOpponentList.Count > 0;

                arenaRefreshResult = ParseArenaOpponent(results, true);
                if (arenaRefreshResult == RefreshArenaOpponentListResult.Result.Success)
                {
                    if (ArenaOpponentList.Count > 0)
                    {
                        // Currency is charged, and added to ArenaStats.Gem, only outside activity
                        // time and only when parsing produced at least one opponent.
                        if (!isActivityTimeValid)
                        {
                            SpendCurrency(currencyCost, Game.Tracking.SpendAction.REFRESH, Game.Tracking.Screen.ARENA);
                            ArenaStats.Gem += currencyCost.Amount;
                        }
                        ResetNextFreeRefresh();
                    }

                    if (!automatic && hadOpponentsBefore)
                    {
                        // Reset winning if new opponent, but do not reset if this meta was due to periodic refresh.
                        ArenaWinningStreak = 0;
                    }

                    // Storing the current index makes the event-change part of isActivityTimeValid
                    // false until the arena event index changes again.
                    ArenaCurEventId = GetCurrentEventIndex(EventType.Arena);
                    await PostTransaction(ct);
                }
            }
            return arenaRefreshResult;
        }

        public async Task GetArenaOpponentAszyncOnGetCrm(CancellationToken ct)
        {
            var sceneSession = World.CRM;
            if (sceneSession != null)
            {
                var crmComp = await sceneSession.GetUserComponentAsync<GameCrmComponent>(FedId, ct);

                ct.ThrowIfCancellationRequested();

                // A free, automatic refresh charges no currency and keeps the winning streak.
                await GetArenaOpponentRequest(ct, true, true);
            }
        }

        public async Task SetArenaScoreIfNotSetAszyncOnPrepareSystem(CancellationToken ct)
        {
            if (World.IsServer())
            {
                // IsArenaScoreSet is set only after UpdateArenaScore finishes without
                // cancellation, so an interrupted attempt is repeated on a later prepare.
                if (!IsArenaScoreSet && IsArenaUnlock() && await IsCurrentEventAvailableServer(ct, EventType.Arena))
                {
                    ct.ThrowIfCancellationRequested();

                    await UpdateArenaScore(ct, 1000, false);
                    ct.ThrowIfCancellationRequested();

                    IsArenaScoreSet = true;
                }
            }
        }

        public async Task<int> ClearArenaScoreAszyncOnSpawn(CancellationToken ct, int myScore)
        {
            ct.ThrowIfCancellationRequested();

            if (!World.IsServer())
            {
                return myScore;
            }

            // Only a negative score is raised to 0, and only once the initial score has been set;
            // otherwise myScore is returned unchanged.
            if (IsArenaScoreSet && myScore < 0 && IsArenaUnlock() && await IsCurrentEventAvailableServer(ct, EventType.Arena))
            {
                ct.ThrowIfCancellationRequested();

                await UpdateArenaScore(ct, 0, false);
                ct.ThrowIfCancellationRequested();

                myScore = 0;
            }
            return myScore;
        }
    }
}
