/*
 * This partial class makes decisions on pending friend requests, updates the player's location,
 * and looks up friend suggestions by distance, by name, by alias, or through a random matcher.
 * Most features follow one chain: a void entry point starts a task on World.CancellationToken and
 * discards it, the task awaits a Remote-marked request method, and then it merges successful
 * results into SocialData before invoking the callback. The request methods default to Failure,
 * and most of them rethrow cancellation so the task can turn it into a timeout. The search paths
 * clear every entry's Subtype before tagging new results. A name search that finds nothing falls
 * back to an alias search.
 */
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.SocialApi;
using Newtonsoft.Json.Linq;

namespace Game
{
    public partial class GameSocialComponent : SocialRequestComponent, IFastAccess
    {
        /// <summary>
        /// Undos the rejected request.
        /// </summary>
        /// <param name="requestId">Request identifier.</param>
        /// <param name="callback">Callback.</param>
        public void UndoRejectedRequest(string requestId, Action<SocialRequestResponse> callback = null)
        {
            // Undoing a rejection is sent as a delete with isUndoRejected set to true. On success,
            // the local entry is removed from SocialData instead of being retyped. The result
            // reaches the caller only through the callback, because the returned task is
            // discarded.
            MakeChoiceOnPendingRequestTask(World.CancellationToken, RequestOperation.DeleteRequest, requestId, true, callback).FireAndForgetTask();
        }
    
        /// <summary>
        /// Makes the choice on pending request.
        /// </summary>
        public void MakeChoiceOnPendingRequest(RequestOperation op, string requestId, Action<SocialRequestResponse> callback = null)
        {
            // Unlike UndoRejectedRequest, this passes isUndoRejected as false. Cancellation is
            // tied to World.CancellationToken.
            MakeChoiceOnPendingRequestTask(World.CancellationToken, op, requestId, false, callback).FireAndForgetTask();
        }

