using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using Ixtarex.OnlinePlatform.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// Service for the creation, join and leave clans, as well as searching and incrementing the clans.
    /// </summary>
    /// <remarks>
    /// Handles the communication with the online services while abstracting most of the requests - see ClanApi.
    /// </remarks>
    /// <example>
    /// Use this command for the creation of a clan.
    /// <code>
    /// Clan Clan = await ClanService.CreateClan(ct, ClanName, ClanCathegory);
    /// </code>
    /// </example>
    public partial class ClanService : Service
    {
        /// <summary>
        /// Create Clan
        /// </summary>
        /// <param name="ct">Cancel token</param>
        /// <param name="clanName">__required__ - Clan name</param>
        /// <param name="clanCategory"> Clan Category.</param>
        /// <param name="clanDescription"> Clan description</param>
        /// <param name="clanMaxSize">Clan max size</param>
        /// <param name="clanMembership">
        ///     closed – access to join a clan is automatic
        ///     invitation – access to join is via invitation
        ///     approval – access to join is manually after approval
        /// </param>
        /// <param name="clanType">
        ///     association
        ///     big
        ///     business
        ///     college
        ///     corporation
        ///     family
        ///     Friends
        ///     high-school
        ///     small
        ///     team
        /// </param>
        /// <param name="clanVisibility">
        ///     open – visible to all (default)
        ///     somewhat – visible to clan members and invitees only
        ///     secret – clan is hidden from all
        /// </param>
        /// <param name="clanAvatarUrl">Clan avatar URL</param>
        /// <param name="score">Clan score</param>
        /// <param name="matchmakingScore">matchmaking score</param>
        /// <param name="recommendationScore">recommendation score</param>
        /// <param name="recommendationFilter">Recommendation Filter</param>
        /// <param name="daysOfflineBeforeDemotion">days Offline Before Demotion</param>
        /// <param name="customParams">custom Params</param>
        /// <returns>Clan object</returns>
        public async Task<Clan> CreateClan(CancellationToken ct, string clanName, string clanCategory = "Clan", string clanDescription = null, int? clanMaxSize = null, ClanMembership clanMembership = null, ClanType clanType = null, ClanVisibility clanVisibility = null,  string clanAvatarUrl = null, int? score = null, int? matchmakingScore = null, int? recommendationScore = null, string recommendationFilter = null, int? daysOfflineBeforeDemotion = null, CustomProperties customParams = null)
        {
            // Unlike the chat subscriptions, request failures here are not caught and reach the
            // caller.
            Clan clan = null;
            using (var request = ClanApi.CreateClan(Session, clanName, clanCategory, clanDescription, clanMaxSize, clanMembership, clanType, clanVisibility, clanAvatarUrl, score, matchmakingScore, recommendationScore, recommendationFilter, daysOfflineBeforeDemotion, customParams))
            {
                // The deserialized clan is given the session so its own calls can reach the
                // backend; a null Value would throw here.
                clan = (await Session.ObjectRequest<Clan>(request, ct)).Value;
                clan.Session = Session;
            }
            return clan; 
        }

        /// <summary>
        /// Leave Clan
        /// </summary>
        /// <param name="clanId">Clan ID</param>
        /// <param name="ct">Cancel token</param>
        /// <returns>Returns an upadated copy of the Clan Object if everything goes well.</returns>
        public async Task<Clan> LeaveClan(string clanId, CancellationToken ct)
        {
            Log.Debug($"ClanService.LeaveClan(clanId:{clanId})", nameof(ClanService));
            using (var request = ClanApi.LeaveClan(Session, clanId))
            {
                var response = await Session.ObjectRequest<Clan>(request, ct);
                // Checked after the await so that a cancellation arriving as the request finishes
                // still throws rather than returning.
                ct.ThrowIfCancellationRequested();
                return response.Value;
            }
        }

        /// <summary>
        /// Removes a member from a clan (its owner or officers may).
        /// </summary>
        /// <returns>The clan without the member.</returns>
        public async Task<Clan> KickMember(string clanId, Credential credential, CancellationToken ct)
        {
            using (var request = ClanApi.KickMember(Session, clanId, credential))
            {
                var response = await Session.ObjectRequest<Clan>(request, ct);
                ct.ThrowIfCancellationRequested();
                return response.Value;
            }
        }

        /// <summary>
        /// Invites a player to a clan (its owner or officers may); the player answers the group
        /// invitation through the social service's pending requests.
        /// </summary>
        public async Task InviteMember(string clanId, Credential credential, CancellationToken ct)
        {
            using (var request = ClanApi.InviteMember(Session, clanId, credential))
            {
                await Session.JsonRequest(request, ct);
                ct.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Retrive information about a clan.
        /// </summary>
        /// <param name="ct">Cancel token</param>
        /// <param name="clanId">Clan ID</param>
        /// <param name="isMyClan"></param>
        /// <returns>Returns an updated Clan Object if everything goes well.</returns>
        public async Task<Clan> GetClan(CancellationToken ct, string clanId, bool isMyClan)
        {
            // The clan is loaded first and then fills in its full member list, so this costs at
            // least two round trips.
            Clan clan;
            using (var request = ClanApi.ShowClan(Session, clanId))
            {
                var response = await Session.JsonRequest(request, ct);
                ct.ThrowIfCancellationRequested();
                // The cast gives null if the response is not a JSON object, and the next line
                // would then throw.
                var jResponse = response.Token as JObject;
                clan = jResponse.ToObject<Clan>();
                // Must be set before GetAllMembers, which works through the clan's own session.
                clan.Session = Session;
                await clan.GetAllMembers(ct);
                // A cancellation during member loading throws here instead of returning a partly
                // filled clan.
                ct.ThrowIfCancellationRequested();
            }
            return clan;
        }
        
        /// <summary>
        /// Join Clan
        /// </summary>
        /// <param name="ct">Cancel token</param>
        /// <param name="clanId">Clan Id</param>
        /// <returns></returns>
        public async Task<HttpResponseMessage> JoinClan(CancellationToken ct, string clanId)
        {
            using (var request = ClanApi.JoinClan(Session, clanId, true))
            {
                // Sent through Federation directly, so the raw HTTP response reaches the caller
                // without JSON parsing or status handling.
                return await Session.Federation.SendRequest(request, ct);
            }
        }

        /// <summary>
        /// Get Member of Clan
        /// </summary>
        /// <param name="clanId">Clan ID</param>
        /// <param name="credential">Credentials used to run authenticated user</param>
        /// <param name="ct">Cancel token</param>
        /// <returns></returns>
        public async Task<ClanMember> GetMemberOfClan(string clanId, Credential credential, CancellationToken ct)
        {
            ClanMember member = null;
            using (var request = ClanApi.CheckMembership(Session, clanId, credential))
            {
                var response = await Session.JsonRequest(request, ct);
                var jResponse = response.Token as JObject;
                // Cancellation here gives null instead of an exception, which differs from GetClan
                // and LeaveClan.
                if (ct.IsCancellationRequested)
                    return null;
                member = jResponse.ToObject<ClanMember>();
            }

            return member;
        }

        /// <summary>
        /// Adds clanFieldIncrementBy to the named clan field and returns the updated clan; members
        /// load only when loadMembers is true.
        /// </summary>
        public async Task<Clan> IncrementClanField(CancellationToken ct, string clanId, string clanField, int clanFieldIncrementBy, bool loadMembers = false)
        {
            Clan clan;
            using (var request = ClanApi.IncrementClanField(Session, clanId, clanField, clanFieldIncrementBy))
            {
                var response = await Session.JsonRequest(request, ct);
                ct.ThrowIfCancellationRequested();
                var jResponse = response.Token as JObject;
                clan = jResponse.ToObject<Clan>();
                clan.Session = Session;
                if (loadMembers)
                {
                    await clan.GetAllMembers(ct);
                }
                // Runs whether or not members were loaded, so a late cancellation always throws.
                ct.ThrowIfCancellationRequested();
            }
            return clan;
        }

        
        /// <summary>
        /// Search Clan
        /// </summary>
        /// <param name="category">Clan category</param>
        /// <param name="limit">Number of results to return per call</param>
        /// <param name="offset">
        /// Skip this many rows in the list of results. For example, if limit is set to 50
        /// and offset is set to 100, results 100-150 are returned.  Used to paginate search results.
        /// </param>
        /// <param name="random"></param>
        /// <param name="ct">Cancel token</param>
        public async Task<List<Clan>> SearchClan(string category, int limit = 100, int offset = 0,
            bool random = false, CancellationToken ct=new CancellationToken())
        {
            // This initial list is always replaced, or null is returned on cancellation.
            var clanList = new List<Clan>();
            using (var request = ClanApi.SearchClans(Session, category, limit, offset, random))
            {
                var response = await Session.JsonRequest(request, ct);
                var jsonList = response.Token as JArray;
                // A null return means cancelled; a response that is not an array throws on the
                // next line instead.
                if (ct.IsCancellationRequested)
                    return null;
                clanList = jsonList.ToObject<List<Clan>>();
            }
            return clanList;
        }

        /// <summary>
        /// Search Clan By Keywords.
        /// </summary>
        /// <param name="category">Clan category</param>
        /// <param name="keywords">Specify keywords that are later matched against clan name or description.  While trailing % is used by default separate keywords are matched with a logical AND.</param>
        /// <param name="limit">Number of results to return per call</param>
        /// <param name="offset">
        /// Skip this many rows in the list of results.
        /// For example, if  limit is set to 50 and offset is set to 100, results 100-150 are returned.
        /// Used to paginate search results.
        /// </param>
        /// <param name="ct">Cancel token</param>
        /// <returns></returns>
        public async Task<List<Clan>> SearchClanByKeywords(string category, string keywords = null, int limit = 100, int offset = 0,
            CancellationToken ct = new CancellationToken())
        {
            // With no usable keywords the call turns into a plain category search with random set
            // to false.
            if (string.IsNullOrWhiteSpace(keywords))
            {
                return await SearchClan(category, limit, offset, false, ct);
            }
            var clanList = new List<Clan>();
            using (var request = ClanApi.SearchClansByKeywords(Session, category, keywords, limit, offset))
            {
                var response = await Session.JsonRequest(request, ct);
                var jsonList = response.Token as JArray;
                if (ct.IsCancellationRequested)
                    return null;
                clanList = jsonList.ToObject<List<Clan>>();
            }
            return clanList;
        }

        /// <summary>
        /// Search Clan By a certain Matchmaking Score
        /// </summary>
        /// <param name="category">Clan category</param>
        /// <param name="limit">Number of results to return per call</param>
        /// <param name="score">Search for clans with match making score value</param>
        /// <param name="ct">Cancel token</param>
        public async Task<List<Clan>> SearchClansByMatchmakingScore(string category, int limit = 100, int? score = null, CancellationToken ct=new CancellationToken())
        {
            var clantList = new List<Clan>();
            using (var request = ClanApi.SearchClansByMatchmakingScore(Session, category, limit, score))
            {
                var response = await Session.JsonRequest(request, ct);
                var jsonList = response.Token as JArray;
                // Cancellation gives null, so callers must tell that apart from an empty list.
                if (ct.IsCancellationRequested)
                    return null;
                clantList = jsonList.ToObject<List<Clan>>();
            }
            return clantList;
        }

        /// <summary>
        /// Search for clans with matchmaking score with same value and same filter
        /// </summary>
        /// <param name="ct">Cancel token</param>
        /// <param name="category">Clan category</param>
        /// <param name="filter">Filter clans that have same recommendation filter</param>
        /// <param name="limit">Resultis to return per call</param>
        /// <param name="score">Search for clans with match making score value</param>
        /// <returns>List of clans with fields id.</returns>
        public async Task<List<Clan>> SearchClansByRecommendationScore(CancellationToken ct, string category, string filter, int limit = 100, int? score = null)
        {
            var clantList = new List<Clan>();
            using (var request = ClanApi.SearchClansByRecommendationScore(Session, category, filter, limit, score))
            {
                var response = await Session.JsonRequest(request, ct);
                var jsonList = response.Token as JArray;
                // Same null-on-cancel contract as the other search methods.
                if (ct.IsCancellationRequested)
                    return null;
                clantList = jsonList.ToObject<List<Clan>>();
            }
            return clantList;
        }

        
    }
}
