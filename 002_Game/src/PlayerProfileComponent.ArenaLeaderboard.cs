/*
 * Builds server-side matcher and leaderboard data for a player profile. A profile item is created
 * from JSON and then given arena and moba ranks, league images, friend status and clan info. Arena
 * scores are posted for the player and, when allowed, for the selected opponent. UpdateArenaScore
 * writes the score to profile storage and then calls PostLeaderboardArena with an opponent score
 * of -1, so that method fetches the opponent's current score and reposts it. Exceptions in these
 * paths are caught and dropped, so callers get null or a completed task instead of an error.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Newtonsoft.Json;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Aspects;
using static Ixtarex.OnlinePlatform.StorageApi;
using static Ixtarex.OnlinePlatform.Leaderboard;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, IFastAccess
    {
        /// <summary>
        /// On a client this returns null at once. On the server it returns null unless the JSON
        /// holds a usable single profile.
        /// </summary>
        public async Task<MatcherComponent.MatcherPlayerProfileItem> GetDataForMatcherAsync(string result, CancellationToken ct)
        {
            if (this.World.IsServer())
            {
                MatcherComponent.MatcherPlayerProfileItem profileItem = null;
                try
                {
                    var tempObjList = JsonConvert.DeserializeObject<List<JObject>>(result);
                    // Only a list of exactly one object yields an item. Zero or several objects
                    // leave profileItem null, and null is returned.
                    if (tempObjList.Count == 1)
                    {
                        profileItem = new MatcherComponent.MatcherPlayerProfileItem(tempObjList.First());
                        
                        // Each rank lookup has its own try, so a failed arena query does not stop
                        // the moba lookup. A failed lookup leaves the rank as the constructor set
                        // it.
                        try
                        {
                            string leaderboardArenaId = this.GetCurrentLeaderboardId(EventType.Arena);
                            LeaderboardData arenaLeaderboardData = await this.Session.GetService<LeaderboardService>()
                                          .GetLeaderboard(leaderboardArenaId, LeaderboardSort.Descending)
                                          .GetArbitraryEntry(profileItem.FedId, 1, ct);
                            // The rank is copied only when the board returned an entry for this
                            // FedId.
                            if (arenaLeaderboardData.myEntry is object)
                                profileItem.ArenaRank = arenaLeaderboardData.myEntry.Rank;
                        }
                        catch (Exception)
                        {
                        }
                        
                        try
                        {
                            string leaderboardMobaId = this.GetCurrentLeaderboardId(EventType.Moba);
                            LeaderboardData mobaLeaderboardData = await this.Session.GetService<LeaderboardService>()
                                          .GetLeaderboard(leaderboardMobaId, LeaderboardSort.Descending)
                                          .GetArbitraryEntry(profileItem.FedId, 1, ct);
                            if (mobaLeaderboardData.myEntry is object)
                                profileItem.MobaRank = mobaLeaderboardData.myEntry.Rank;
                        }
                        catch (Exception)
                        {
                        }
                        
                        var arenaTableComponent = this.World.GetGlobalComponent<ArenaTableComponent>();
                        if (arenaTableComponent is object)
                        {
                            // League info comes from the rank and score set above. A null result
                            // leaves the image path untouched.
                            ArenaTableComponent.LeagueInfo arenaLeagueInfo = arenaTableComponent.GetLeagueInfo(this, EventType.Arena, profileItem.ArenaRank, profileItem.ArenaScore, 0);
                            if (arenaLeagueInfo is object)
                                profileItem.ArenaLeagueImagePath = arenaLeagueInfo.LeagueImagePath;
                            
                            ArenaTableComponent.LeagueInfo mobaLeagueInfo = arenaTableComponent.GetLeagueInfo(this, EventType.Moba, profileItem.MobaRank, profileItem.MobaScore, 0);
                            if (mobaLeagueInfo is object)
                                profileItem.MobaLeagueImagePath = mobaLeagueInfo.LeagueImagePath;
                        }
                        
                        // The social component belongs to the requesting player (this.FedId), and
                        // friendship is tested against the profile being matched.
                        var socialComponent = this.World.Social.GetUserComponent<GameSocialComponent>(this.FedId);
                        if (socialComponent is object)
                            profileItem.IsFriend = socialComponent.IsFriend(profileItem.FedId);
                        
                        var clanComponent = this.World.Clan.GetUserComponent<GameClanComponent>(this.FedId);
                        // The clan is fetched only for a non-empty ClanId. The null-conditional
                        // chain turns a missing result or clan into a null ClanInfo.
                        if (clanComponent is object && !string.IsNullOrEmpty(profileItem.ClanId))
                        {
                            GetClanResult getClanResult = await clanComponent.GetClan(ct, profileItem.ClanId);
                            profileItem.ClanInfo = getClanResult?.Clan?.GetPublicInfo();
                        }
                    }
                }
                catch (Exception)
                {
                }
                // If an exception is thrown after construction, the partly filled item is still
                // returned.
                return profileItem;
            }
            return null;
        }

        /// <summary>
        /// The post itself uses the world's cancellation token. The caller's ct is checked after
        /// each step, and the resulting exception is caught below.
        /// </summary>
        public async Task PostLeaderboardArena(CancellationToken ct, int myScore, int oppScore, bool canPostOpp)
        {
            try
            {
                string leaderboardId = this.GetCurrentLeaderboardId(EventType.Arena);
                LeaderboardsComponent leaderboards = this.World.GetGlobalComponent<LeaderboardsComponent>();
                await this.Session.GetService<LeaderboardService>()
                          .GetLeaderboard(leaderboardId, LeaderboardSort.Descending)
                          .PostScore(myScore, this.SocialPlayerName, leaderboards.GetCustomPostData(this.FedId), default(ReplaceWhen), this.World.CancellationToken, null, null);
                ct.ThrowIfCancellationRequested();
                if (canPostOpp && !string.IsNullOrEmpty(this.PreMissionState?.SelectedArenaOpponent))
                {
                    // -1 marks an unknown opponent score, so it is looked up. If the lookup also
                    // gives -1, the opponent post is skipped.
                    if (oppScore == -1)
                    {
                        oppScore = await this.GetArenaScoreFor(ct, this.PreMissionState.SelectedArenaOpponent);
                        ct.ThrowIfCancellationRequested();
                    }
                    if (oppScore != -1)
                    {
                        // A session is opened as the opponent with the super credential so the
                        // score is posted under the opponent's own identity.
                        SessionForUser opponentSession = await this.World.OnlinePlatform.Federation.OpenSessionForUser(
                            this.World.Authentication.SuperCredential,
                            this.World.Authentication.SuperPassword,
                            (Credential)this.PreMissionState.SelectedArenaOpponent,
                            "default",
                            null,
                            ProfileManagerComponent.GetScopeList(),
                            ct);
                        Leaderboard opponentLeaderboard = opponentSession.GetService<LeaderboardService>().GetLeaderboard(leaderboardId, LeaderboardSort.Descending);
                        LeaderboardData data = await opponentLeaderboard.GetArbitraryEntry(this.PreMissionState.SelectedArenaOpponent, 1, ct);
                        // The opponent is reposted only with a positive rank and at least 7 data
                        // fields on the entry.
                        if (data is object && data.myEntry is object && data.myEntry.Rank > 0 && data.myEntry.Data.Count >= 7)
                        {
                            string opponentName = data.myEntry.Name;
                            // Custom data is rebuilt from the existing entry's underscore-prefixed
                            // fields, each read as a string with an empty default, so the repost
                            // carries those fields forward.
                            CustomProperties customData = (CustomProperties)data.myEntry.Data.Properties()
                                .Where(item => item.Name.StartsWith("_"))
                                .ToDictionary(p => p.Name, p => (object)data.myEntry.Data.SafeGetString(p.Name, ""));
                            await opponentLeaderboard.PostScore(oppScore, opponentName, customData, default(ReplaceWhen), this.World.CancellationToken, null, null);
                            ct.ThrowIfCancellationRequested();
                        }
                    }
                }
                // The cached Top query for this board is dropped so the next read fetches fresh
                // scores. This step is reached only if nothing above threw.
                this.World.GetGlobalComponent<LeaderboardsComponent>().RemoveFromCache(leaderboardId, LeaderboardsComponent.RequestMethod.Top, this.IsDeveloper);
            }
            catch (Exception)
            {
            }
        }

        public async Task UpdateArenaScore(CancellationToken ct, int points, bool force)
        {
            // Without force, the arena event must be available on the server. With force, only the
            // server check applies.
            if (!this.World.IsServer() || (!force && !await this.IsCurrentEventAvailableServer(ct, EventType.Arena)))
                return;
            ct.ThrowIfCancellationRequested();
            try
            {
                StorageService storage = this.Session.GetService<StorageService>();
                if (storage is object)
                {
                    // The score is stored as a string in the profile field before the leaderboard
                    // post.
                    await storage.SetProfileField("_dhc.ArenaDefense.ArenaScore", points.ToString(), "storage storage_restricted", this.FedId, null, default(Operation), this.World.CancellationToken);
                    ct.ThrowIfCancellationRequested();
                    // The story entry is added only when the storage service exists. The
                    // leaderboard post below runs either way.
                    this.AddArenaStory(points, false, "X");
                }
                // canPostOpp is true and oppScore is -1, so the selected opponent's current score
                // is fetched and posted again unchanged.
                await this.PostLeaderboardArena(ct, points, -1, true);
                ct.ThrowIfCancellationRequested();
            }
            catch (Exception)
            {
            }
        }
    }
}