        /// <summary>
        /// Handles the request in a task
        /// </summary>
        /// <returns>The choice on pending request task.</returns>
        /// <param name="ct">Ct.</param>
        /// <param name="op">Op.</param>
        /// <param name="requestId">Request identifier.</param>
        /// <param name="callback">Callback.</param>
        public async Task MakeChoiceOnPendingRequestTask(CancellationToken ct, RequestOperation op, string requestId, bool isUndoRejected = false, Action<SocialRequestResponse> callback = null)
        {
            var response = new SocialRequestResponse();
            try
            {
                // This check also appears in the request method. Here it skips the network call
                // entirely. Only an accept is blocked at the friend cap, so a reject or delete
                // still goes through.
                if (op != RequestOperation.AcceptRequest || !HasMaxFriends)
                {
                    // The fed id is captured before the request because the delete branch below
                    // removes the entry. A lookup made after removal would find nothing, and no
                    // notification would be sent.
                    var notificationCredential = SocialData.Find(x => x.RequestId == requestId)?.FedId;
                    response = await MakeChoiceOnPendingRequestRequest(ct, op, requestId, isUndoRejected);
                    // This condition mirrors the request method's own success rule. A delete
                    // counts as successful even though it returns no Request object.
                    if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success && (response.Request != null || op == RequestOperation.DeleteRequest))
                    {
                        // If the request id is not in the local list, the local state is left
                        // unchanged. The notification below depends only on the credential
                        // captured earlier.
                        var dd = SocialData.Find(x => x.RequestId == requestId);
                        if (dd != null)
                        {
                            switch (op)
                            {
                                case RequestOperation.AcceptRequest:
                                    dd.Type = SocialConnectionType.Friend;
                                    break;
                                case RequestOperation.RejectRequest:
                                    dd.Type = SocialConnectionType.RejectedRequest;
                                    break;
                                // Undoing a rejection (a delete) removes the local entry
                                // from the list.
                                case RequestOperation.DeleteRequest:
                                    SocialData.Remove(dd);
                                    break;
                            }
                        }

                        // A notification goes out after any successful operation, including a
                        // reject or a delete, as long as the entry existed locally before the
                        // call.
                        if (notificationCredential != null)
                            SendNotification(notificationCredential);
                    }
                }
                else
                {
                    // This builds the same TooManyFriends result the request method would give, so
                    // the UI sees identical output without a round trip.
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    response.SubStatus = FriendRequestStatus.TooManyFriends;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation becomes a timeout-flagged response, and any other exception becomes
                // Failure. In all three outcomes, control falls through to the single callback
                // invocation below.
                response.SetTimeout(false);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Processes the pending request
        /// </summary>
        /// <returns>The choice on pending request request.</returns>
        /// <param name="ct">Ct.</param>
        /// <param name="op">Op.</param>
        /// <param name="requestId">Request identifier.</param>
        /// <param name="isUndoRejected">If this is a call to undo a rejected request.</param>
        [Remote(RemoteAttribute.Permission.LoggedIn, RemoteAttribute.Permission.None)]
        public async Task<SocialRequestResponse> MakeChoiceOnPendingRequestRequest(CancellationToken ct, RequestOperation op, string requestId, bool isUndoRejected = false)
        {
            // The status starts as Failure so that a swallowed exception, or a null result for an
            // accept or reject, is reported as a failure.
            var response = new SocialRequestResponse
            {
                Status = UserInterfaceRequestResponse.RequestStatus.Failure
            };
            try
            {
                // If we already have enough friends, don't process this request
                if (op != RequestOperation.AcceptRequest || !HasMaxFriends)
                {
                    // If an accept or reject returns a null Request, the status stays Failure. A
                    // delete is marked successful whatever it returns.
                    response.Request = await MakeChoiceOnPendingRequest(op: op, requestId: requestId, ct: ct);
                    if (response.Request != null || op == RequestOperation.DeleteRequest)
                        response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                }
                else
                {
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    response.SubStatus = FriendRequestStatus.TooManyFriends;
                }
            }
            catch (Exception e)
            {
                // Cancellation is rethrown so that MakeChoiceOnPendingRequestTask can report it as
                // a timeout. Any other exception is swallowed, which leaves the default Failure
                // status.
                if (e is OperationCanceledException)
                {
                    throw;
                }
            }
            return response;
        }

        /// <summary>
        /// This is a comma-separated list of field paths. The _dhc entries match the paths that
        /// ParseFriendsMatcherFromJson reads: snapshot, matchers and ArenaDefense.ArenaScore.
        /// </summary>
        private string FriendsMatcherIncludeFields
        {
            get
            {
                return "credential,fed_id,_dhc.snapshot,_dhc.matchers,_dhc.ArenaDefense.ArenaScore";
            }
        }

        /// <summary>
        /// Parse friends las json
        /// </summary>
        private List<ExtraSocialData> ParseFriendsMatcherFromJson(JArray root, bool skip_ghost = true)
        {
            // A null array returns null rather than an empty list. A caller can therefore tell "no
            // data" apart from "no usable entries".
            if (root == null)
                return null;

            var friends = new List<ExtraSocialData>();
            
            foreach (var item in root)
            {                
                // An item is skipped if it is null, has no values, or has no credential. When
                // skip_ghost is true (the default), it is also skipped if its credential text
                // contains "ghost:".
                if (item != null && item.HasValues && item["credential"] != null
                    && (!skip_ghost || !item["credential"].ToString().Contains("ghost:")))
                {
                    // Both snapshot and matchers must be present. An item missing either one is
                    // dropped silently, even if it has a valid credential.
                    if (item?["_dhc"]?["snapshot"] != null && item?["_dhc"]?["matchers"] != null)
                    {
                        var data = item["_dhc"]["snapshot"].ToObject<ExtraSocialData>();

                        if(item["_dhc"]["ArenaDefense"] != null && 
                            item["_dhc"]["ArenaDefense"]["ArenaScore"] != null)
                        {
                            int arenaScore;
                            // TryParse sets arenaScore to 0 on failure, so an unparsable score
                            // overwrites ArenaScore with 0 rather than leaving the deserialized
                            // value.
                            int.TryParse(item["_dhc"]["ArenaDefense"]["ArenaScore"].ToString(), out arenaScore);
                            data.ArenaScore = arenaScore;
                        }

                        var eventLastKnownRank = item?["_dhc"]?["snapshot"]?["EventLastKnownRank"];
                        // Ranks are looked up by the enum name as a string key, such as the key
                        // produced by EventType.Arena.ToString(). A rank is assigned only when it
                        // parses and is above zero, so a missing rank or a rank of 0 keeps
                        // whatever the snapshot deserialization set.
                        if (int.TryParse(eventLastKnownRank?[PlayerProfileComponent.EventType.Arena.ToString()]?.ToString(), out int arenaRank) && arenaRank > 0)
                            data.ArenaRank = arenaRank;
                        if (int.TryParse(eventLastKnownRank?[PlayerProfileComponent.EventType.Moba.ToString()]?.ToString(), out int mobaRank) && mobaRank > 0)
                            data.MobaRank = mobaRank;
                        // HasClan is only ever set to true here. A missing or empty ClanName
                        // leaves the deserialized value in place.
                        if (!string.IsNullOrEmpty(item?["_dhc"]?["snapshot"]?["ClanName"]?.ToString()))
                            data.HasClan = true;
                        string isRestrictedInfo = item?["_dhc"]?["matchers"]?["isRestricted"]?.ToString();
                        // The comparison is exact and case-sensitive. For example, "no" gives
                        // false, "yes" gives true, "No" gives true, and a missing or empty value
                        // gives false.
                        data.IsRestricted = !String.IsNullOrEmpty(isRestrictedInfo) ? isRestrictedInfo != "no" : false;

                        friends.Add(data);
                    }                
                }
            }

            return friends;
        }

        #region Update location
        public void UpdateLocation(double longitude, double latitude, Action<UpdateLocationResponse> callback)
        {
            // The returned task is discarded, so results arrive only through the callback.
            UpdateLocationTask(World.CancellationToken, longitude, latitude, callback).FireAndForgetTask();
        }

        async Task UpdateLocationTask(CancellationToken ct, double longitude, double latitude, Action<UpdateLocationResponse> callback)
        {
            var response = new UpdateLocationResponse();
            try
            {
                response = await UpdateLocationRequest(ct, longitude, latitude);
                // Checking after the await means that a cancellation arriving after the server has
                // replied is still reported as a timeout.
                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                // Both the status enum and the timeout flag are set, so callers can check either
                // one.
                response.status = UpdateLocationStatus.TimeOut;
                response.SetTimeout(false);
            }
            callback?.Invoke(response);
        }
        #endregion

        #region Suggested friends by Near Me

        /// <summary>
        /// Get friends by geolocation
        /// </summary>
        public void GetFriendByGeolocation(int nearMeDistance, int limit, Action<SuggestedNearMeFriendResponse> callback = null)
        {
            GetFriendByGeolocationTask(World.CancellationToken, nearMeDistance, limit, callback).FireAndForgetTask();
        }

        public async Task GetFriendByGeolocationTask(CancellationToken ct, int nearMeDistance, int limit, Action<SuggestedNearMeFriendResponse> callback = null)
        {
            var response = new SuggestedNearMeFriendResponse();
            try
            {
                response = await GetFriendByGeolocationRequest(ct, nearMeDistance, limit);
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    // Every entry's Subtype is reset first so that only this search's results
                    // carry NearMe. Any earlier SearchedFriend tags are cleared as well.
                    SocialData.ForEach(x => { x.Subtype = SocialConnectionSubtype.None; });
                    SocialData.Add(response.NearMeFriend, SocialConnectionSubtype.NearMe);
                }
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(false);
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// Get friends by geolocation
        /// </summary>
        [Remote(RemoteAttribute.Permission.LoggedIn, RemoteAttribute.Permission.None)]
        public async Task<SuggestedNearMeFriendResponse> GetFriendByGeolocationRequest(CancellationToken ct, int nearMeDistance, int limit)
        {
            var response = new SuggestedNearMeFriendResponse();
            try
            {
                // The distance and limit are passed through unchanged to GetFriendsByNearMe.
                response.NearMeFriend = await GetFriendsByNearMe(ct, nearMeDistance, limit);
                ct.ThrowIfCancellationRequested();
                // An empty list still counts as Success, but isEmpty is set. This lets the UI tell
                // "nobody nearby" apart from a failed request.
                if (response.NearMeFriend != null && response.NearMeFriend.Count > 0)
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                else if (response.NearMeFriend.Count == 0)
                {
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                    response.isEmpty = true;
                }
            }
            catch (Exception e)
            {
                // Unlike the other request methods, this one handles cancellation itself instead
                // of rethrowing it. Other exceptions are swallowed, leaving the status as
                // initially constructed.
                if (e is OperationCanceledException)
                    response.SetTimeout(false);
            }
            return response;
        }
        #endregion

        /// <summary>
        /// The following set of methods get a friend using a provided name to the matcher in
        /// the friend suggestion. Currently it works on searchName matching not on arbitrary alias matching
        /// </summary>
        #region Friend suggestion by name
        public void GetFriendByName(string name, Action<SuggestedFriendListResponse> callback = null)
        {
            // The returned task is discarded. The callback is invoked either by the name search or
            // by the alias fallback.
            GetFriendByNameTask(World.CancellationToken, name, callback).FireAndForgetTask();
        }

        public async Task GetFriendByNameTask(CancellationToken ct, string name, Action<SuggestedFriendListResponse> callback = null)
        {
            var response = new SuggestedFriendListResponse();
            try
            {
                response = await GetFriendByNameRequest(ct, name);
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    // Subtypes are cleared before tagging so that only the latest search results
                    // are marked SearchedFriend.
                    SocialData.ForEach(x => { x.Subtype = SocialConnectionSubtype.None; });
                    SocialData.Add(response.SuggestedFriends, SocialConnectionSubtype.SearchedFriend);
                }
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(false);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            // An alias search runs whenever the name search yields a null or empty list, including
            // after a timeout or failure. It runs on World.CancellationToken rather than ct, and
            // the callback is handed to it, so this method's own response is never delivered in
            // that case.
            if (response.SuggestedFriends == null || response.SuggestedFriends.Count == 0)
            {
                GetFriendByAlias(name, callback);
            }
            else
            {
                callback?.Invoke(response);
            }
        }

        /// <summary>
        /// This call ensures that the player is logged in before the request is handled
        /// </summary>
        /// <returns>The friend by name request.</returns>
        /// <param name="ct">Ct.</param>
        /// <param name="name">Name.</param>
        [Remote(RemoteAttribute.Permission.LoggedIn, RemoteAttribute.Permission.None)]
        public async Task<SuggestedFriendListResponse> GetFriendByNameRequest(CancellationToken ct, string name)
        {
            var response = new SuggestedFriendListResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
            try
            {
                // The name is lowercased into the SearchName override, and at most 10 results are
                // requested. For example, "Bob" is sent as "bob". A null name throws on ToLower;
                // the catch below swallows that, leaving Failure, which then triggers the alias
                // fallback.
                response.SuggestedFriends = await GetFriendsByMatcher(ct, matcher: "searchName", limit: 10, profile_override: new Dictionary<string, string>(){
                                                                                                                                {"_dhc.snapshot.SearchName",name.ToLower()}
                                                                                                                        });
                // Null entries are removed before counting, so a list containing only nulls counts
                // as empty and stays Failure.
                response.SuggestedFriends?.RemoveAll(x => x == null);
                if (response.SuggestedFriends != null && response.SuggestedFriends.Count > 0)
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException) throw;
            }
            return response;
        }
        public void GetFriendByAlias(string alias, Action<SuggestedFriendListResponse> callback = null)
        {
            GetFriendByAliasTask(World.CancellationToken, alias, callback).FireAndForgetTask();
        }

        public async Task GetFriendByAliasTask(CancellationToken ct, string alias, Action<SuggestedFriendListResponse> callback = null)
        {
            var response = new SuggestedFriendListResponse();
            try
            {
                // Success merges the alias results using the same subtype reset-and-tag step as
                // the name search.
                response = await GetFriendByAliasRequest(ct, alias);
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    SocialData.ForEach(x =>
                    {
                        x.Subtype = SocialConnectionSubtype.None;
                    });
                    SocialData.Add(response.SuggestedFriends, SocialConnectionSubtype.SearchedFriend);
                }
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
        /// This call ensures that the player is logged in before the request is handled
        /// </summary>
        /// <returns>The friend by alias request.</returns>
        /// <param name="ct">Ct.</param>
        /// <param name="alias">Alias.</param>
        [Remote(RemoteAttribute.Permission.LoggedIn, RemoteAttribute.Permission.None)]
        public async Task<SuggestedFriendListResponse> GetFriendByAliasRequest(CancellationToken ct, string alias)
        {
            var response = new SuggestedFriendListResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
            try
            {
                response.SuggestedFriends = await GetFriendsByAliasMatcher(ct, alias);
                ct.ThrowIfCancellationRequested();
                // Exactly one match is required. Zero matches, or several (for example, two
                // players sharing the alias), leave the status as Failure with the sub-status
                // NotFound.
                if (response.SuggestedFriends != null && response.SuggestedFriends.Count == 1)
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                else
                    response.SubStatus = FriendRequestStatus.NotFound;
            }
            catch (Exception e)
            {                
                if (e is OperationCanceledException) throw;
            }
            return response;
        }
        #endregion

        #region Suggested Friends
        /// <summary>
        /// Get some suggested friends from the server
        /// </summary>
        /// <param name="callback"></param>
        public void GetSuggestedFriends(Action<SuggestedFriendListResponse> callback = null)
        {
            // Only the shortfall is requested. For example, with a maximum of 5 and 3 suggested
            // entries already present, the limit would be 2. At or above the maximum, nothing is
            // fetched and the callback is never invoked.
            var suggestedCount = SocialData.Where(x => x.Type == SocialConnectionType.SuggestedFriend).Count();
            if (suggestedCount < MAXIMUM_NUMBER_OF_SUGGESTED_FRIENDS)
            {
                GetSuggestedFriendsTask(World.CancellationToken, MAXIMUM_NUMBER_OF_SUGGESTED_FRIENDS - suggestedCount, callback).FireAndForgetTask();
            }
        }

        /// <summary>
        /// Gets the suggested friends task.
        /// </summary>
        /// <returns>The suggested friends task.</returns>
        /// <param name="callback">Callback.</param>
        public async Task<UserInterfaceRequestResponse> GetSuggestedFriendsTask(CancellationToken ct, int limit =
                                                                                            MAXIMUM_NUMBER_OF_SUGGESTED_FRIENDS, Action<SuggestedFriendListResponse> callback = null)
        {
            var response = new SuggestedFriendListResponse();
            try
            {
                response = await GetSuggestedFriendsRequest(ct, limit);
                ct.ThrowIfCancellationRequested();
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success && response.SuggestedFriends != null)
                {
                    // Entries without a SearchName are dropped before merging. The rest are added
                    // with Subtype None, and existing subtypes are not reset.
                    response.SuggestedFriends.RemoveAll(x => x.SearchName == null);
                    SocialData.Add(response.SuggestedFriends, SocialConnectionSubtype.None);
                }
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(false);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }
            // The same response goes both to the callback and to the awaiting caller.
            callback?.Invoke(response);
            return response;
        }

        /// <summary>
        /// Makes the request to the server to get the cloudCode generated list of account
        /// </summary>
        /// <returns>The suggested friends request.</returns>
        /// <param name="ct">Ct.</param>
        [Remote(RemoteAttribute.Permission.LoggedIn, RemoteAttribute.Permission.None)]
        public async Task<SuggestedFriendListResponse> GetSuggestedFriendsRequest(CancellationToken ct, int limit)
        {
            var response = new SuggestedFriendListResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
            try
            {
                // The status is set to Success even if the matcher returns null.
                // GetSuggestedFriendsTask checks for null before merging.
                response.SuggestedFriends = await GetFriendsByMatcher(ct, matcher: "randomDev", limit: limit);
                ct.ThrowIfCancellationRequested();
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            catch (Exception e)
            {
                // Cancellation is rethrown for GetSuggestedFriendsTask to report as a timeout. Any
                // other exception leaves the status as Failure.
                if (e is OperationCanceledException) throw;
            }
            return response;
        }
        #endregion
    }
}
