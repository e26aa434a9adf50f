/*
 * Keeps this player's social state in the shared SocialData collection and exposes the friend
 * operations that change it: a throttled bulk refresh, friend requests (send, accept, decline,
 * cancel), connection deletion, pinning, aliases, profile extra info and alias search. Most public
 * operations first ask RemoteRequest whether to forward the call with the same arguments and
 * return that result. Otherwise they start from a Failure response, call a server helper, set
 * Success only after it returns, rethrow cancellation, map some HTTP status codes onto SubStatus,
 * and update SocialData or fire an achievement. Refresh uses IsRefreshing, LastRefresh and
 * BackupCallbacks so overlapping calls share one fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Network;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public partial class GameSocialComponent : SocialRequestComponent
    {
        /// <summary>
        /// Runs at most one fetch at a time. A call made while IsRefreshing is set fetches nothing
        /// and only queues its callback, which receives the running refresh's response. A call that
        /// finds no refresh running either fetches or, within the throttle window, reports Success
        /// at once. Either way it then raises FriendsListRefreshed, notifies the caller or the
        /// profile component, and drains the queued callbacks.
        /// </summary>
        public async Task Refresh(bool forceRefresh = false, bool isLightRefresh = false, Action<UserInterfaceRequestResponse> callback = null)
        {
            // The component-wide token is captured once so every await and cancellation check in
            // this refresh observes the same token.
            CancellationToken ct = CancellationToken;

            if (IsRefreshing == false)
            {
                var response = new UserInterfaceRequestResponse();
                // Fetches only when forced or when more than five minutes have passed since
                // LastRefresh; for example, a refresh at 10:02 after one at 10:00 takes the else
                // branch and reports Success with the cached data.
                if (forceRefresh == true || DateTime.Now > LastRefresh.AddMinutes(5))
                {
                    // Set before the first await so that calls arriving during the fetch take the
                    // outer else branch and queue their callbacks.
                    IsRefreshing = true;

                    try
                    {
                    var profile = await World.GetAsyncProfile(ct);
                    // Checked after each await so a cancelled refresh stops before issuing the
                    // next request; the resulting OperationCanceledException is turned into a
                    // timeout response below.
                    ct.ThrowIfCancellationRequested();

                    if (profile != null)
                    {
                        try
                        {
                            var list = new List<UserInterfaceRequestResponse>();
                            // A light refresh skips sent, received, rejected and suggested
                            // requests and fetches only the friend list and the extra info.
                            if (isLightRefresh == false)
                            {
                                list.Add(await GetSentRequestsTask(ct, requestType: "connection_approval", limit: 10));
                                ct.ThrowIfCancellationRequested();
                                list.Add(await GetPendingRequestsTask(ct, requestType: "connection_approval", limit: 10));
                                ct.ThrowIfCancellationRequested();
                                list.Add(await GetPendingRequestsTask(ct, requestType: "connection_approval", status: "rejected", limit: 10));
                                ct.ThrowIfCancellationRequested();

                                // Tops the suggested list up to the maximum rather than refetching
                                // it; for example, with a maximum of 10 and 3 suggestions already
                                // held, 7 are requested, and none are requested once the maximum
                                // is reached.
                                int suggestedFriends = SocialData.Where(x => x.Type == SocialConnectionType.SuggestedFriend).Count();
                                if (suggestedFriends < MAXIMUM_NUMBER_OF_SUGGESTED_FRIENDS)
                                {
                                    list.Add(await GetSuggestedFriendsTask(ct, MAXIMUM_NUMBER_OF_SUGGESTED_FRIENDS - suggestedFriends));
                                    ct.ThrowIfCancellationRequested();
                                }
                            }

                            // Friends
                            list.Add(await GetFriendListTask(ct, connectionType: "friend"));
                            ct.ThrowIfCancellationRequested();

                            list.Add(await GetExtraInfoTask(ct));
                            ct.ThrowIfCancellationRequested();

                            // The status check runs before each assignment, so the loop keeps
                            // results in request order and stops at the first one that is not
                            // Success, ignoring all later results; when all succeed the last
                            // result, the extra info response, is kept. Whether the first result
                            // is taken at all depends on the status a freshly constructed response
                            // starts with.
                            foreach (var i in list)
                            {
                                if (response.Status != UserInterfaceRequestResponse.RequestStatus.Success)
                                {
                                    break;
                                }
                                response = i;
                            }

                            // Applied after all fetched data has been merged into SocialData.
                            SocialData.Filter();
                        }
                        catch (OperationCanceledException)
                        {
                            // Cancellation during the sequence of fetches is reported as a timeout
                            // instead of propagating to the caller.
                            response.SetTimeout();
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else
                    {
                        // No profile means nothing is fetched and the refresh fails.
                        response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    }
                    }
                    catch (OperationCanceledException)
                    {
                        // Catches cancellation raised while awaiting the profile itself.
                        response.SetTimeout();
                    }
                    catch (Exception)
                    {
                        response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    }

                    // Updated on failure and timeout as well, so a failed refresh also defers the
                    // next unforced refresh by five minutes; IsRefreshing is cleared only here,
                    // after both outcomes.
                    LastRefresh = DateTime.Now;
                    IsRefreshing = false;
                }
                else
                {
                    // The throttle window still counts as a successful refresh for callbacks and
                    // listeners.
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                }

                // Invoke friends list refreshed event, if there is any listener
                FriendsListRefreshed?.Invoke(this, EventArgs.Empty);

                // If a callback is provided
                if (callback == null)
                {
                    // With no callback, the owning profile component is notified instead, if one
                    // exists for this FedId.
                    World.Profile.GetUserComponent<PlayerProfileComponent>(FedId)?.OnSocialRefreshed();
                }
                else
                {
                    callback(response);
                }

                // Invoke backup callback
                BackupCallbacks.ForEach(x => x(response));
                BackupCallbacks.Clear();
            }
            else
            {
                // Add backup callback
                if (callback != null)
                {
                    // A call without a callback during a running refresh has no effect.
                    BackupCallbacks.Add(callback);
                }
            }
        }

        /// <summary>
        /// Loads the friend list and merges it into SocialData; the callback, when given, receives
        /// the response on success, failure and timeout alike, and the same response is returned.
        /// </summary>
        public async Task<UserInterfaceRequestResponse> GetFriendList(CancellationToken ct, string connectionType = "friend", TimeSpan? timeSinceLastLogin = null, uint? limit = null, bool? online = null, Action<SocialConnectionListResponse> callback = null)
        {
            SocialConnectionListResponse response = new SocialConnectionListResponse();
            try
            {
                response = await GetFriendListRequest(ct, connectionType, timeSinceLastLogin, limit, online);

                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    // Refresh connection states
                    if (response.Connection != null)
                    {
                        // Existing Friend entries are discarded before the fresh data is added, so
                        // a friend no longer on the server does not linger; entries of other types
                        // are kept.
                        SocialData.RemoveAll(x => x.Type == SocialConnectionType.Friend);
                        SocialData.Add(response.Connection);
                    }

                    // Refresh restricted connections
                    if (response.Restricted != null)
                    {
                        // Marks the first local entry with each restricted FedId; ids with no
                        // local entry are ignored.
                        foreach (var fed_id in response.Restricted)
                        {
                            var s = SocialData.Find(x => x.FedId == fed_id);
                            if (s != null)
                            {
                                s.IsRestricted = true;
                            }
                        }
                    }

                    // A fixed artificial friend is built on every successful load but added only
                    // when no entry with the same FedId and Type exists, so repeated loads do not
                    // duplicate it.
                    var hero = World.GetGameDatabase().MakeHeroDef("archangel_fire_awk", 5, 59);

                    SocialDataObject connection = new SocialDataObject("Anema", "heroPortraits/archangel_fire_awk.png", 20, hero, SocialConnectionSubtype.ArtificialFriend);

                    if (SocialData.Find(x => x.FedId == connection.FedId && x.Type == connection.Type) == null)
                    {
                        // Places the artificial friend at the head of the collection, appending
                        // when the collection is empty.
                        if(SocialData.Count == 0)
                        {
                            SocialData.Add(connection);
                        }
                        else
                        {
                            SocialData.Insert(0, connection);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is turned into a timeout here, unlike the request methods below,
                // which rethrow it.
                response.SetTimeout();
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            callback?.Invoke(response);

            return response;
        }

        /// <summary>
        /// Looks up restriction flags for the given connections with one batch profile request and
        /// returns the FedIds whose flag is exactly "yes".
        /// </summary>
        private async Task<List<string>> GetRestrictedUsers(List<SocialConnection> connection)
        {
            List<string> restrictedUsers = new List<string>();
            

            // All FedIds are sent in a single comma-separated string, for example "a1,b2,c3".
            string userID = String.Join(",", connection.Select(x => x.FedId));
            string fields = String.Format("{0},{1}", "_dhc.matchers.isRestricted", "_dhc.snapshot.FedId");
            // Uses the world's cancellation token, as this method takes none.
            string result = await Session.GetService<StorageService>().GetBatchProfiles(userID, fields, World.CancellationToken);
            List<JObject> bannedUserList = JsonConvert.DeserializeObject<List<JObject>>(result);
            foreach (JObject user in bannedUserList)
            {
                // A profile without a FedId field yields an empty string rather than being
                // skipped.
                string fedID = user.SelectToken("_dhc.snapshot.FedId")?.ToObject<string>() ?? string.Empty;
                // A missing flag counts as "no", so only an explicit "yes" marks a user
                // restricted.
                string isRestricted = user.SelectToken("_dhc.matchers.isRestricted")?.ToObject<string>() ?? "no";
                if (isRestricted == "yes")
                {
                    restrictedUsers.Add(fedID);
                }
            }

            return restrictedUsers;
        }

        /// <summary>
        /// Sends a connection request to the target, by default one that requires approval. The
        /// response stays Failure unless the server call returns, and the achievement is credited
        /// to the requester only when a requester credential is given.
        /// </summary>
        public async Task<SocialRequestResponse> AddFriendRequest(CancellationToken ct, Credential targetCredential, string connectionType = "connection_approval", Credential? requesterCredential = null, bool requiredApproval = true, bool alertKairos = true)
        {
            SocialRequestResponse response = new SocialRequestResponse();

            var remoteRequest = this.RemoteRequest();
            if (remoteRequest.ShouldInvoke == true)
            {
                return (SocialRequestResponse)await remoteRequest.InvokeAsync(ct, targetCredential, connectionType, requesterCredential, requiredApproval, alertKairos);
            }

            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            try
            {
                SocialRequestObject request;
                request = await GetAddConnectionRequest(targetCredential, connectionType, requesterCredential, requiredApproval, alertKairos, ct);
                response.Request = request;
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;

                // Achievement
                if (requesterCredential != null)
                {
                    World.GetProfileComponent(requesterCredential.Value)?.InvokeGenericAchievement("ADD_FRIEND", 1);
                }
            }
            catch (Exception e)
            {
                // Cancellation propagates to the caller; every other error is turned into a
                // SubStatus on a Failure response.
                if (e is OperationCanceledException)
                {
                    throw e;
                }
                // An HTTP 409 Conflict is read as the two players already being connected; any
                // other error gives the generic Error substatus.
                if (e is OnlineRequestFailedException && (e as OnlineRequestFailedException).Response.StatusCode == System.Net.HttpStatusCode.Conflict)
                {
                    response.SubStatus = FriendRequestStatus.AlreadyFriend;
                }
                else
                {
                    response.SubStatus = FriendRequestStatus.Error;
                }
            }

            return response;
        }

        /// <summary>
        /// Rejects a received request on the server and removes its local entry; the callback runs
        /// whatever the outcome, unless the call is forwarded remotely or cancelled.
        /// </summary>
        public async Task<SocialRequestResponse> DeclineFriendRequest(CancellationToken ct, string requestId, Action<SocialRequestResponse> callback = null)
        {
            var remoteRequest = this.RemoteRequest();
            if (remoteRequest.ShouldInvoke == true)
            {
                return (SocialRequestResponse)await remoteRequest.InvokeAsync(ct, requestId, callback);
            }

            SocialRequestResponse response = new SocialRequestResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            try
            {
                SocialRequestObject request;
                request = await SetPendingRequestState(requestId, SocialRequestObject.RequestState.Rejected, ct);
                response.Request = request;
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;

                // Achievement
                World.GetProfileComponent(FedId)?.InvokeGenericAchievement(Constants.AchivementDeclineFriend, 1);

                // Removes by the id the server returned, falling back to the requested id when the
                // server returned no request object.
                SocialData.RemoveAll(x => x.RequestId == (response.Request != null ? response.Request.Id : requestId));
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    throw e;
                }
                // On HTTP 404 only ids carrying the INTERNAL_REQUEST_ prefix are dropped locally;
                // other ids stay in SocialData and the response remains Failure.
                if (e is OnlineRequestFailedException && (e as OnlineRequestFailedException).Response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    if (requestId.StartsWith("INTERNAL_REQUEST_") == true)
                    {
                        SocialData.RemoveAll(x => x.RequestId == requestId);
                    }
                }
            }

            callback?.Invoke(response);

            return response;
        }

        /// <summary>
        /// Cancelling a sent request goes through the same rejection path, including the decline
        /// achievement and the local removal.
        /// </summary>
        public async Task<SocialRequestResponse> CancelFriendRequest(CancellationToken ct, string requestId, Action<SocialRequestResponse> callback = null)
        {
            return await DeclineFriendRequest(ct, requestId, callback);
        }

        /// <summary>
        /// Accepts a received request and removes its pending entry from SocialData. This overload
        /// does not forward through RemoteRequest, and any non-cancellation error leaves the
        /// response as Failure with no substatus.
        /// </summary>
        public async Task<SocialRequestResponse> AcceptFriendRequest(CancellationToken ct, string requestId, Action<SocialRequestResponse> callback = null)
        {
            SocialRequestResponse response = new SocialRequestResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            try
            {
                SocialRequestObject request;
                request = await SetPendingRequestState(requestId, SocialRequestObject.RequestState.Accepted, ct);
                response.Request = request;
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;

                // Achievement
                World.GetProfileComponent(FedId)?.InvokeGenericAchievement(Constants.AchivementAcceptFriend, 1);

                SocialData.RemoveAll(x => x.RequestId == response.Request.Id);
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    throw e;
                }
            }

            callback?.Invoke(response);

            return response;
        }

        /// <summary>
        /// Accepts a friendship described by another response's SocialConnection data; when Data
        /// holds anything else, the fresh response is returned and nothing changes.
        /// </summary>
        public async Task<SocialRequestResponse> AcceptFriendRequest(CancellationToken ct, UserInterfaceRequestResponse connectionResponse)
        {
            var response = new SocialRequestResponse();
            if (connectionResponse.Data is SocialConnection)
            {
                var connection = (SocialConnection)connectionResponse.Data;
                // A missing alias is filled from the player-name lookup; an empty lookup result
                // leaves it unset.
                if (string.IsNullOrEmpty(connection.Alias))
                {
                    var playerName = await AccountExtensionModule.RetrievePlayerName(World, connection.FedId);
                    if (string.IsNullOrEmpty(playerName) == false)
                    {
                        connection.Alias = playerName;
                    }
                }

                // With no local entry, a direct connection is created without approval or alert.
                // The new entry is added to SocialData even if that request fails, but it becomes
                // a Friend with a request id only on success.
                var existing = SocialData.Find(x => x.FedId == connection.FedId);
                if (existing == null)
                {
                    var socialData = new SocialDataObject(connection);
                    response = await AddFriendRequest(ct, connection.FedId, requiredApproval: false, alertKairos: false);
                    if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                    {
                        socialData.UpdateData(SocialConnectionType.Friend, response.Request.Id);
                    }
                    SocialData.Add(socialData);
                }
                else
                {
                    // An existing Friend entry succeeds without any server call; any other
                    // existing entry is assumed to hold a pending request, which is accepted by
                    // its RequestId.
                    if (existing.Type == SocialConnectionType.Friend)
                    {
                        response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                    }
                    else
                    {
                        response = await AcceptFriendRequest(ct, existing.RequestId);
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Deletes the connection with the given FedId on the server. A successful delete does not
        /// change SocialData here, while a 404 removes every local entry with that FedId because
        /// the server no longer has the connection.
        /// </summary>
        public async Task<SocialRequestResponse> DeleteConnection(CancellationToken ct, string fedId)
        {
            var remoteRequest = this.RemoteRequest();
            if (remoteRequest.ShouldInvoke == true)
            {
                return (SocialRequestResponse)await remoteRequest.InvokeAsync(ct, fedId);
            }

            SocialRequestResponse response = new SocialRequestResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            try
            {
                SocialConnection connection;
                connection = await DeleteSocialConnection(fedId, ct);
                response.Connection = connection;
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;

                // Achivement
                World.GetProfileComponent(FedId)?.InvokeGenericAchievement(Constants.AchivementRemoveFriend, 1);
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    throw e;
                }
                if (e is OnlineRequestFailedException && (e as OnlineRequestFailedException).Response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    SocialData.RemoveAll(x => x.FedId == fedId);
                }
            }

            return response;
        }

        /// <summary>
        /// Deletes every connection marked restricted, one at a time and in collection order.
        /// </summary>
        public async Task<SocialRequestResponse> ClearRestrictedConnections(CancellationToken ct)
        {
            SocialRequestResponse response = new SocialRequestResponse();

            try
            {
                // Iterates a copy because DeleteConnection can remove entries from SocialData
                // while the loop runs.
                foreach (var c in SocialData.ToList())
                {
                    if (c.IsRestricted == true)
                    {
                        await DeleteConnection(ct, c.FedId);
                    }
                }

                // DeleteConnection swallows every non-cancellation error itself, so individual
                // failed deletes still end in Success; only cancellation stops the loop, and it
                // propagates.
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            catch(Exception e)
            {
                if (e is OperationCanceledException)
                {
                    throw e;
                }

                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            return response;
        }

        /// <summary>
        /// One body serves both pin and unpin, selected by the flag; only pinning awards the
        /// achievement, and any non-cancellation error leaves a Failure response with no substatus.
        /// </summary>
        private async Task<SocialRequestResponse> PinFriend(CancellationToken ct, string fedId, bool pin)
        {
            var remoteRequest = this.RemoteRequest();
            if (remoteRequest.ShouldInvoke == true)
            {
                return (SocialRequestResponse)await remoteRequest.InvokeAsync(ct, fedId, pin);
            }

            SocialRequestResponse response = new SocialRequestResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            try
            {
                SocialConnection connection;
                if (pin == true)
                {
                    connection = await PinSocialConnection(fedId, ct);
                }
                else
                {
                    connection = await UnpinSocialConnection(fedId, ct);
                }
                response.Connection = connection;
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;

                // Achivment
                if (pin == true)
                {
                    World.GetProfileComponent(FedId)?.InvokeGenericAchievement(Constants.AchivementPinFriend, 1);
                }
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    throw e;
                }
            }

            return response;
        }

        public async Task<SocialRequestResponse> PinFriend(CancellationToken ct, string fedId)
        {
            return await PinFriend(ct, fedId, true);
        }

        public async Task<SocialRequestResponse> UnpinFriend(CancellationToken ct, string fedId)
        {
            return await PinFriend(ct, fedId, false);
        }

        /// <summary>
        /// Sets a local alias for a connection. Server errors of 500 and above map to the
        /// Connection substatus and 404 to NotFound; other failures keep Failure with no substatus.
        /// </summary>
        public async Task<SocialRequestResponse> AddFriendAlias(CancellationToken ct, string fedId, string alias, Action<SocialRequestResponse> callback = null)
        {
            var remoteRequest = this.RemoteRequest();
            if (remoteRequest.ShouldInvoke == true)
            {
                // Arguments are forwarded in the order ct, fedId, alias, callback.
                return (SocialRequestResponse)await remoteRequest.InvokeAsync(ct, fedId, alias, callback);
            }

            SocialRequestResponse response = new SocialRequestResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            try
            {
                SocialConnection connection;
                connection = await AddSocialConnectionAlias(fedId, alias, ct);
                response.Connection = connection;
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    throw e;
                }
                if (e is OnlineRequestFailedException)
                {
                    var onlineRequestException = (e as OnlineRequestFailedException);
                    if ((int)onlineRequestException.Response.StatusCode >= 500)
                    {
                        response.SubStatus = SocialRequestResponse.ErrorStatus.Connection;
                    }
                    else if (onlineRequestException.Response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        response.SubStatus = SocialRequestResponse.ErrorStatus.NotFound;
                    }
                }
            }

            callback?.Invoke(response);

            return response;
        }

        #region Extra info
        /// <summary>
        /// Creates this player's extra profile info. On success the returned data replaces
        /// ExtraInfo and ExtraInfoRefreshed is raised, so listeners see the value already stored.
        /// </summary>
        public async Task<SocialRequestResponse> AddExtraInfo(CancellationToken ct, string alias, string photo_url, string bio, Action<SocialRequestResponse> callback = null)
        {
            var remoteRequest = this.RemoteRequest();
            if (remoteRequest.ShouldInvoke == true)
            {
                return (SocialRequestResponse)await remoteRequest.InvokeAsync(ct, alias, photo_url, bio, callback);
            }

            SocialRequestResponse response = new SocialRequestResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            try
            {
                ExtraSocialData socialInfo;
                socialInfo = await AddSocialInfo(alias, photo_url, bio, ct);
                response.ExtraInfo = socialInfo;
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;

                // Set extra info
                this.ExtraInfo = response.ExtraInfo;
                this.ExtraInfoRefreshed?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    throw e;
                }
                if (e is OnlineRequestFailedException)
                {
                    var onlineRequestException = (e as OnlineRequestFailedException);
                    // Server errors of 500 and above map to the Connection substatus and 409 to
                    // Conflict; any other error leaves SubStatus unset.
                    if ((int)onlineRequestException.Response.StatusCode >= 500)
                    {
                        response.SubStatus = SocialRequestResponse.ErrorStatus.Connection;
                    }
                    else if (onlineRequestException.Response.StatusCode == System.Net.HttpStatusCode.Conflict)
                    {
                        response.SubStatus = SocialRequestResponse.ErrorStatus.Conflict;
                    }
                }
            }

            callback?.Invoke(response);

            return response;
        }

        /// <summary>
        /// Same flow as AddExtraInfo but modifies the existing info, and errors other than
        /// cancellation are not mapped to a substatus.
        /// </summary>
        public async Task<SocialRequestResponse> UpdateExtraInfo(CancellationToken ct, string alias, string photo_url, string bio, Action<SocialRequestResponse> callback = null)
        {
            var remoteRequest = this.RemoteRequest();
            if (remoteRequest.ShouldInvoke == true)
            {
                return (SocialRequestResponse)await remoteRequest.InvokeAsync(ct, alias, photo_url, bio, callback);
            }

            SocialRequestResponse response = new SocialRequestResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            try
            {
                ExtraSocialData socialInfo;
                socialInfo = await ModifySocialInfo(alias, photo_url, bio, ct);
                response.ExtraInfo = socialInfo;
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;

                // Set extra info
                this.ExtraInfo = response.ExtraInfo;
                this.ExtraInfoRefreshed?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    throw e;
                }
            }

            callback?.Invoke(response);

            return response;
        }
        #endregion

        #region Social Connection List
        /// <summary>
        /// Searches social details by alias prefix by issuing one query per appended character and
        /// keeping only results whose alias starts with the typed text, ignoring case. An empty
        /// alias runs one unfiltered query. Any error, including a null alias, returns whatever has
        /// been collected so far.
        /// </summary>
        public async Task<List<ExtraSocialData>> GetFriendListFromAliasString(CancellationToken ct, string @alias, int limit = 10)
        {
            var allSocials = new List<ExtraSocialData>();
            try
            {
                if (alias.Length > 0)
                {
                    // The limit is checked before each query and each query asks for 10, so the
                    // result can exceed the limit; for example, with a limit of 10, a first query
                    // keeping 8 matches and a second keeping 10 gives 18. At most 50 queries are
                    // made.
                    for (int i = 0; i < 50 && allSocials.Count < limit; i++)
                    {
                        // Appends one character computed from 'a' plus the loop index; for
                        // example, alias "bo" queries "boa", then "bob", then "boc".
                        string currentAlias = alias + new string((char)('a' + i), 1);
                        allSocials.AddRange(await GetSocialDetailList(ct, currentAlias, 10));
                        // The whole list is refiltered after each query, so entries added by
                        // earlier queries are checked again each time.
                        allSocials = allSocials.Where(x => x.Alias.ToLower().StartsWith(@alias.ToLower())).ToList();
                    }
                }
                else
                {
                    // The empty-alias case ignores the limit parameter and always asks for 10.
                    allSocials = await GetSocialDetailList(ct, null, 10);
                }
                
            }
            catch (global::System.Exception)
            {
                return allSocials;
            }
            
            return allSocials;
        }
        #endregion
    }
}
