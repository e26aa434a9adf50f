/*
 * Handles a request to start a guild war matchup. On the calling side it forwards the arguments as
 * a remote call; on the serving side it runs the whole flow in place. That flow checks clan
 * membership, then runs a task over the player's guild war info that validates state, settles the
 * offensive bench, finds an opponent through leaderboard data and matchmaking, and starts the
 * matchup. Afterwards it posts the leaderboard, opens the defending side on the opponent's info in
 * a second task, and builds a chat message and a clan-wide push event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.Logs;
using Ixtarex.Engine.Morpheme;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.Leaderboard;
using Ixtarex.OnlinePlatform.Login;
using Ixtarex.OnlinePlatform.Manager;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// A null offensive_bench keeps the stored bench unless automatch supplies one, and a null
        /// enable_automatchup leaves the automatch setting unchanged. The outcome is reported
        /// through the response's SubStatus rather than by throwing.
        /// </summary>
        public async Task<StartMatchupResponse> StartMatchupRequest(List<string> offensive_bench = null, string cheat_force_clan_name = null, bool use_automatchup = false, bool? enable_automatchup = null)
        {
            RemoteRequestContext request = this.RemoteRequest();

            // When the request context says to invoke, the same four arguments go through the
            // remote request and its result is cast and returned; otherwise the matchup runs here.
            if (request.ShouldInvoke)
            {
                return (StartMatchupResponse)await request.InvokeAsync(offensive_bench, cheat_force_clan_name, use_automatchup,enable_automatchup);
            }
            else
            {
                // Starts as DevModeException, so a request that stops early or throws outside dev is
                // not reported as a success.
                var response = new StartMatchupResponse { SubStatus = StartMatchupResponse.StartMatchupStatus.DevModeException };
                GameClanComponent clanCmp = null;
                int transaction_step = 0;
                try
                {
                    // The component or its clan can be null when the player belongs to no clan,
                    // which the membership check below turns into NotAClanMember.
                    clanCmp = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);
                    var clanCmpId = clanCmp?.Clan?.Id;
                    // A forced opponent clan is honoured only on dev servers; elsewhere the
                    // request returns DevModeException without doing anything.
                    if (!String.IsNullOrEmpty(cheat_force_clan_name) && !World.IsDev())
                    {
                        return response;
                    }

                    if (clanCmp == null || clanCmp.Clan == null)
                    {
                        response.SubStatus = StartMatchupResponse.StartMatchupStatus.NotAClanMember;
                        return response;
                    }

                    // Captured once before the task, so the matchup start time does not move if
                    // the lambda runs more than once.
                    DateTime now = GetServerTime();
                    GetClanResult oppClanResult = null;
                    LeaderboardData leaderboard_data = null;
                    ResponseMatchmaking matchmaking_response = null;
                    bool members_removed = false;

                    // The lambda returns false to reject the start after setting a SubStatus, and
                    // true after StartMatchup has changed the info.
                    GuildwarInfo info = await RunGuildwarServerTask(
                        async (lambda_info) =>
                        {
                            transaction_step = 1;
                            // In the automatch path with automatch enabled, the promotion check is
                            // skipped. For example, use_automatchup true on a clan that cannot
                            // start manually still proceeds. The checks run in a fixed order, so
                            // the first failing one sets the SubStatus.
                            if (!clanCmp.CanStartGuildwarMatchup() && (!use_automatchup || !lambda_info.IsAutoMatchupEnabled()))
                            {
                                response.SubStatus = StartMatchupResponse.StartMatchupStatus.PromotionNeeded;
                                return false;
                            }
                            if (lambda_info.IsDisqualified())
                            {
                                response.SubStatus = StartMatchupResponse.StartMatchupStatus.Disqualified;
                                return false;
                            }
                            if (lambda_info.IsMatchupActive())
                            {
                                response.SubStatus = StartMatchupResponse.StartMatchupStatus.AlreadyMatchup;
                                return false;
                            }
                            if (lambda_info.GetStatus() != GuildwarStatus.War)
                            {
                                response.SubStatus = StartMatchupResponse.StartMatchupStatus.NoActiveGuildwar;
                                return false;
                            }
                            if (lambda_info.GetEnergy() == 0)
                            {
                                response.SubStatus = StartMatchupResponse.StartMatchupStatus.NotEnoughEnergy;
                                return false;
                            }
                            if (use_automatchup)
                            {
                                if (!lambda_info.IsAutoMatchupEnabled())
                                {
                                    response.SubStatus = StartMatchupResponse.StartMatchupStatus.AutomatchInvalid;
                                    return false;
                                }
                                // Rebuilds the automatch bench from the stored one, dropping
                                // duplicates and anyone the clan no longer lists. For example, [a,
                                // b, a, c] where c has left becomes [a, b].
                                offensive_bench = new List<string>(lambda_info.GetOffensiveBench());
                                offensive_bench = offensive_bench.Distinct().ToList();
                                offensive_bench.RemoveAll(x => clanCmp.Clan.GetMember(x) == null);
                                lambda_info.AutoMatchupStartedBy = (string)FedId;
                            }
                            // Applied before the bench comparison, so the setting changes even if
                            // a later check rejects this start inside the same task.
                            if (enable_automatchup != null)
                                EnableAutomatchup(lambda_info, enable_automatchup);
                            // SequenceEqual is order-sensitive, so the same members in a new order
                            // still count as a change and are verified.
                            if (offensive_bench != null && !offensive_bench.SequenceEqual(lambda_info.GetOffensiveBench()))
                            {
                                StartMatchupResponse.StartMatchupStatus offbench_status = await this.VerifyOffBench(offensive_bench, lambda_info, clanCmp);
                                if (offbench_status != StartMatchupResponse.StartMatchupStatus.Success)
                                {
                                    response.SubStatus = offbench_status;
                                    return false;
                                }
                                lambda_info.NextOffBench = new List<string>(offensive_bench);
                                // In the automatch path the bench can only differ from the stored
                                // one after duplicates or departed members were dropped, so this
                                // flag selects the "not in guild anymore" chat message.
                                members_removed = use_automatchup;
                            }
                            // When the current offensive bench matches the defensive bench
                            // exactly, no separate next bench is kept.
                            if (lambda_info.GetOffensiveBench().SequenceEqual(lambda_info.DefBench))
                                lambda_info.NextOffBench = null;

                            // Both the leaderboard data and the matchmaking result are fetched
                            // only while still null. If the task runs the lambda again, the first
                            // results are reused instead of being fetched again.
                            if (leaderboard_data == null)
                                leaderboard_data = await GetArbitraryLeaderboardData(GetGuildwarInfo().GetClanLeaderboardId(), clanCmp.Clan.Id, GameCrmComponent.GuildwarMatchesRequestSize(this));

                            if (matchmaking_response == null)
                                matchmaking_response = await GuildwarMatchmaking(clanCmp.Clan.Id, lambda_info, leaderboard_data, cheat_force_clan_name, true);

                            transaction_step = 2;

                            // A matchmaking result without a valid match ends the task with
                            // NoOpponentFound.
                            if (!matchmaking_response.matchFound.IsValid())
                            {
                                response.SubStatus = StartMatchupResponse.StartMatchupStatus.NoOpponentFound;
                                return false;
                            }
                            oppClanResult = await clanCmp.GetClan(World.CancellationToken, matchmaking_response.matchFound.ClanId);
                            GuildwarInfo opp_info = GetOpponentGuildwarInfoServer(oppClanResult.Clan);

                            // Collects the credentials of opponent members who sit on their
                            // defensive bench and fetches their profiles in one comma-joined
                            // batch.
                            List<string> clan_usernames = oppClanResult.Clan.Members.Where(x => (opp_info.DefBench.Contains(x.FedId.FormattedCredential))).Select(x => x.FedId.FormattedCredential).ToList();
                            List<OpponentMatchupInfo> info_list = await GetBatchProfilesForGuildwar(string.Join(",", clan_usernames), matchmaking_response.matchFound.ClanId);

                            // A defensive bench entry with no fetched profile gets a placeholder
                            // marked HaveLeftClan, with an empty name, zero reward and score, and
                            // Tier1. This way every bench id still appears in the list.
                            foreach (var opp_fed_id in opp_info.DefBench)
                            {
                                if (info_list.Find(x => x.FedId == opp_fed_id) == null)
                                {
                                    info_list.Add(new OpponentMatchupInfo
                                    {
                                        FedId = opp_fed_id,
                                        PlayerName = String.Empty,
                                        HaveLeftClan = true,
                                        BonusReward = 0,
                                        ArenaScore = 0,
                                        Tier = GuildwarOpponentTier.Tier1
                                    });
                                }
                            }

                            // Trims the opponent list to at most BenchSeasonSize plus the
                            // configured gap. Departed entries are removed first, one at a time
                            // from the front, and only then random ones. For example, size 5, gap
                            // 2 and 9 entries remove two.
                            int max_gap = GameCrmComponent.GuildwarBenchSizeMaxGap(this);
                            while (info_list.Count > (lambda_info.BenchSeasonSize + max_gap))
                            {
                                int index = info_list.Exists(x => x.HaveLeftClan) ? info_list.FindIndex(x => x.HaveLeftClan) : new FastRandom().NextInt() % info_list.Count;
                                info_list.RemoveAt(index);
                            }

                            GW_SetOppBonusReward(info_list, oppClanResult.Clan);

                            transaction_step = 3;
                            // The base end-mission reward uses this clan's leaderboard rank and
                            // total entries. It falls back to -1 and 0 when no leaderboard data
                            // was fetched.
                            lambda_info.StartMatchup(now, info_list, opp_info, clanCmp.Clan, oppClanResult.Clan, matchmaking_response.matchFound.Rank, GW_GetEndMissionBaseReward(leaderboard_data?.myEntry.Rank ?? -1, leaderboard_data?.totalEntries ?? 0), use_automatchup);

                            return true;
                        }, true, false
                    );

                    // A null result means the task did not apply a matchup, so the SubStatus set
                    // inside the lambda is returned as it stands.
                    if (info == null)
                    {
                        return response;
                    }

                    transaction_step = 4;
                    // Posted only after the task has returned the updated info, so the leaderboard
                    // reflects the started matchup.
                    await PostLeaderboardGuildwarServer(info, GW_IsGhost);

                    transaction_step = 5;
                    // The opponent side is started in its own task keyed by the matched clan id.
                    // It does nothing when that clan already has an active defense.
                    GuildwarInfo opponent_info = await RunGuildwarOpponentServerTask(
                        info.MatchupInfo.MatchupClanId,
                        async (lambda_opp_info) =>
                        {
                            if (lambda_opp_info.HasActiveDefense())
                            {
                                return false;
                            }

                            return lambda_opp_info.StartDefenseMatchup(info, oppClanResult.Clan, clanCmp.Clan);
                        }
                    );

                    transaction_step = 6;
                    // The opponent's leaderboard is posted only when its task returned info and
                    // its season is active. The player's matchup reports Success either way.
                    if (opponent_info != null && opponent_info.IsSeasonActive())
                    {
                        await PostLeaderboardGuildwarServer(opponent_info, oppClanResult.Clan, info.GetClanLeaderboardId(), false);
                    }

                    transaction_step = 7;
                    response.MatchupClanId = info.MatchupInfo.MatchupClanId;
                    response.MatchupClanName = oppClanResult.Clan.Name;
                    response.SubStatus = StartMatchupResponse.StartMatchupStatus.Success;
                    
                    // Automatch messages name the guild and manual starts name the player. The
                    // opponent guild is always added.
                    List<String> data = new List<string>();
                    if (use_automatchup)
                    {
                        data.Add("playerGuild:" + clanCmp.Clan.Name);
                    }
                    else
                    {
                        data.Add("playerName:" + PlayerName);
                    }
                    data.Add("OpponentGuild:" + oppClanResult.Clan.Name);
                    response.ChatInfo = new ResponseChatInfo() { message = use_automatchup ? (members_removed ? "[GWAvatar]guildwar.error_player_not_in_guild_anymore" : "[GWAvatar]guildwar.automatchup_start") : "guildwar.matchup_start", data = data };

                    // Sends the war-start notification to the player's clan members. This runs
                    // after SubStatus is already Success.
                    await GW_PNEventToClanMembers(clanCmp.Clan, new ResponseChatInfo() { message = "notifications.guildwar_war_start" });
                }
                catch (Exception)
                {
                    // Every exception is caught and the response is still returned. On dev the
                    // SubStatus is set to DevModeException; elsewhere it keeps whatever value was
                    // set before the throw.
                    if (World.IsDev())
                        response.SubStatus = StartMatchupResponse.StartMatchupStatus.DevModeException;
                }
                return response;
            }
        }
    }
}
