/*
 * Reads, caches and refreshes the player's arena score and rank, picks arena opponents on the
 * server, and tracks how often each champion is used in coop so it can be locked until a reset
 * date. The score readers share CachedArenaScore and the rank reader uses CachedRank; in both, -1
 * means "not fetched yet", and ResetArenaScoreCache sets both back to -1 so the next read goes to
 * storage or the leaderboard. Void wrappers start the async tasks detached on the world's
 * cancellation token and report through callbacks. Opponent picking fetches candidates through a
 * portal script call, filters them by widening score and battle-rating windows, then prunes and
 * sorts the kept list. Coop usage is a map keyed by champion id; UpdateCoopChampionUsage records a
 * use and then calls RefreshCoopLockedChampionList, which removes expired entries and applies
 * locks.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using DeltaDNA;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using static Ixtarex.Engine.RemoteAttribute;
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine.UI.Diagnostics;
    using Ixtarex.OnlinePlatform;
    using static Ixtarex.OnlinePlatform.Leaderboard;
    using Ixtarex.Sequences;
    using Ixtarex.Templates;
    using Ixtarex.Util;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Player Profile Component
    /// </summary>
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IFastAccess, IRequestResponseHandler
    {
        public Task InitArenaGroupTask(CancellationToken ct)
        {
            // Returns the join task without awaiting it, so faults and cancellation reach whoever
            // awaits the result.
            return JoinAreanGroup(ct);
        }

        /// <summary>
        /// Reads the arena score of fedId from storage. With an empty fedId it returns
        /// CachedArenaScore when that is set, and otherwise reads the field with Credential.None.
        /// Unlike GetArenaScore it never writes the cache or the arena story. Every exception,
        /// including cancellation, is swallowed, and -1 is returned if it happens before parsing.
        /// </summary>
        public async Task<int> GetArenaScoreFor(CancellationToken ct, string fedId)
        {
            int score = -1;

            try
            {
                if (!string.IsNullOrEmpty(fedId))
                {
                    string req = await Session.GetService<StorageService>().GetProfileField
                    (
                        PlayerAsyncPvPInfo.DataKeyPlayerArenaScore,
                        PermId.StorageRoERestrictedAccess,
                        fedId,
                        ct
                    );
                    // Checked after the await so that a late cancellation throws here, is caught
                    // below, and leaves the result at -1 instead of a parsed value.
                    ct.ThrowIfCancellationRequested();

                    // int.TryParse writes 0 when it fails, so an empty or non-numeric field yields
                    // 0, not the -1 default.
                    int.TryParse(req, out score);
                }
                else if (this.CachedArenaScore == -1)
                {
                    string req = await Session.GetService<StorageService>().GetProfileField
                    (
                        PlayerAsyncPvPInfo.DataKeyPlayerArenaScore,
                        PermId.StorageRoERestrictedAccess,
                        Credential.None,
                        ct
                    );
                    ct.ThrowIfCancellationRequested();

                    int.TryParse(req, out score);
                }
                else
                {
                    score = CachedArenaScore;
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception)
            {
            }

            return score;
        }

        /// <summary>
        /// forUser selects whose profile field is read. A score read for another user is always
        /// fetched from the server and is not stored in the shared CachedArenaScore.
        /// </summary>
        public async Task<int> GetArenaScore(CancellationToken ct, string forUser = "")
        {
            // Stays -1 when any step throws before TryParse runs.
            int score = -1;
            try
            {
                // An explicit user always goes to storage; only the caller's own score is served
                // from the cache.
                if (!string.IsNullOrEmpty(forUser) || this.CachedArenaScore == -1)
                {
                    string scoreString = string.Empty;
                    if(!string.IsNullOrEmpty(forUser))
                    {
                        scoreString = await Session.GetService<StorageService>().GetProfileField
                        (
                            PlayerAsyncPvPInfo.DataKeyPlayerArenaScore,
                            PermId.StorageRoERestrictedAccess,
                            forUser,
                            ct
                        );
                    }
                    else
                    {
                        scoreString = await Session.GetService<StorageService>().GetProfileField
                        (
                            PlayerAsyncPvPInfo.DataKeyPlayerArenaScore,
                            PermId.StorageRoERestrictedAccess,
                            Credential.Me,
                            ct
                        );    
                    }

                    ct.ThrowIfCancellationRequested();
                    // An unreadable field gives 0, and in the own-user branch that 0 is cached, so
                    // later calls return 0 without a server trip until ResetArenaScoreCache runs.
                    int.TryParse(scoreString, out score);
                    // Only the caller's own score updates CachedArenaScore and the arena story;
                    // scores read for another user leave both unchanged.
                    if (string.IsNullOrEmpty(forUser))
                    {
                        this.CachedArenaScore = score;
                        AddArenaStory(score, false);
                    }
                }
                else
                {
                    score = this.CachedArenaScore;
                }
            }
            catch (OnlineRequestFailedException e)
            {
                try
                {
                    // A Forbidden response is treated as the score not existing yet: the flag is
                    // cleared, the set-if-not-set routine runs, and the score is read again from
                    // the server and cached. Any other status code, or a failure during this
                    // recovery, leaves the result at -1.
                    if (e.Response != null && e.Response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                    {
                        this.IsArenaScoreSet = false;
                        await this.SetArenaScoreIfNotSetAszyncOnPrepareSystem(ct);

                        int scoreServer = await GetArenaScoreServer(ct);
                        this.CachedArenaScore = scoreServer;
                        AddArenaStory(scoreServer, false);

                        score = scoreServer;

                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }

            return score;
        }

        /// <summary>
        /// Setting both back to -1 makes the next GetArenaScore, GetArenaScoreTask and
        /// GetArenaRankTask query the server again.
        /// </summary>
        public void ResetArenaScoreCache()
        {
            this.CachedArenaScore = -1;
            this.CachedRank = -1;
        }

        /// <summary>
        /// -1 is the "not loaded" value that each reader checks before using the cached score.
        /// </summary>
        [TemplateIgnore(true)]
        public int CachedArenaScore { get; set; }
        /// <summary>
        /// Callback variant of the own-score read. Its default is 1000, not -1, so a failed read, a
        /// Forbidden response or a missing storage service all pass 1000 to the callback. Unlike
        /// GetArenaScore, the Forbidden path does not read the score again afterwards.
        /// </summary>
        public async Task GetArenaScoreTask(CancellationToken ct, Action<int> callback)
        {
            int score = 1000;

            try
            {
                if (CachedArenaScore == -1)
                {
                    // With no session or no storage service the read is skipped: the cache stays
                    // -1 and the callback gets 1000.
                    var storageService = this.Session?.GetService<StorageService>();
                    if (storageService != null)
                    {
                        string req = await storageService.GetProfileField
                        (
                           "_dhc.ArenaDefense.ArenaScore",
                            "storage_ro storage_restricted",
                            Credential.Me,
                            ct
                        );
                        ct.ThrowIfCancellationRequested();

                        int.TryParse(req, out score);
                        CachedArenaScore = score;
                        AddArenaStory(score, false);
                    }
                }
                else
                {
                    score = CachedArenaScore;
                }
            }
            catch (OnlineRequestFailedException e)
            {
                try
                {
                    if (e.Response != null && e.Response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                    {
                        this.IsArenaScoreSet = false;
                        await this.SetArenaScoreIfNotSetAszyncOnPrepareSystem(ct);
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }

            // Reached on every path, failure and cancellation included, because all exceptions
            // above are caught.
            callback?.Invoke(score);
        }

        /// <summary>
        /// Shares its name with the async GetArenaScore and is chosen by its parameter list. It
        /// runs GetArenaScoreTask detached on the world's token and returns right away.
        /// </summary>
        public void GetArenaScore(Action<int> callback = null)
        {
            MoreAsync.FireAndForgetTask(this.GetArenaScoreTask(this.World.CancellationToken, callback));
        }

        /// <summary>
        /// Reads the player's own entry from the current arena leaderboard. Top(0, 0, ct) asks for
        /// no rows, and the rank is taken from leadData.myEntry. The result is 0 when there is no
        /// event id or when any step throws. Positive ranks are also stored in EventLastKnownRank
        /// under the key "Arena".
        /// </summary>
        private async Task<int> GetArenaRankServer(CancellationToken ct)
        {
            int rank = 0;

            try
            {
                string eventId = GetCurrentLeaderboardId(EventType.Arena);
                if (eventId != string.Empty)
                {
                    LeaderboardData leadData = await this.Session.GetService<LeaderboardService>()
                        .GetLeaderboard
                    (
                        eventId,
                        LeaderboardSort.Ascending
                    ).Top
                    (
                        0, 
                        0,
                        ct
                    );
                    ct.ThrowIfCancellationRequested();

                    rank = leadData.myEntry.Rank;

                    if (rank > 0)
                    {
                        EventLastKnownRank[EventType.Arena.ToString()] = rank;
                    }
                }
            }
            catch (Exception)
            {
            }

            return rank;
        }

        private int CachedRank { get; set; }

        /// <summary>
        /// The status is Success only for a rank above 0. A cancellation marks the response as
        /// timed out; any other exception leaves the response at its defaults.
        /// </summary>
        public async Task<ArenaRankResult> GetArenaRankTask(CancellationToken ct)
        {
            ArenaRankResult response = new ArenaRankResult();
            try
            {
                if (this.CachedRank == -1)
                {
                    int rankServer = await this.GetArenaRankServer(ct);
                    // A 0 from a failed lookup is cached too. The check is only for -1, so later
                    // calls reuse that 0 until ResetArenaScoreCache.
                    this.CachedRank = rankServer;
                }

                response.Rank = this.CachedRank;
                response.Status = response.Rank > 0 ? UserInterfaceRequestResponse.RequestStatus.Success : UserInterfaceRequestResponse.RequestStatus.Failure;
            }
            catch (Exception error)
            {
                if (error is OperationCanceledException)
                {
                    response.SetTimeout(false);
                }
            }

            return response;
        }

        public string DefenseTeamId { get; set; }

        public event DefenseSetupDelegate OnDefenseSet;

        [Remote(Permission.Owner, Permission.Server, runInMenu: true)]
        private async Task SetDefenseTeamIdRequest(CancellationToken ct, string ID)
        {
            // The id is assigned before PostTransaction is awaited; OnDefenseSet is not raised
            // here.
            this.DefenseTeamId = ID;
            await this.PostTransaction(ct);
        }

        private async Task SetDefenseTeamIdTask(string ID, CancellationToken ct)
        {
            // Swallows every failure, so the detached task started by SetDefenseTeamId never
            // faults.
            try
            {
                await this.SetDefenseTeamIdRequest(ct, ID);
            }
            catch (Exception)
            {
            }
        }

        public void SetDefenseTeamId(string ID)
        {
            MoreAsync.FireAndForgetTask(this.SetDefenseTeamIdTask(ID, this.World.CancellationToken));
        }

        public event EventHandler<SetAsyncTeamEventArgs> SetAsyncTeamEvent;

        public event EventHandler<AsyncPlayedEventArgs> AsyncPlayedEvent;
        
        #region Toolset Methods

        /// <summary>
        /// Maps labels to values for the debug arena score picker, which finds it by the name given
        /// in DebugMethodParam. Each get builds a new dictionary, so changes to one result do not
        /// affect later reads.
        /// </summary>
        public static Dictionary<string, object> Arena_Score_Values
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "10", 10 },
                    { "20", 20 },
                    { "50", 50 },
                    { "100", 100 },
                    { "200", 200 },
                    { "500", 500 },
                    { "1000", 1000 },
                    { "-10", -10 },
                    { "-20", -20 },
                    { "-50", -50 },
                    { "-100", -100 },
                    { "-200", -200 },
                    { "-500", -500 },
                    { "-1000", -1000 }
                };
            }
        }

        /// <summary>
        /// Each debug entry in this region gets the current profile from the application's world
        /// and starts the matching remote request detached; with no profile it does nothing.
        /// </summary>
        [Debug("Arena")]

        public static void Cheat_ArenaScore([DebugMethodParam("Arena_Score_Values")] int value)
        {
            PlayerProfileComponent profile = GameApplication.Instance.World.GetProfile();
            if (profile != null)
            {
                MoreAsync.FireAndForgetTask(profile.CheatRequest_ArenaScore(value));
            }
        }

        [Remote(Permission.Owner, Permission.Server, runInMenu: true)]
        private async Task CheatRequest_ArenaScore(int value)
        {
        }

        [Debug("Arena")]
        public static void Cheat_ArenaRevengeAdd()
        {
            PlayerProfileComponent profile = GameApplication.Instance.World.GetProfile();
            if (profile != null)
            {
                MoreAsync.FireAndForgetTask(profile.CheatRequest_ArenaRevengeAdd());
            }
        }

        [Remote(Permission.Owner, Permission.Server, runInMenu: true)]
        private async Task CheatRequest_ArenaRevengeAdd()
        {
        }

        [Debug("Arena")]
        public static void Cheat_ArenaRevengeClear()
        {
            PlayerProfileComponent profile = GameApplication.Instance.World.GetProfile();
            if (profile != null)
            {
                MoreAsync.FireAndForgetTask(profile.CheatRequest_ArenaRevengeClear());
            }
        }

        [Remote(Permission.Owner, Permission.Server, runInMenu: true)]
        private async Task CheatRequest_ArenaRevengeClear()
        {
        }

        [Debug("Arena")]
        public static void Cheat_ArenaRevengeResetAttempts()
        {
            PlayerProfileComponent profile = GameApplication.Instance.World.GetProfile();
            if (profile != null)
            {
                MoreAsync.FireAndForgetTask(profile.CheatRequest_ArenaRevengeResetAttempts());
            }
        }

        [Debug("Arena")]
        public static void Cheat_ArenaResetDefenseCooldown()
        {
            PlayerProfileComponent profile = GameApplication.Instance.World.GetProfile();
            if (profile != null)
            {
                MoreAsync.FireAndForgetTask(profile.CheatRequest_ResetArenaDefenseCooldown());
            }
        }

        [Remote(Permission.Owner, Permission.Server, runInMenu: true)]
        private async Task CheatRequest_ResetArenaDefenseCooldown()
        {
        }

        [Remote(Permission.Owner, Permission.Server, runInMenu: true)]
        private async Task CheatRequest_ArenaRevengeResetAttempts()
        {
        }

        public void DebugGetWorthyArenaOpponent(bool isFreeRefresh, Action<RefreshArenaOpponentListResult> callback = null)
        {
            // Runs the debug refresh detached on the world's token; the outcome reaches only the
            // callback.
            MoreAsync.FireAndForgetTask(this.DebugGetWorthyArenaOpponentTask(this.World.CancellationToken, isFreeRefresh, callback));
        }

        /// <summary>
        /// Wraps the remote overload. It stores ResultState on success, marks a timeout on
        /// cancellation and sets Failure on any other exception. The callback runs in all three
        /// cases.
        /// </summary>
        private async Task DebugGetWorthyArenaOpponentTask(CancellationToken ct, bool isFreeRefresh, Action<RefreshArenaOpponentListResult> callback)
        {
            RefreshArenaOpponentListResult response = new RefreshArenaOpponentListResult();

            try
            {
                response.ResultState = await this.DebugGetWorthyArenaOpponentTask(ct, isFreeRefresh);
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(false);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            callback?.Invoke(response);
        }

        /// <summary>
        /// Clears ArenaOpponentList first, so any failure leaves it empty. It calls the portal
        /// script through MatcherComponent with uid set to this FedId, drops the first child of the
        /// interpreted response, and passes the rest as a single page of opponent objects. It
        /// returns Failure when the world has no GameServerComponent or the response fails the
        /// checks.
        /// </summary>
        [Remote(Permission.System, Permission.Server, runInMenu: true)]
        private async Task<RefreshArenaOpponentListResult.Result> DebugGetWorthyArenaOpponentTask(CancellationToken ct, bool isFreeRefresh, bool automatic = false)
        {
            ArenaOpponentList.Clear();

            GameServerComponent server = this.World.Server as GameServerComponent;
            if (server != null)
            {
                List<APIParamDef> parameters = new List<APIParamDef>();
                parameters.Add(new APIParamDef() { Name = "uid", Value = this.FedId });

                ApiResponse response = await MatcherComponent.APIRequest("servermembers.CallPortalScriptByName", parameters, ct);
                ct.ThrowIfCancellationRequested();

                if (response != null && MatcherComponent.CheckResponse(response) && MatcherComponent.InterpretResponse(response) != null)
                {
                    List<JToken> tokens = MatcherComponent.InterpretResponse(response).Children().ToList();
                    if (tokens.Count >= 0)
                    {
                        // The score window is centred on the cached score; while the cache is
                        // still -1, the window is centred on -1.
                        int score = this.CachedArenaScore;
                        // An empty token list makes RemoveAt(0) throw; the wrapper above then
                        // reports Failure. The remaining tokens must each be a JObject, or ToList
                        // throws during the cast.
                        tokens.RemoveAt(0);
                        return this.DebugParseArenaOpponent(new List<List<JObject>> { tokens.Cast<JObject>().ToList() }, isFreeRefresh, score);
                    }
                }
            }

            return RefreshArenaOpponentListResult.Result.Failure;
        }

        /// <summary>
        /// Works only on the server; clients get Failure. It turns each JSON object into a matcher
        /// item from UserId, NickName and ArenaDefenseStory. When isReset, it picks opponents by
        /// windows. It then builds each entry's ArenaOpponentInfo, removes unusable entries and
        /// sorts the rest. Any non-empty resultList returns Success, even if no opponent is left.
        /// </summary>
        private RefreshArenaOpponentListResult.Result DebugParseArenaOpponent(List<List<JObject>> resultList, bool isReset, int score)
        {
            if (this.World.IsServer())
            {
                if (resultList.Count > 0)
                {
                    var opponentList = new List<MatcherComponent.MatcherArenaItem>();
                    var matcherCmp = this.World.GetGlobalComponent<MatcherComponent>();

                    foreach (List<JObject> resultPage in resultList)
                    {
                        // The DebugArenaMatcherConfig.Limit check runs only between pages, so a
                        // single page can push opponentList past that limit.
                        if (opponentList.Count >= matcherCmp.DebugArenaMatcherConfig.Limit)
                        {
                            break;
                        }

                        resultPage.ForEach
                        (
                            list => opponentList.Add
                            (
                                new MatcherComponent.MatcherArenaItem
                                (
                                    (string)list.GetValue("UserId"),
                                    (string)list.GetValue("NickName"),
                                    null,
                                    PlayerArenaStoryEntry.ConvertToJObject(list.GetValue("ArenaDefenseStory").ToString())
                                )
                            )
                        );
                    }

                    if (isReset)
                    {
                        // Heroes ordered from highest to lowest battle rating, so the first
                        // indices hold the strongest champions.
                        List<HeroDef> heroes = Heroes.OrderByDescending(x => GetChampionBattleRating(x)).ToList();

                        const int BATTLE_RATING_TOP_PERCENT_DEFAULT = 0;
                        const float BATTLE_RATING_TOP_PERCENT = 1 / 5.0f;
                        const float BATTLE_RATING_BOTTOM_PERCENT = 1 / 2.0f;
                        int bob = 0;
                        int topBattleRating = BATTLE_RATING_TOP_PERCENT_DEFAULT;
                        // The score window starts at score ± REVENGE_LIST_SIZE; with a score of
                        // 1200 it spans 1200 - REVENGE_LIST_SIZE to 1200 + REVENGE_LIST_SIZE
                        // before any widening.
                        int bottomScore = score - REVENGE_LIST_SIZE;
                        int topScore = score + REVENGE_LIST_SIZE;
                        int bottomBattleRating = 0;
                        // At most four heroes are summed. The pre-decrement loop below visits
                        // indices count-1 down to 0, which is 3, 2, 1, 0 for four heroes, so bob
                        // is the total rating of the strongest four.
                        int count = Math.Min(heroes.Count, 4);
                        // Each pass keeps any opponent inside both windows, then widens score by
                        // 10 each way and battle rating by 100 each way. The loop runs only when
                        // the pool holds at least Limit distinct players, and stops once ArenaOpponentList
                        // reaches Limit.
                        while (--count >= 0)
                        {
                            bob += GetChampionBattleRating(heroes[count]);
                        }

                        // Example: bob = 1000 gives bottom 1000 - 500 = 500 and top 1000 + 200 =
                        // 1200; the int casts drop fractions.
                        bottomBattleRating = bob - (int)(bob * BATTLE_RATING_BOTTOM_PERCENT);
                        topBattleRating = bob + (int)(bob * BATTLE_RATING_TOP_PERCENT);

                        this.ArenaOpponentList.Clear();

                        while
                        (
                            (opponentList.Select(x => x.Player.PlayerFedID).Distinct().Count() >= matcherCmp.ArenaMatcherConfig.Limit
                            && this.ArenaOpponentList.Count < matcherCmp.ArenaMatcherConfig.Limit)
                        )
                        {
                            // A return inside this lambda skips only the current item; ForEach
                            // goes on with the next one.
                            opponentList.ForEach
                            (
                                item =>
                                {
                                    // item.Ranking is tested against the score window and
                                    // item.BattleRating against the rating window; both must hold.
                                    if
                                    (
                                       item.Ranking >= bottomScore
                                       && item.Ranking <= topScore
                                       && item.BattleRating >= bottomBattleRating
                                       && item.BattleRating <= topBattleRating
                                    )
                                    {
                                        if(this.ArenaOpponentList.Count >= matcherCmp.ArenaMatcherConfig.Limit)
                                        {
                                            return;
                                        }

                                        // Works as a duplicate check: if any listed opponent
                                        // already has this FedId, the lambda returns before
                                        // adding, so later widened passes do not add the same
                                        // player twice.
                                        foreach
                                        (
                                            ArenaOpponent opponent in this.ArenaOpponentList
                                                                        .Where
                                                                        (
                                                                            opponent =>
                                                                                opponent.FedId == item.Player.PlayerFedID
                                                                        )
                                        )
                                        {
                                            return;
                                        }

                                        PlayerProfileComponent.ArenaOpponent arenaOpponentInfo =
                                            new PlayerProfileComponent.ArenaOpponent
                                            (
                                                item.Player,
                                                item.Ranking,
                                                item.BattleRating,
                                                item.PlayerDefense,
                                                item.CrowdStrength,
                                                item.ArenaDefenseStory
                                            );

                                        this.ArenaOpponentList.Add(arenaOpponentInfo);
                                    }
                                }
                            );

                            // Widening after each pass lets later passes accept players outside
                            // the first windows.
                            bottomScore -= 10;
                            topScore += 10;
                            bottomBattleRating -= 100;
                            topBattleRating += 100;
                        }
                    }

                    // Gives each entry a new ArenaOpponent copied from its own fields. The
                    // RemoveAll and the sort below read through ArenaOpponentInfo, so this step
                    // must run before them.
                    this.ArenaOpponentList.ForEach
                    (
                        item =>
                        {
                            var playerProfileBatchInfo =
                            new PlayerProfileComponent.ArenaOpponent
                            (
                                item.Player,
                                item.Ranking,
                                item.BattleRating,
                                item.PlayerDefense,
                                item.CrowdStrength,
                                item.ArenaDefenseStory
                            );

                            item.ArenaOpponentInfo = playerProfileBatchInfo;
                        }
                    );

                    // Removes entries with no fed id and entries whose info has no defending
                    // heroes, so every kept opponent has a defense to fight.
                    this.ArenaOpponentList.RemoveAll
                    (
                        (item) =>
                            string.IsNullOrEmpty(item.FedId)
                            || item.ArenaOpponentInfo == null
                            || item.ArenaOpponentInfo.HeroesDefenseList == null
                            || item.ArenaOpponentInfo.HeroesDefenseList.Count == 0
                    );

                    // Sorts ascending by battle rating, with ties ordered by score.
                    this.ArenaOpponentList =
                                this.ArenaOpponentList.OrderBy
                                (
                                    (item) => item.ArenaOpponentInfo.BattleRating
                                )
                                .ThenBy
                                (
                                    (item) => item.ArenaOpponentInfo.Score
                                )
                                .ToList();

                    return RefreshArenaOpponentListResult.Result.Success;
                }
            }
            else
            {
                return RefreshArenaOpponentListResult.Result.Failure;
            }

            // Reached on the server when resultList is empty.
            return RefreshArenaOpponentListResult.Result.Failure;
        }
        #endregion

        public event EventHandler CoopRewardEarnedEvent;

        /// <summary>
        /// Maps a champion's UniqueID to its coop usage and per-difficulty availability. The
        /// accessors pass straight through to _coopChampionUsage, which can be null until
        /// UpdateCoopChampionUsage creates it.
        /// </summary>
        [SyncReliable(persist: -1, dirtyMode: SyncAttribute.DirtyAttributeMode.UserRequest)]
        [TemplateIgnore(false)]
        public Dictionary<int, CoopChampionInfo> CoopChampionUsage
        {
            get
            {
                return _coopChampionUsage;
            }
            set
            {
                _coopChampionUsage = value;
            }
        }

        /// <summary>
        /// Chooses per-difficulty or global expiry using the server's COOPChampionLockPerDifficulty
        /// flag. It loops over a ToList snapshot of the keys, so entries can be removed while the
        /// loop runs.
        /// </summary>
        public void RefreshCoopLockedChampionList()
        {
            GameServerComponent serverComponent = this.World.Server as GameServerComponent;

            foreach (var kvp in _coopChampionUsage.Keys.ToList())
            {
                //Difficulty mechanic
                if (serverComponent.COOPChampionLockPerDifficulty)
                {
                    // Difficulties 0 to 3 are checked. A difficulty whose reset date is set (not
                    // MinValue.Date) and is today or earlier is removed.
                    for (int iDifficulty = 0; iDifficulty < 4; iDifficulty++)
                    {
                        DateTime resetTime = _coopChampionUsage[kvp].GetNextResetTime(iDifficulty);
                        // Only dates are compared, so a reset dated today counts as reached from
                        // 00:00 UTC.
                        if (resetTime != DateTime.MinValue.Date && resetTime <= DateTime.UtcNow.Date)
                        {
                            _coopChampionUsage[kvp].DifficultyAvailability.Remove(iDifficulty);

                            if (_coopChampionUsage[kvp].DifficultyAvailability.Count == 0)
                            {
                                _coopChampionUsage.Remove(kvp);
                                // The entry has just been removed, so indexing it for the next
                                // difficulty would throw KeyNotFoundException; break moves on to
                                // the next champion.
                                break;
                            }
                        }
                    }
                }
                //Global Mechanic
                else
                {
                    // In global mode, a reset time at or before now frees the champion by removing
                    // its entry. Otherwise, once its total uses reach COOPChampionMaxUseCount,
                    // every difficulty is locked.
                    if (_coopChampionUsage[kvp].GetNextResetTime() <= DateTime.UtcNow)
                    {
                        _coopChampionUsage.Remove(kvp);
                    }
                    else if (_coopChampionUsage[kvp].GetGlobalUseCount() >= serverComponent.COOPChampionMaxUseCount)
                    {
                        // Example: with a duration of 3, a check made at any hour on day D locks
                        // until D+3 at 00:00 UTC. In per-event mode, the end date of the active
                        // coop boss event replaces this date when there is such an event.
                        DateTime lockDuration = DateTime.UtcNow.Date.AddDays(serverComponent.COOPChampionLookDuration);

                        //Event mechanic
                        if (serverComponent.COOPChampionLockPerEvent)
                        {
                            lockDuration = GetActiveCOOPBossEvent()?.EndDate ?? lockDuration;
                        }

                        _coopChampionUsage[kvp].LockAllDifficulties(lockDuration);
                    }
                }
            }

        }

        /// <summary>
        /// Records one use of champion UId at a difficulty. The steps run in order: create the map
        /// if needed, compute the reset date, ensure the entry and its difficulty slot, set the
        /// reset time once, increment the count, lock if the limit is reached, then refresh. The
        /// reset date is today plus LockDuration days, or the active event's end date when the
        /// server locks per event.
        /// </summary>
        public void UpdateCoopChampionUsage(int UId, int maxUseCount, Difficulty difficulty, int LockDuration, bool lockPerDifficulty)
        {
            if (_coopChampionUsage == null)
            {
                _coopChampionUsage = new Dictionary<int, CoopChampionInfo>();
            }

            DateTime ctNextResetTime = DateTime.UtcNow.Date.AddDays(LockDuration);

            //Event mechanic
            if ((this.World.Server as GameServerComponent).COOPChampionLockPerEvent)
            {
                ctNextResetTime = GetActiveCOOPBossEvent()?.EndDate ?? ctNextResetTime;
            }

            // A new entry starts with the computed reset date; an existing entry keeps its own.
            if (!_coopChampionUsage.ContainsKey(UId))
            {
                _coopChampionUsage[UId] = new CoopChampionInfo(ctNextResetTime);
            }

            if (!_coopChampionUsage[UId].DifficultyAvailability.ContainsKey((int)difficulty))
            {
                _coopChampionUsage[UId].DifficultyAvailability[(int)difficulty] = new CoopChampionInfo.Availability();
            }

            // The reset time is set only while it is still MinValue.Date, so the window starts at
            // the first use and later uses do not extend it.
            if (_coopChampionUsage[UId].DifficultyAvailability[(int)difficulty].ResetTime == DateTime.MinValue.Date)
            {
                _coopChampionUsage[UId].DifficultyAvailability[(int)difficulty].ResetTime = ctNextResetTime;
            }

            _coopChampionUsage[UId].DifficultyAvailability[(int)difficulty].UseCount++;

            if (lockPerDifficulty)
            {
				// Example: with maxUseCount 2, the first use sets UseCount to 1 and nothing is
				// locked; the second sets it to 2 and sets NextPossibleUse to the reset date.
				if (_coopChampionUsage[UId].DifficultyAvailability[(int)difficulty].UseCount >= maxUseCount)
                {
                    _coopChampionUsage[UId].DifficultyAvailability[(int)difficulty].NextPossibleUse = ctNextResetTime;
                }
            }
            else if (_coopChampionUsage[UId].GetGlobalUseCount() >= maxUseCount)
            {
                _coopChampionUsage[UId].LockAllDifficulties(ctNextResetTime);
            }

            // Runs last, so expired entries are pruned and locks applied right after each recorded
            // use. It picks its mode from the server's COOPChampionLockPerDifficulty flag, not
            // from the lockPerDifficulty argument.
            RefreshCoopLockedChampionList();
        }

        /// <summary>
        /// Champions with no entry, including entries the refresh has pruned, count as 0 uses.
        /// </summary>
        public int GetChampionUseCount(int UId)
        {
            if (_coopChampionUsage.ContainsKey(UId))
            {
                return _coopChampionUsage[UId].GetGlobalUseCount();
            }
            return 0;
        }

        public DateTime GetCoopNextPossibleUse(int UId, Difficulty difficulty)
        {
            if (_coopChampionUsage.ContainsKey(UId))
            {
                return _coopChampionUsage[UId].GetNextPossibleUse((int)difficulty);
            }

            // MinValue.Date means no lock, so a champion with no entry compares as usable.
            return DateTime.MinValue.Date;
        }

        public DateTime GetCoopNextPossibleUse(int UId)
        {
            // Same check as the two-argument overload, fixed to Normal difficulty.
            return GetCoopNextPossibleUse(UId, Difficulty.Normal);
        }

        private bool IsChampionUsable(int UId, Difficulty difficulty)
        {
            // Usable when the next possible use is at or before server time. The lock dates
            // themselves are computed from DateTime.UtcNow.
            return GetCoopNextPossibleUse(UId, difficulty) <= GetServerTime();
        }

        /// <summary>
        /// Returns false when there is no active coop boss event or it gives no minimum battle
        /// rating for the difficulty. Otherwise it returns true if any hero is unlocked at that
        /// difficulty and meets the minimum. Example: minimum 500 and an unlocked hero rated 520
        /// gives true.
        /// </summary>
        public bool HasAnyCoopAvailableChampion(Difficulty difficulty)
        {
            int? minBr = GetActiveCOOPBossEvent()?.GetMinBR(difficulty);

            if (minBr == null)
            {
                return false;
            }

            // FirstOrDefault stops at the first hero that passes both checks.
            return Heroes.FirstOrDefault(x => IsChampionUsable(x.UniqueID, difficulty) && (GetChampionBattleRating(x) >= minBr)) != null;
        }
    }
}
