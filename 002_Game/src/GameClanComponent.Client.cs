/*
 * Client-side clan actions: creating, joining, leaving, searching, editing, fetching, kicking,
 * inviting and handling pending invitations and join requests. Most entry points follow one
 * pattern: await a lower-level clan call, raise GuildInteractionEvent on success with a snapshot
 * of the clan, turn cancellation into a timeout response, swallow any other exception, then pass
 * the response to the callback. State shared across methods includes Clan, PendingInvitations,
 * PendingRequests, SentPendingRequests and NextPendingInvitationsRefresh. Search checks a local
 * guild cache, then JSON storage, and only then the network. The pending-request lists are
 * filtered to this game, capped at MaxInvites and enriched with extra social data fetched by
 * player id.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;
using Game.Scripts.Generated;
using Game.Tracking;
using Game.App;
using Game.Meta.Gacha;
using Game.Maps;
using Game.Http;
using Game.Gui;
using Game.Net;
using Game.LocalNotifications;
using Game.AB_Testing;
using Game.Quests;
using Game.Cache;
using Game.SpaceEvents.TacCom;

#endregion


namespace Game
{
    public partial class GameClanComponent : ClanComponent, IFastAccess
    {
        /// <summary>
        /// Creates a clan with GameCreateClan and, on success, reports a CREATE_GUILD interaction.
        /// The callback is invoked once after the try block, whether the call succeeded, was
        /// cancelled or threw.
        /// </summary>
        async Task GamePreCreateClan(CancellationToken ct, ClanCreationData creationData, Action<ClanOperationRequestResponse>
            callback)
        {
            // This default instance is what the callback receives if GameCreateClan throws before
            // its result is assigned.
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                response = await GameCreateClan(ct, creationData);
                if (response.ClanOperationResult == GameClanOperationResult.Success)
                {
                    // The event fields are read from the Clan property, not from creationData.
                    GuildInteractionArgs args = new GuildInteractionArgs();
                    args.GuildAction = GuildAction.CREATE_GUILD;
                    args.GuildMembers = Clan.Members.Count;
                    // XP earned and XP spent are reported as zero, and CurrentXP carries the guild
                    // bank money.
                    args.GuildXpEarned = 0;
                    args.GuildXpSpent = 0;
                    args.GuildLevel = Clan.GetClanLevel();
                    args.BattleRating = Clan.GetClanBattleRating();
                    args.CurrentXP = Clan.GetClanGuildBankMoney();

                    args.GuildName = Clan.Name;
                    args.GuildTag = Clan.GetClanAlias();
                    args.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved;
                                                                                                                    
                    // Rank starts at LEADER, so any rank that matches none of the three branches
                    // below is reported as leader.
                    GuildRank rank = GuildRank.LEADER;
                    if (Clan.Me.GetRank() == ClanHierarchy.Leader)
                    {
                        rank = GuildRank.LEADER;
                    }
                    else if (Clan.Me.GetRank() == ClanHierarchy.Member)
                    {
                        rank = GuildRank.MEMBER;
                    }
                    else if (Clan.Me.GetRank() == ClanHierarchy.Officer)
                    {
                        rank = GuildRank.OFFICER;
                    }

                    args.rank = rank;
                    
                    // The event is raised only for a successful result. Handlers run synchronously
                    // before the cancellation check below.
                    GuildInteractionEvent?.Invoke(this, args);
                }

                // This check runs after the event, so a cancellation requested during the create
                // still fires the CREATE_GUILD event before the response is turned into a timeout.
                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                // SetTimeout marks whichever response object is current. If GameCreateClan itself
                // threw, that is still the default instance.
                response.SetTimeout();
            }
            catch (Exception)
            {
                
            }
            callback?.Invoke(response);
        }
        
        /// <summary>
        /// Clans with any membership mode other than OwnerApproved accept every player. For
        /// OwnerApproved clans, the player's level and battle rating must each be at least the
        /// clan's stored minimum, and a missing property counts as 0. For example, a minimum level
        /// of 10 rejects a level 9 player, and a clan with no minimums accepts everyone.
        /// </summary>
        public bool MeetClanRequirements(PlayerProfileComponent profile, Clan clan)
        {
            if (clan.Membership == ClanMembership.OwnerApproved)
            {
                if (profile.GetPlayerLevel() < clan.CustomProperties.Get(MIN_LEVEL_PROPNAME, 0))
                    return false;
                if (profile.GetPlayerProfileBattleRating() < clan.CustomProperties.Get(MIN_BATTLE_RATING_PROPNAME, 0))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Joins through GameSendInvitation. The membership mode of Clan, checked after success,
        /// decides whether the chat message reports a join request or a completed join.
        /// </summary>
        private async Task GameJoinClan(CancellationToken ct, string clanId, Action<ClanOperationRequestResponse> callback)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                // For OwnerApproved guilds this only files a request, so the chat reports a request
                // instead of a join and no join analytics fires.
                response = await GameSendInvitation(ct, clanId);
                if (response.ClanOperationResult == GameClanOperationResult.Success)
                {
                    if (Clan.Membership == ClanMembership.OwnerApproved)
                    {
                        // Only the chat message is sent on this branch, so no JOIN_GUILD event is
                        // raised for a request.
                        await SentMemberEventMessage(ClanChatMemberEvent.guild_join_request, this.Clan.Name);
                    }
                    else
                    {
                        // The JOIN_GUILD snapshot is built from Clan as it stands after the join
                        // call returned.
                        GuildInteractionArgs args = new GuildInteractionArgs();
                        args.GuildAction = GuildAction.JOIN_GUILD;
                        args.GuildMembers = Clan.Members.Count;
                        args.GuildXpEarned = 0;
                        args.GuildXpSpent = 0;
                        args.GuildLevel = Clan.GetClanLevel();
                        args.BattleRating = Clan.GetClanBattleRating();
                        args.CurrentXP = Clan.GetClanGuildBankMoney();

                        args.GuildName = Clan.Name;
                        args.GuildTag = Clan.GetClanAlias();
                        args.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved;

                        GuildRank rank = GuildRank.LEADER;
                        if (Clan.Me.GetRank() == ClanHierarchy.Leader)
                        {
                            rank = GuildRank.LEADER;
                        }
                        else if (Clan.Me.GetRank() == ClanHierarchy.Member)
                        {
                            rank = GuildRank.MEMBER;
                        }
                        else if (Clan.Me.GetRank() == ClanHierarchy.Officer)
                        {
                            rank = GuildRank.OFFICER;
                        }

                        args.rank = rank;

                        GuildInteractionEvent?.Invoke(this, args);

                        // The chat message is awaited after the event, so event handlers run even
                        // if chat sending is slow. SentMemberEventMessage swallows its own errors,
                        // so it cannot turn the response into a failure.
                        await SentMemberEventMessage(ClanChatMemberEvent.guild_joined, this.Clan.Name);

                    }
                }

                // A cancellation that arrives after a successful join still turns the response
                // into a timeout, even though the event and chat message were already sent.
                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Posts a member event to clan chat, but only when the session is connected to the social
        /// network; otherwise it returns without doing anything. Every exception, including
        /// cancellation, is swallowed, so callers never see a chat failure. The optional strings
        /// default to empty.
        /// </summary>
        private async Task SentMemberEventMessage(ClanChatMemberEvent member_event, string clan_name = "", string affected_id = "", string affected_name = "", string source_name = "", string rep_hero_id = "")
        {
            if (Session.IsSocialNetworkConnected)
            {
                try
                {
                    if(this.ClanChat != null)
                    {
                        // The first argument is passed as null.
                        await ClanChat.SentMemberEventMessage(null, member_event, clan_name, affected_id, affected_name, source_name, rep_hero_id);
                    }else
                    {
                        // When there is no ClanChat, a new GameClanChatComponent is created just
                        // to send this one message.
                        GameClanChatComponent clan_chat_component = new GameClanChatComponent();
                        await clan_chat_component.SentMemberEventMessage(null, member_event, clan_name, affected_id, affected_name, source_name, rep_hero_id);
                    }
                }
                catch (OperationCanceledException)
                {
                    
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Sends the guild_left chat message before the leave request, so Clan.Name is read while
        /// Clan is still set. The message is sent even if the leave then fails.
        /// </summary>
        private async Task GameLeaveClan(CancellationToken ct, Action<ClanOperationRequestResponse> callback)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                // If Clan is already null, reading Clan.Name throws. The general catch swallows
                // it, and the callback gets the default response.
                await SentMemberEventMessage(ClanChatMemberEvent.guild_left, this.Clan.Name);
                // This calls the token-only overload on the shared Instance rather than this
                // method again.
                response = await GameClanComponent.Instance.GameLeaveClan(ct);
                if (response.ClanOperationResult == GameClanOperationResult.Success)
                {
                    // Clan is cleared on success, which is why the LEAVE event carries only the
                    // action and no clan snapshot.
                    Clan = null;

                    GuildInteractionArgs args = new GuildInteractionArgs();
                    args.GuildAction = GuildAction.LEAVE;

                    GuildInteractionEvent?.Invoke(this, args);
                }

                // As in the other actions, a late cancellation turns a completed leave into a
                // timeout response after Clan has already been cleared.
                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Answers a search from the first source that has data: the local guild cache, then JSON
        /// storage, then the server. Every path that produces clans passes them to
        /// KeepSearchedClans before the callback.
        /// </summary>
        private async Task GameSearchClan(CancellationToken ct, ClanSearchData filter, Action<ClanOperationRequestResponse> callback)
        {
	        // parentResult is read as a pair: index 0 is a status string and index 1 is JSON for
	        // the clans. That data is used only when the status is "success" and the keyword's
	        // entry is not outdated.
	        var parentResult = GameCacheComponent.checkLocalGuild(filter.Keyword);
	        var isOutdated = GameCacheComponent.checkOutdateLocalGuild(filter.Keyword);
        	if (parentResult[0] == "success" && !isOutdated)
	        {
	        	ClanSearchRequestResponse response = new ClanSearchRequestResponse();
		        response.ClanOperationResult = GameClanOperationResult.Success;
		        // The parsed list is copied into a fresh list, so response.Clans is a different
		        // list object from the one returned by the parser.
		        List<Clan> clans = GameClanComponent.GetClanFromJson(parentResult[1]);
		        response.Clans = new List<Clan>();
		        foreach (var clan in clans)
		        {
		        	response.Clans.Add(clan);
		        }
		        KeepSearchedClans(filter, response.Clans);

		        // On this path the callback runs before the SEARCH_GUILD event, and the method
		        // returns without touching storage or the network.
		        callback?.Invoke(response);
		        GuildInteractionArgs args = new GuildInteractionArgs();
		        args.GuildAction = GuildAction.SEARCH_GUILD;
		        GuildInteractionEvent?.Invoke(this, args);
		        return;
	        }
            // Cache entries are looked up by this fixed key together with the search keyword, so
            // each keyword has its own entry.
            const string generalCacheKey = "search_clan";
            CacheEntry cache = CheckCacheStatus(generalCacheKey, filter.Keyword);
            // A valid storage entry skips the network. This path returns without raising
            // SEARCH_GUILD, unlike the other two.
            if (cache.IsValid)
            {
                ClanSearchRequestResponse response = new ClanSearchRequestResponse();
                response.ClanOperationResult = GameClanOperationResult.Success;
                List<Clan> clans = ClanJsonConverter.Read(cache);
                // If the entry cannot be read into clans, control falls through to the network
                // search.
                if (clans != null)
                {
                    response.Clans = new List<Clan>();
                    foreach (var clan in clans)
                    {
                        response.Clans.Add(clan);
                    }
                    KeepSearchedClans(filter, response.Clans);
                    
                    callback?.Invoke(response);
                    return;
                }
                
            }
            ClanOperationRequestResponse finalResponse = new ClanOperationRequestResponse();
            try
            {
                // This calls the two-argument overload that queries the server, not this method
                // again.
                finalResponse = await GameSearchClan(ct, filter);
                if (finalResponse.ClanOperationResult == GameClanOperationResult.Success)
                {
                    // The cast assumes a successful search always returns a
                    // ClanSearchRequestResponse; any other type throws InvalidCastException, which
                    // the general catch below swallows.
                    ClanSearchRequestResponse response = (ClanSearchRequestResponse)finalResponse;
                    // Successful network results are written under the same key and keyword with
                    // the configured expiration, so a repeat search with that keyword can be
                    // served by the storage branch until the entry expires.
                    Session.GetService<StorageService>().
                        GetJsonStorage().Write<List<Clan>>(generalCacheKey, filter.Keyword, response.Clans, StorageCacheSpecs.CacheSpecs.CacheExpirationSecs);
                                          
                    // Cancellation is checked only after the results have been stored, so a
                    // cancelled search still leaves its results cached.
                    ct.ThrowIfCancellationRequested();
                }
            }
            catch (OperationCanceledException)
            {
                finalResponse.SetTimeout();
            }
            catch (Exception)
            {
            }

            // Only cancellation is turned into a timeout; any other exception is swallowed and the
            // callback still receives the response.
            callback?.Invoke(finalResponse);

            // SEARCH_GUILD is raised after the callback and only for a successful network search.
            if (finalResponse.ClanOperationResult == GameClanOperationResult.Success)
            {
                GuildInteractionArgs args = new GuildInteractionArgs();
                args.GuildAction = GuildAction.SEARCH_GUILD;
                GuildInteractionEvent?.Invoke(this, args);
            }
        }
        
        /// <summary>
        /// Checks a message with the profanity service in the player's profile language, falling
        /// back to "en" when no profile is returned. The status starts as Success and becomes
        /// Failure when the service is missing, a bad word is found or an unknown error occurs. It
        /// becomes Timeout on cancellation. The response is returned rather than passed to a
        /// callback.
        /// </summary>
        public async Task<UserInterfaceRequestResponse> CheckForProfanities(string message, CancellationToken ct)
        {
            var response = new UserInterfaceRequestResponse();
            try
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;

                var profanity = Session.GetService<ProfanityService>();
                if (profanity == null)
                {
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    response.ErrorMessage = "Profanity Service Unreachable";
                    return response;
                }
                
                var language = "en";
                // If the profile lookup throws, the bare catch reports "Unknown Error". A
                // cancellation reports "Timeout" instead.
                var profile = await Session.GetService<StorageService>().GetProfile().GetStandardProfile(ct);
                if (profile != null)
                {
                    language = profile.Language;
                }

                var filtered = await profanity.FilterMessage(language, message, ct);
                if (filtered.HasBadWords)
                {
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    response.ErrorMessage = "Profanity Found";
                    return response;
                }
            }
            catch (OperationCanceledException)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Timeout;
                response.ErrorMessage = "Timeout";
            }
            catch
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                response.ErrorMessage = "Unknown Error";
            }
            return response;
        }

        /// <summary>
        /// Updates clan info and, on success, raises an EDIT event built from the submitted
        /// updateClan rather than from Clan. The alias comes from the ALIAS_PROPNAME custom
        /// property and defaults to an empty string.
        /// </summary>
        private async Task GameEditClan(CancellationToken ct, ClanCreationData updateClan, Action<ClanOperationRequestResponse> callback)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                response = await GameUpdateClanInfo(ct, updateClan);
                if (response.ClanOperationResult == GameClanOperationResult.Success)
                {
                    GuildInteractionArgs args = new GuildInteractionArgs();
                    args.GuildAction = GuildAction.EDIT;
                    args.GuildName = updateClan.Name;
                    args.GuildTag = updateClan.CustomProperties.Get(ALIAS_PROPNAME, string.Empty);
                    args.IsPrivate = updateClan.Membership == ClanMembership.OwnerApproved;
                    
                    GuildInteractionEvent?.Invoke(this, args);
                    
                }

                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Fetches clan info with GameGetClanInfo and hands the result to the callback. No
        /// interaction event is raised.
        /// </summary>
        private async Task GameGetClan(CancellationToken ct, string clanId, Action<ClanOperationRequestResponse> callback)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                response = await GameGetClanInfo(ct);

                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Kicks a member with GameKickMember and, on success, reports the action as LEAVE. The
        /// snapshot is read from Clan after the kick call returns, and the rank is that of Clan.Me,
        /// the player doing the kick, not the kicked member.
        /// </summary>
        private async Task KickAsync(CancellationToken ct, ClanMember member, Action<ClanOperationRequestResponse> callback)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                response = await GameKickMember(ct, member);
                if (response.ClanOperationResult == GameClanOperationResult.Success)
                {
                    GuildInteractionArgs args = new GuildInteractionArgs();
                    args.GuildAction = GuildAction.LEAVE;
                    args.GuildMembers = Clan.Members.Count;
                    args.GuildXpEarned = 0;
                    args.GuildXpSpent = 0;
                    args.GuildLevel = Clan.GetClanLevel();
                    args.BattleRating = Clan.GetClanBattleRating();
                    args.CurrentXP = Clan.GetClanGuildBankMoney();
                    
                    args.GuildName = Clan.Name;
                    args.GuildTag = Clan.GetClanAlias();
                    args.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved;
                    
                    GuildRank rank = GuildRank.LEADER;
                    if (Clan.Me.GetRank() == ClanHierarchy.Leader)
                    {
                        rank = GuildRank.LEADER;
                    }
                    else if (Clan.Me.GetRank() == ClanHierarchy.Member)
                    {
                        rank = GuildRank.MEMBER;
                    }
                    else if (Clan.Me.GetRank() == ClanHierarchy.Officer)
                    {
                        rank = GuildRank.OFFICER;
                    }

                    args.rank = rank;
                    
                    GuildInteractionEvent?.Invoke(this, args);
                    
                }

                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
                
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Sends a federated invitation for the given credential. On success it raises
        /// REQUEST_APPLY with a snapshot of Clan, which must be set at that point for the event
        /// fields to be read.
        /// </summary>
        private async Task SendInvitationAsync(CancellationToken ct, string credential, Action<ClanOperationRequestResponse> callback)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                response = await GameSendFederatedInvitation(ct, credential);
                
                if (response.ClanOperationResult == GameClanOperationResult.Success)
                {
                    GuildInteractionArgs args = new GuildInteractionArgs();
                    args.GuildAction = GuildAction.REQUEST_APPLY;
                    args.GuildMembers = Clan.Members.Count;
                    args.GuildXpEarned = 0;
                    args.GuildXpSpent = 0;
                    args.GuildLevel = Clan.GetClanLevel();
                    args.BattleRating = Clan.GetClanBattleRating();
                    args.CurrentXP = Clan.GetClanGuildBankMoney();

                    args.GuildName = Clan.Name;
                    args.GuildTag = Clan.GetClanAlias();
                    args.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved;

                    GuildRank rank = GuildRank.LEADER;
                    if (Clan.Me.GetRank() == ClanHierarchy.Leader)
                    {
                        rank = GuildRank.LEADER;
                    }
                    else if (Clan.Me.GetRank() == ClanHierarchy.Member)
                    {
                        rank = GuildRank.MEMBER;
                    }
                    else if (Clan.Me.GetRank() == ClanHierarchy.Officer)
                    {
                        rank = GuildRank.OFFICER;
                    }

                    args.rank = rank;

                    GuildInteractionEvent?.Invoke(this, args);
                    
                    response.ClanOperationResult = GameClanOperationResult.Success;
                }

                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Refreshes PendingInvitations from the server, keeps only invitations from a known
        /// requester in this game, and caps the list at MaxInvites in server order. For example,
        /// with MaxInvites of 20 and 35 valid invitations, the first 20 are kept. The callback
        /// parameter is optional.
        /// </summary>
        public async Task GetPendingInvitationsAsync(CancellationToken ct, Action<ClanOperationRequestResponse> callback = null)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                PendingInvitations = await GetPendingInvitations(ct);
                // Cancellation is checked before the refresh time is set. A cancelled fetch
                // therefore leaves NextPendingInvitationsRefresh unchanged, though
                // PendingInvitations already holds what was fetched.
                ct.ThrowIfCancellationRequested();

                // The next refresh is scheduled five minutes later in local time.
                NextPendingInvitationsRefresh = DateTime.Now.AddMinutes(5);

                // A null or empty list skips filtering, so PendingInvitations can stay null after
                // this call.
                if (PendingInvitations != null && PendingInvitations.Count > 0)
                {
                    // Remove Invites that have no source or did not come from this game
                    PendingInvitations.RemoveAll(x => x.Requester == null || x.Game != GameApplication.Instance.Pid);

                    // Filter the contents, so we have at MAX numInvitations
                    PendingInvitations = PendingInvitations.Take(GetClanSpecs().MaxInvites).ToList();
                }

                // Success is reported even when the fetch returned null, because
                // GetPendingInvitations turns non-cancellation errors into a null result.
                response.ClanOperationResult = GameClanOperationResult.Success;
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Wraps SocialService.GetPendingRequests, defaulting to "group_invitation" requests, up to
        /// 100 of them from offset 0. Cancellation is rethrown so wrappers can report a timeout.
        /// Any other exception yields null.
        /// </summary>
        [Remote]
        public async Task<List<SocialRequestObject>> GetPendingInvitations(CancellationToken ct, string requestType = "group_invitation", uint limit = 100, uint offset = 0)
        {
            List<SocialRequestObject> response = null;
            try
            {
                response = await Session.GetService<SocialService>().GetPendingRequests(requestType, limit, offset, ct);
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException) throw;
            }
            return response;
        }
        
        /// <summary>
        /// Accepts an invitation on the server. The response is marked Success only when the id was
        /// also found and removed from the local PendingInvitations. In that case the user's clan
        /// is reinitialised through ClanService and Clan is taken from Session.MyClan.
        /// </summary>
        private async Task AcceptInvitationAsync(CancellationToken ct, string id, Action<ClanOperationRequestResponse> callback)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                ClanRequestResult result = await AcceptPendingInvitationRequest(ct, id);
                if (result.Result == ClanOperationResult.Success)
                {
                    if (PendingInvitations != null && PendingInvitations.RemoveAll(x => x.Id == id) > 0)
                    {
                        response.ClanOperationResult = GameClanOperationResult.Success;
                        await Session.GetService<ClanService>().InitializeUserClan(ct);
                        Clan = Session.MyClan;
                    }
                    
                    // The ACCEPTING_APPLY event and the join message follow whenever the server
                    // accepted the invitation, even if the local removal found nothing. They read
                    // the Clan that is current at that point.
                    GuildInteractionArgs args = new GuildInteractionArgs();
                    
                    args.GuildAction = GuildAction.ACCEPTING_APPLY;
                    args.GuildMembers = Clan.Members.Count;
                    args.GuildXpEarned = 0;
                    args.GuildXpSpent = 0;
                    args.GuildLevel = Clan.GetClanLevel();
                    args.BattleRating = Clan.GetClanBattleRating();
                    args.CurrentXP = Clan.GetClanGuildBankMoney();
                    
                    args.GuildName = Clan.Name;
                    args.GuildTag = Clan.GetClanAlias();
                    args.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved;
                    GuildRank rank = GuildRank.LEADER;
                    if (Clan.Me.GetRank() == ClanHierarchy.Leader)
                    {
                        rank = GuildRank.LEADER;
                    }
                    else if (Clan.Me.GetRank() == ClanHierarchy.Member)
                    {
                        rank = GuildRank.MEMBER;
                    }
                    else if (Clan.Me.GetRank() == ClanHierarchy.Officer)
                    {
                        rank = GuildRank.OFFICER;
                    }

                    args.rank = rank;

                    GuildInteractionEvent?.Invoke(this, args);
                    
                    // This check sits between the event and the chat message, so a cancelled token
                    // skips the guild_joined message but not the event.
                    ct.ThrowIfCancellationRequested();
                    
                    await SentMemberEventMessage(ClanChatMemberEvent.guild_joined, this.Clan.Name);
                }
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Declines an invitation on the server, removes it from PendingInvitations and reports
        /// Success. The REJECTING_APPLY event describes the clan carried by the returned request,
        /// not Clan, and is raised only when that request and its clan are present.
        /// </summary>
        async Task DeclineInvitationAsync(CancellationToken ct, string id, Action<ClanOperationRequestResponse> callback)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                ClanRequestResult result = await DeclinePendingInvitationRequest(ct, id);
                if (result.Result == ClanOperationResult.Success)
                {
                    PendingInvitations.RemoveAll(x => x.Id == id);
                    response.ClanOperationResult = GameClanOperationResult.Success;

                    if(result.Request != null && result.Request.Clan != null)
                    {
                        GuildInteractionArgs args = new GuildInteractionArgs();
                        args.GuildAction = GuildAction.REJECTING_APPLY;
                        args.GuildMembers = result.Request.Clan.Members.Count;
                        args.GuildXpEarned = 0;
                        args.GuildXpSpent = 0;
                        args.GuildLevel = result.Request.Clan.GetClanLevel();
                        args.BattleRating = result.Request.Clan.GetClanBattleRating();
                        args.CurrentXP = result.Request.Clan.GetClanGuildBankMoney();

                        args.GuildName = result.Request.Clan.Name;
                        args.GuildTag = result.Request.Clan.GetClanAlias();
                        args.IsPrivate = result.Request.Clan.Membership == ClanMembership.OwnerApproved;
                                                                                            

                        GuildRank rank = GuildRank.LEADER;
                        if (result.Request.Clan.Me.GetRank() == ClanHierarchy.Leader)
                        {
                            rank = GuildRank.LEADER;
                        }
                        else if (result.Request.Clan.Me.GetRank() == ClanHierarchy.Member)
                        {
                            rank = GuildRank.MEMBER;
                        }
                        else if (result.Request.Clan.Me.GetRank() == ClanHierarchy.Officer)
                        {
                            rank = GuildRank.OFFICER;
                        }

                        args.rank = rank;

                        GuildInteractionEvent?.Invoke(this, args);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Refreshes PendingRequests, the join requests made to this clan. Nothing happens unless
        /// CanAcceptRequests allows it. A refresh is attempted only for OwnerApproved clans, yet
        /// Success is reported whenever CanAcceptRequests passes.
        /// </summary>
        async Task GetPendingRequests(CancellationToken ct, string clanId, Action<ClanOperationRequestResponse>
            callback)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                if (CanAcceptRequests())
                {
                    if (Clan?.Membership == ClanMembership.OwnerApproved)
                    {
                        // This calls the token-only overload, which fetches the raw request list.
                        List<SocialRequestObject> RefreshPendingRequests = await GetPendingRequests(ct);
                        // An empty result leaves the existing PendingRequests as they were. Only a
                        // non-empty result clears the list and rebuilds it.
                        if (RefreshPendingRequests.Count > 0)
                        {
                            PendingRequests.Clear();

                            // Remove Requests that have no source or did not come from this game
                            RefreshPendingRequests.RemoveAll(x =>
                                x.Requester == null || x.Game != GameApplication.Instance.Pid);

                            // Filter the contents, so we have at MAX numInvitations
                            RefreshPendingRequests =
                                RefreshPendingRequests.Take(GetClanSpecs().MaxInvites).ToList();

                            foreach (var requestData in RefreshPendingRequests)
                            {
                                GameSocialRequestObject data = new GameSocialRequestObject()
                                {
                                    RequestData = requestData
                                };
                                // Requests are de-duplicated by the requester's FedId, and the
                                // first occurrence is kept. For example, two requests from the
                                // same player produce one entry.
                                if (PendingRequests.Find(x => x.RequestData.Requester.FedId == data.RequestData.Requester.FedId) == null)
                                {
                                    PendingRequests.Add(data);
                                }
                            }

                            // The HashSet removes repeated ids before they are joined. For
                            // example, ids "a", "b" and "a" become "a,b".
                            var ids = new HashSet<string>();
                            //Extra Social data request
                            foreach (SocialRequestObject obj in RefreshPendingRequests)
                            {
                                ids.Add(obj.Requester.FedId);
                            }

                            string relatedPlayerPids = string.Join(",", ids.ToArray());
                            // Extra social data is requested once for all listed players, and an
                            // empty or null reply leaves every ExtraData unset.
                            string extraInfo = await GetExtraInfoRequest(ct, relatedPlayerPids);
                            if (!string.IsNullOrEmpty(extraInfo))
                            {
                                JArray extraArray = JArray.Parse(extraInfo);
                                if (extraArray != null)
                                {
                                    foreach (var obj in extraArray)
                                    {
                                        // Each array element is used only if it holds a "snapshot"
                                        // object under the "_dhc" key. Elements without one are
                                        // skipped.
                                        if (obj.HasValues && obj["_dhc"] != null &&
                                            obj["_dhc"]["snapshot"] != null)
                                        {
                                            ExtraSocialData extraDataObj =
                                                obj["_dhc"]["snapshot"].ToObject<ExtraSocialData>();
                                            // Each snapshot is attached to the request whose
                                            // requester FedId matches. A snapshot with no matching
                                            // request is ignored.
                                            var requestData = PendingRequests.Find(x =>
                                                x.RequestData.Requester.FedId == extraDataObj.FedId);
                                            if (requestData != null)
                                            {
                                                requestData.ExtraData = extraDataObj;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    response.ClanOperationResult = GameClanOperationResult.Success;
                }
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            callback?.Invoke(response);
        }
        
        /// <summary>
        /// Server-callable wrapper around GetSentPendingRequests. It logs any exception, including
        /// cancellation, and returns an empty list instead of null, so callers can read Count
        /// directly.
        /// </summary>
        [Remote]
        public async Task<List<SocialRequestObject>> GetSentPendingRequestsServer(CancellationToken ct)
        {
            List<SocialRequestObject> responseReq = null;

            try
            {
                responseReq = await GetSentPendingRequests(ct);
            }
            catch (Exception ex)
            {
                this.LogGeneric(ex);
            }

            if (responseReq == null)
            {
                responseReq = new List<SocialRequestObject>();
            }

            return responseReq;
        }

        /// <summary>
        /// Fetches the group invitations this player has sent and keeps only those whose clan id
        /// matches the current Clan.
        /// </summary>
        public async Task<List<SocialRequestObject>> GetSentPendingRequests(CancellationToken ct)
        {
            var response = await Session.GetService<SocialService>()?.GetSentPendingRequests(RequestObjectType.GroupInvitation, null, null, ct);

            return response
                .Where(request => request.Clan?.Id == Clan.Id)
                .ToList()
                ?? new List<SocialRequestObject>();
        }

        /// <summary>
        /// Refreshes SentPendingRequests, the invitations sent from the current clan, using the
        /// same filter, cap and enrichment as the incoming-request refresh. The differences are
        /// that entries are matched by the recipient's FedId and are not de-duplicated.
        /// </summary>
        async Task GetSentPendingRequests(CancellationToken ct, string clanId, Action<ClanOperationRequestResponse>
            callback)
        {
            ClanOperationRequestResponse response = new ClanOperationRequestResponse();
            try
            {
                // With no current clan nothing is fetched, and the response keeps its default
                // result.
                if (Clan != null)
                {
                    
                    List<SocialRequestObject> RefreshPendingRequests = await GetSentPendingRequestsServer(ct);
                    // As with incoming requests, an empty result leaves SentPendingRequests
                    // unchanged.
                    if (RefreshPendingRequests.Count > 0)
                    {
                        SentPendingRequests.Clear();

                        // Remove Requests that have no source or did not come from this game
                        RefreshPendingRequests.RemoveAll(
                            x => x.Requester == null || x.Game != GameApplication.Instance.Pid);

                        // Filter the contents, so we have at MAX numInvitations
                        RefreshPendingRequests = RefreshPendingRequests.Take(GetClanSpecs().MaxInvites).ToList();

                        foreach (var requestData in RefreshPendingRequests)
                        {
                            GameSocialRequestObject data = new GameSocialRequestObject()
                            {
                                RequestData = requestData
                            };
                            SentPendingRequests.Add(data);
                        }

                        var ids = new HashSet<string>();
                        //Extra Social data request
                        foreach (SocialRequestObject obj in RefreshPendingRequests)
                        {
                            // Extra data here is looked up for the invited players (the
                            // recipients), not for the requesters.
                            ids.Add(obj.Recipient.FedId);
                        }

                        string relatedPlayerPids = string.Join(",", ids.ToArray());
                        string extraInfo = await GetExtraInfoRequest(ct, relatedPlayerPids);
                        if (!string.IsNullOrEmpty(extraInfo))
                        {
                            JArray extraArray = JArray.Parse(extraInfo);
                            if (extraArray != null)
                            {
                                foreach (var obj in extraArray)
                                {
                                    if (obj.HasValues && obj["_dhc"] != null && obj["_dhc"]["snapshot"] != null)
                                    {
                                        ExtraSocialData extraDataObj =
                                            obj["_dhc"]["snapshot"].ToObject<ExtraSocialData>();
                                        // Each snapshot is attached to the sent request whose
                                        // recipient FedId matches, and a snapshot with no match is
                                        // ignored.
                                        var requestData = SentPendingRequests.Find(x =>
                                            x.RequestData.Recipient.FedId == extraDataObj.FedId);
                                        if (requestData != null)
                                        {
                                            requestData.ExtraData = extraDataObj;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Success is reported whenever a clan is set, including when no sent requests
                    // were found.
                    response.ClanOperationResult = GameClanOperationResult.Success;
                }
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            callback?.Invoke(response);
        }

    }
}
