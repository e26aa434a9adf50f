/*
 * Handles a clan member's daily check-in reward, today's check-in count, joining a clan from
 * search results, leaving a clan, and filtering a clan search. Check-in state lives on per-day
 * leaderboards whose ids come from GetCheckInLeaderboardId: the reward reads yesterday's board and
 * the count reads today's. JoinCore only accepts clans already in GetSearchedClanList, so a search
 * has to fill that list first. The callback-based operations always invoke their callback once,
 * turning cancellation into a timeout response and swallowing any other exception.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    public partial class GameClanComponent : ClanComponent, IFastAccess
    {
        /// <summary>
        /// Returns Failed for a missing profile or clan, for a non-developer cheat offset, for a
        /// missing leaderboard, when no reward tier matches, and for any swallowed exception.
        /// </summary>
        private async Task<GameClanOperationResult> CheckInRewardCoreAsync(int cheat_day_offset, CancellationToken ct)
        {
            GameClanOperationResult ret = GameClanOperationResult.Failed;
            try
            {
                PlayerProfileComponent player_profile = PlayerProfileSceneExtension.GetProfileComponent(World, FedId);
                if (player_profile == null || HasClan == false)
                    return ret;

                // A non-zero day offset shifts which day's board is claimed, so only developer
                // profiles may pass one.
                if (cheat_day_offset != 0 && player_profile.IsDeveloper == false)
                {
                    return ret;
                }
                // Example: server time on the 10th at 14:00 with offset 0 gives the 9th at 00:00;
                // offset -2 gives the 7th.
                DateTime yesterday_start = World.GetWorldServerTime().Date.AddDays(-1 + cheat_day_offset);
                string leaderboardId = GetCheckInLeaderboardId(yesterday_start);

                // Claims are keyed by leaderboard id, so each day's board can be claimed once per
                // profile.
                if (HasClaimedReward(player_profile, leaderboardId) == true)
                {
                    ret = GameClanOperationResult.AlreadyClaimCheckIn;
                }
                else
                {
                    Leaderboard leaderboard = GetLeaderboard(leaderboardId);
                    if (leaderboard != null)
                    {
                        // Zero entries are requested; only the player's own entry and the board's
                        // total entry count are read.
                        var checkInTask = await leaderboard.Top(0, 0, ct).ConfigureAwait(false);                        
                        // A null response also lands in the DidNotParticipateCheckIn branch below.
                        if (checkInTask != null && checkInTask.myEntry != null)
                        {
                            // The value passed as the rank is the board's total entry count, so
                            // the reward tier depends on how many members checked in, not on this
                            // player's position.
                            int userEntryRank = checkInTask.totalEntries;
                            int memberLimit = Clan.MemberLimit;
                            var rewards = GetClanCheckInDataCollection().Table;

                            // The reward table is indexed by the clan's member limit; an index of
                            // -1 means no tier fits and leaves the result as Failed.
                            int rewardDataIndex = rewards[memberLimit].GetCheckInRewardDataIndex(userEntryRank);
                            if (rewardDataIndex != -1)
                            {
                                var levelRewardData = rewards[memberLimit].GetCheckInRewardDataAtIndex(rewardDataIndex).LevelRewardData;
                                // A tier with no level rewards sends nothing and is not recorded
                                // as claimed, so the result stays Failed.
                                if (levelRewardData.Count > 0)
                                {
                                    SendCheckInReward(player_profile, levelRewardData);
                                    // Recorded only after sending, so a later call for the same
                                    // day returns AlreadyClaimCheckIn.
                                    player_profile.LastClaimedClanCheckIn = leaderboardId;
                                    ret = GameClanOperationResult.Success;
                                }

                            }
                        }
                        else
                        {
                            ret = GameClanOperationResult.DidNotParticipateCheckIn;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
            }
            return ret;
        }
        /// <summary>
        /// Sets NbCheckIn from today's check-in board using the first 100 entries requested; a
        /// missing board or null response leaves NbCheckIn unchanged, while no clan or any
        /// exception resets it to 0.
        /// </summary>
        private async Task FetchNbCheckCoreAsync(CancellationToken ct)
        {
            try
            {
                 PlayerProfileComponent player_profile = PlayerProfileSceneExtension.GetProfileComponent(World, FedId);
                if (player_profile != null && HasClan == true)
                {
                    DateTime startDate = World.GetWorldServerTime().Date;
                    string leaderboardId = GetCheckInLeaderboardId(startDate);
                    Leaderboard leaderboard = GetLeaderboard(leaderboardId);
                                        
                    if (leaderboard != null)
                    {
                        var leaderboardTask = await leaderboard.Top(0, 100, ct).ConfigureAwait(false);                        
                        if(leaderboardTask != null)
                            NbCheckIn = leaderboardTask.entries.Count;
                    }
                }
                else
                {
                    NbCheckIn = 0;
                }               

            }
            catch(OnlineRequestFailedException e)
            {
                NbCheckIn = 0;
            }
            catch (System.Exception e)
            {
                NbCheckIn = 0;
            }           
        }

        /// <summary>
        /// Reports the join outcome through the callback; ServiceOrComponentIsNull remains the
        /// result when clanId is not among the searched clans.
        /// </summary>
        public async Task JoinCore(CancellationToken ct, string clanId, Action<ClanOperationRequestResponse> callback)
        {
            ClanOperationRequestResponse clan_operation_callback = new ClanOperationRequestResponse();
            try
            {
                GameClanOperationResult ret = GameClanOperationResult.ServiceOrComponentIsNull;

                Clan clan = GetSearchedClanList().FirstOrDefault(x => x.Id == clanId);
                if (clan != null)
                {
                    PlayerProfileComponent player_profile = World.Profile?.GetUserComponent<PlayerProfileComponent>();
                    DateTime player_server_time = player_profile.GetServerTime();

                    JObject kickedMembers = clan.GetClanKickedMembers();
                    // The kicked-members object maps a fed id to the time that member was kicked;
                    // with no entry, DateTime.MinValue makes the elapsed time huge so the kick
                    // check passes.
                    DateTime dateLastKicked = kickedMembers[(string)Session.FedId] != null ? 
                        kickedMembers[(string)Session.FedId].Value<DateTime>() : DateTime.MinValue;
                    var sinceLastKickedTs = DateTime.UtcNow - dateLastKicked;

                    // Example: KickHours 24 and a kick 10 hours ago gives 10 > 24, false, so the
                    // join is refused.
                    bool isAbleToClanJoin = sinceLastKickedTs.TotalHours > GetClanSpecs().KickHours;

                    // Checks run in a fixed order (trophies, recent kick, join cooldown, level,
                    // battle rating) and only the first failure is reported; a trophy requirement
                    // of 0 skips fetching the arena score.
                    if (0 < clan.CustomProperties.Get(TROPHIES_REQUIREMENT_PROPNAME, 0) && await player_profile.GetArenaScore(ct).ConfigureAwait(false) < clan.CustomProperties.Get(TROPHIES_REQUIREMENT_PROPNAME, 0))
                    {
                        ret = GameClanOperationResult.NotEnoughTrophies;
                    }
                    else if (isAbleToClanJoin == false)
                    {
                        ret = GameClanOperationResult.YouWereRecentlyKickedFromTheClan;
                    }
                    else if(player_server_time < player_profile.NextAvailableClanJoin)
                    {
                        ret = GameClanOperationResult.JoinInCooldown;
                    }
                    else if (player_profile.GetPlayerLevel() < clan.CustomProperties.Get(MIN_LEVEL_PROPNAME, 0))
                    {
                        ret = GameClanOperationResult.NotEnoughLevel;
                    }
                    else if (player_profile.GetPlayerProfileBattleRating() < clan.CustomProperties.Get(MIN_BATTLE_RATING_PROPNAME, 0))
                    {
                        ret = GameClanOperationResult.NotEnoughBattleRating;
                    }
                    else
                    {
                        // Both event markers are set to now before the join request is sent.
                        await player_profile.SetLastMemberEventSeen(World.CancellationToken, DateTime.UtcNow).ConfigureAwait(false);
                        player_profile.LastClanEventNotificationSent = DateTime.UtcNow;

                        ret = await JoinClan(ct, clanId).ConfigureAwait(false);

                        // Cancellation after JoinClan returns throws here, so the callback reports
                        // a timeout even if the join went through.
                        ct.ThrowIfCancellationRequested();
                    }                

                    if (ret == GameClanOperationResult.Success)
                    {
                        // From here on Clan is the clan just joined, and all tracking values are
                        // read from it.
                        JoinClanEvent?.Invoke(this, new JoinClanEventData(Clan, PlayerProfileSceneExtension.GetProfileComponent(World)));
                        
                        GuildInteractionArgs guild = new GuildInteractionArgs();
                        guild.GuildAction = Tracking.GuildAction.JOIN_GUILD;
                        guild.GuildMembers = Clan.Members.Count;
                        guild.GuildXpEarned = 0;
                        guild.GuildXpSpent = 0;
                        guild.GuildLevel = Clan.GetClanLevel();
                        guild.BattleRating =  Clan.GetClanBattleRating();
                        guild.CurrentXP = Clan.GetClanGuildBankMoney() ;
                        guild.GuildName = Clan.Name;
                        guild.GuildTag = Clan.GetClanAlias();
                        guild.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved ? true : false;
                        // LEADER stays as the fallback when the rank matches none of the three
                        // checked values.
                        Tracking.GuildRank rank = Tracking.GuildRank.LEADER;
                        if(Clan.Me.GetRank() == ClanHierarchy.Leader)
                        {
                            rank = Tracking.GuildRank.LEADER;
                        }
                        else if(Clan.Me.GetRank() == ClanHierarchy.Member)
                        {
                            rank = Tracking.GuildRank.MEMBER;
                        }
                        else if(Clan.Me.GetRank() == ClanHierarchy.Officer)
                        {
                            rank = Tracking.GuildRank.OFFICER;
                        }
                        guild.rank = rank;
                        GuildInteractionEvent?.Invoke(this, guild);

                        // Posts the join notice to clan chat with the clan name, the player's fed
                        // id and player name.
                        await SentMemberEventMessage(
                            GameClanComponent.ClanChatMemberEvent.guild_joined,
                            /* chat msg params */ Clan.Name,
                            (string)FedId,
                            player_profile.PlayerName,
                            /* social params */ "",
                            ""
                        ).ConfigureAwait(false);
                    }
                }
                // Skipped when an exception is thrown, so the callback then carries the response's
                // default result.
                clan_operation_callback.ClanOperationResult = ret;
            }
            catch (OperationCanceledException e)
            {
                clan_operation_callback.SetTimeout();
            }
            catch (System.Exception e)
            {
                
            }

            callback?.Invoke(clan_operation_callback);
        }

        /// <summary>
        /// Leaves the current clan and reports through the callback; with no clan the response
        /// status is set to Failure without calling LeaveClan.
        /// </summary>
        private async Task LeaveClanCore(CancellationToken ct, Action<ClanOperationRequestResponse> callback)
        {

            ClanOperationRequestResponse clan_operation_callback = new ClanOperationRequestResponse();
            try
            {
                if (HasClan == true)
                {
                    string clanName = Clan?.Name;
                    // Stays true while LeaveClan is awaited and is set back to false after it
                    // returns.
                    isLeavingClan = true;


                    // The tracking payload is filled from the clan as it stands while the player
                    // is still a member, before LeaveClan is called.
                    GuildInteractionArgs guild = new GuildInteractionArgs();
                    guild.GuildAction = Tracking.GuildAction.LEAVE;
                    guild.GuildMembers = Clan.Members.Count;
                    guild.GuildXpEarned = 0;
                    guild.GuildXpSpent = 0;
                    guild.GuildLevel = Clan.GetClanLevel();
                    guild.BattleRating =  Clan.GetClanBattleRating();
                    guild.CurrentXP = Clan.GetClanGuildBankMoney() ;
                    guild.GuildName = Clan.Name;
                    guild.GuildTag = Clan.GetClanAlias();
                    guild.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved ? true : false;
                    // LEADER stays as the fallback when the rank matches none of the three checked
                    // values.
                    Tracking.GuildRank rank = Tracking.GuildRank.LEADER;
                    if(Clan.Me.GetRank() == ClanHierarchy.Leader)
                    {
                        rank = Tracking.GuildRank.LEADER;
                    }
                    else if(Clan.Me.GetRank() == ClanHierarchy.Member)
                    {
                        rank = Tracking.GuildRank.MEMBER;
                    }
                    else if(Clan.Me.GetRank() == ClanHierarchy.Officer)
                    {
                        rank = Tracking.GuildRank.OFFICER;
                    }
                    
                    guild.rank = rank;

                    clan_operation_callback.ClanOperationResult = await LeaveClan(ct).ConfigureAwait(false);
                    if (clan_operation_callback.ClanOperationResult == GameClanOperationResult.Success)
                    {
                        // The leave notice carries only the player's name; the clan name and fed
                        // id slots are left empty.
                        await SentMemberEventMessage(
                            GameClanComponent.ClanChatMemberEvent.guild_left,
                            /* chat msg params */ "",
                            "",
                            World.Profile?.GetUserComponent<PlayerProfileComponent>().PlayerName,
                            /* social params */ "",
                            ""
                        ).ConfigureAwait(false);

                        // The tracking event fires only after a successful leave, following the
                        // chat message.
                        GuildInteractionEvent?.Invoke(this, guild);
                    }
                    isLeavingClan = false;
                }
                else
                {
                    clan_operation_callback.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                }
                

            }
            catch (OperationCanceledException e)
            {
                clan_operation_callback.SetTimeout();
            }
            catch (System.Exception e)
            {
                
            }
            
            callback?.Invoke(clan_operation_callback);
        }

        /// <summary>
        /// Appends filtered results to LocalizedClanSearchResults without clearing it, so entries
        /// from earlier calls remain and are re-sorted together with the new ones.
        /// </summary>
        public async Task GetLocalizedClanSearchCore(ClanSearchData filter, CancellationToken ct, Action<ClanOperationRequestResponse> callback)
        {
            ClanOperationRequestResponse clan_operation_callback = new ClanOperationRequestResponse();
            try
            {
                // An empty search string is passed and all narrowing is done by the filter below.
                List<Clan> searchCache = await SearchClan(ct, string.Empty).ConfigureAwait(false);
                // Location 0 matches any clan; OnlyOpenClans true keeps Open clans, false keeps
                // OwnerApproved clans, and any other value keeps both; the trophy and level
                // filters act as minimums on the clan's own trophy requirement and level.
                LocalizedClanSearchResults.AddRange(searchCache.Where(clan => (filter.Location == 0 || filter.Location == clan.CustomProperties.Get(LOCATION_PROPNAME, 0)) &&
                                                                                (filter.OnlyOpenClans == true ? clan.Membership == ClanMembership.Open :
                                                                                 filter.OnlyOpenClans == false ? clan.Membership == ClanMembership.OwnerApproved : true) &&
                                                                                 filter.TrophiesRequirement <= clan.CustomProperties.Get(TROPHIES_REQUIREMENT_PROPNAME, 0) &&
                                                                                 filter.LevelRequirement <= clan.GetClanLevel()));
                
                // Sorts by member count, largest clan first.
                LocalizedClanSearchResults.Sort(delegate (Clan clan_one, Clan clan_two) 
                                                            { 
                                                                return clan_two.Members.Count.CompareTo(clan_one.Members.Count);
                                                            });
                
                // Checked only after results were appended, so a cancelled call still leaves them
                // in the list but reports a timeout.
                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException e)
            {
                clan_operation_callback.SetTimeout();
            }
            catch (System.Exception e)
            {
                
            }

            // On success the response's result field is never set, so callers read the outcome
            // from LocalizedClanSearchResults.
            callback?.Invoke(clan_operation_callback);
        }
    }
}
