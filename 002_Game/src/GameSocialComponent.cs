/*
 * Keeps a player's friend, pending, rejected and sent-request lists in the shared SocialData
 * cache, and adds, deletes and cancels friend requests. Each operation has three layers. A public
 * void method starts a fire-and-forget task using World.CancellationToken. The matching Task
 * method awaits a Request method, updates SocialData only on Success, turns exceptions into a
 * status and then runs the callback. Each Request method carries the Remote attribute: it either
 * forwards its arguments through ComponentExtentions.RemoteRequest or runs the platform call
 * locally. Successful add and delete operations also send a notification and raise
 * FriendInteraction after the callback.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixtarex.Engine;
    using Ixtarex.OnlinePlatform;
    using Ixtarex.Sequences;
    using Ixtarex.Util;
    using Game.Meta;
    using Game;

    [Component("Meta/Social", false)]
    public partial class GameSocialComponent : SocialRequestComponent
    {
        public event EventHandler FriendsListRefreshed;

        private bool IsRefreshing = false;

        /// <summary>
        /// Fallback friend cap, used when no GameCrmComponent is found for this user; it is also
        /// passed to that component's GetMaxFriends.
        /// </summary>
        public const int MAXIMUM_NUMBER_OF_FRIENDS = 30;
        private const int MAXIMUM_NUMBER_OF_SUGGESTED_FRIENDS = 100;

        protected override void OnCreate()
        {
            base.OnCreate();
            // LastRefresh starts five minutes before the component was created rather than at the
            // moment of creation.
            LastRefresh = DateTime.Now.AddMinutes(-5);
        }

        /// <summary>
        /// True only for a cached entry with this exact FedId whose type is Friend; sent, pending
        /// and rejected entries for the same user return false.
        /// </summary>
        public bool IsFriend(string fedId)
        {
            return SocialData.Find(item => item.FedId == fedId && item.Type == SocialConnectionType.Friend) != null;
        }

        /// <summary>
        /// Fire-and-forget wrapper: results reach the caller only through the callback, which runs
        /// after SocialData has been updated.
        /// </summary>
        public void GetFriendList(string connectionType = "friend", TimeSpan? timeSinceLastLogin = null, uint? limit = null, bool? online = null, Action<SocialConnectionListResponse> callback = null)
        {            
            MoreAsync.FireAndForgetTask(GetFriendListTask(World.CancellationToken, connectionType, timeSinceLastLogin, limit, online, callback), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "GetFriendList", 555);
        }

        /// <summary>
        /// Returns the response as well as passing it to the callback, so awaiting callers and
        /// callback users see the same object.
        /// </summary>
        public async Task<UserInterfaceRequestResponse> GetFriendListTask(CancellationToken ct, string connectionType = "friend", TimeSpan? timeSinceLastLogin = null, uint? limit = null, bool? online = null, Action<SocialConnectionListResponse> callback = null)
        {
            var response = new SocialConnectionListResponse();
            try
            {
                // Any exception thrown here leaves the fresh response created above in place, and
                // that response is what gets marked as Failure below.
                response = await GetFriendListRequest(ct, connectionType, timeSinceLastLogin, limit, online);
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    // Replaces the whole friend portion of the cache. Old Friend entries are
                    // dropped before the new list is added, so no duplicates build up; entries of
                    // other types are left untouched.
                    SocialData.RemoveAll(item => item.Type.Equals(SocialConnectionType.Friend));
                    SocialData.Add(response.Connection);
                }
            }
            catch (Exception e)
            {
                // Every exception counts as Failure. A cancellation also gets SetTimeout(false),
                // so callers can tell a timeout from other errors.
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                if (e is OperationCanceledException)
                {
                    response.SetTimeout(false);
                }
            }

            callback?.Invoke(response);
            return response;
        }

        /// <summary>
        /// Runs with Owner and Servers permissions. When ShouldInvoke is true, the call is
        /// forwarded and the local body is skipped.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.Servers, true, false)]
        public async Task<SocialConnectionListResponse> GetFriendListRequest(CancellationToken ct, 
            string connectionType = "friend", 
            TimeSpan? timeSinceLastLogin = null, 
            uint? limit = null, 
            bool? online = null)
        {
            var remoteRequest = ComponentExtentions.RemoteRequest(this, "GetFriendListRequest", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "GetFriendListRequest", 610);
            if (remoteRequest.ShouldInvoke)
            {
                // The argument array must follow the parameter order exactly, because it is
                // forwarded positionally to the same method on the other side.
                return (SocialConnectionListResponse)await remoteRequest.InvokeAsync(new object[] { ct, connectionType, timeSinceLastLogin, limit, online });
            }

            var response = new SocialConnectionListResponse();
            // Starts as Failure and becomes Success only after both platform calls finish, so a
            // non-cancellation exception returns a Failure response without throwing.
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            try
            {
                response.Connection = await ListConnections(connectionType, timeSinceLastLogin, limit, online, ct);
                // The restricted-user lookup runs on the connection list just fetched, so it must
                // come after ListConnections.
                response.Restricted = await GetRestrictedUsers(response.Connection);
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            catch (Exception e)
            {
                if (e is OperationCanceledException)
                {
                    // Cancellation is rethrown rather than swallowed, so GetFriendListTask can
                    // mark the response as a timeout.
                    throw e;
                }
            }
            return response;
        }

        public void GetRejectedRequests(string requestType = null, uint limit = 10, uint offset = 0, Action<SocialRequestListResponse> callback = null)
        {
            // Passing "rejected" as the status makes GetPendingRequestsTask store the results
            // under RejectedRequest instead of PendingRequest.
            string status = "rejected";
            MoreAsync.FireAndForgetTask(GetPendingRequestsTask(World.CancellationToken, requestType, limit, status, offset, callback), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "GetRejectedRequests", 666);
        }

        public void GetPendingRequests(string requestType = null, uint limit = 10, uint offset = 0, Action<SocialRequestListResponse> callback = null)
        {
            // A null status selects the pending bucket. A null requestType is passed explicitly
            // here, which replaces the Task method's "connection_approval" default.
            MoreAsync.FireAndForgetTask(GetPendingRequestsTask(World.CancellationToken, requestType, limit, null, offset, callback), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "GetPendingRequests", 671);
        }

        public async Task<UserInterfaceRequestResponse> GetPendingRequestsTask(CancellationToken ct, string requestType = "connection_approval", uint limit = 10, string status = null, uint offset = 0, Action<SocialRequestListResponse> callback = null)
        {
            var response = new SocialRequestListResponse();

            try
            {
                response = await GetPendingRequestsRequest(ct, requestType, limit, status, offset);
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success && response.RequestList != null)
                {
                    // The status picks the cache bucket: "rejected" replaces only RejectedRequest
                    // entries, and any other value, including null, replaces only PendingRequest
                    // entries. A null RequestList leaves the cache unchanged even on Success.
                    SocialData.RemoveAll(x => (status == "rejected") ? x.Type.Equals(SocialConnectionType.RejectedRequest) : x.Type.Equals(SocialConnectionType.PendingRequest));
                    SocialData.Add(response.RequestList, (status == "rejected") ? SocialConnectionType.RejectedRequest : SocialConnectionType.PendingRequest);
                }
            }
            catch(OperationCanceledException)
            {
                // Only the remote path can reach this catch, because the local body of
                // GetPendingRequestsRequest handles its own cancellation. The status is left as it
                // was on the fresh response.
                response.SetTimeout(false);
            }
            catch(Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }
           
            callback?.Invoke(response);
            return response;
        }

        [Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.Servers, true, false)]
        public async Task<SocialRequestListResponse> GetPendingRequestsRequest(CancellationToken ct, string requestType = null, uint limit = 100, string status = null, uint offset = 0)
        {
            var remoteRequest = ComponentExtentions.RemoteRequest(this, "GetPendingRequestsRequest", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "GetPendingRequestsRequest", 705);
            if (remoteRequest.ShouldInvoke)
            {
                return (SocialRequestListResponse)await remoteRequest.InvokeAsync(new object[] { ct, requestType, limit, status, offset });
            }

            // Both request-list methods share the same local pattern: a linked token source, a
            // 5000 ms timeout, a post-await cancellation check, then Success.
            var response = new SocialRequestListResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            try
            {
                // The linked source cancels when either the caller's token fires or the 5000 ms
                // timer set below expires, whichever comes first.
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    cts.CancelAfter(5000);
                    response.RequestList = await GetPendingRequests(requestType, limit, offset, cts.Token, status);

                    // If the timeout expired while the call was finishing, the list just received
                    // is thrown away and the result is reported as a timeout rather than a
                    // Success.
                    cts.Token.ThrowIfCancellationRequested();                    

                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                }
            }
            catch (Exception e)
            {
                if(e is OperationCanceledException)
                {
                    // A timeout is reported through SetTimeout(false) and is not rethrown, so
                    // callers get a Failure response instead of an exception.
                    response.SetTimeout(false);
                }
                else
                {
                    // Other errors label the response "rejected" or "pending", using the same
                    // status test the Task method uses to choose the cache bucket.
                    var errorType = (status == "rejected") ? "rejected" : "pending";
                    response.ErrorMessage = errorType;
                }
            }

            return response;
        }


        public void GetSentRequests(string requestType = null, uint limit = 100, uint offset = 0, Action<SocialRequestListResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(GetSentRequestsTask(World.CancellationToken, requestType, limit, offset, callback), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "GetSentRequests", 743);
        }

        public async Task<UserInterfaceRequestResponse> GetSentRequestsTask(CancellationToken ct, string requestType = "connection_approval", uint limit = 10, uint offset = 0, Action<SocialRequestListResponse> callback = null)
        {
            var response = new SocialRequestListResponse();

            try
            {
                response = await GetSentRequestsRequest(ct, requestType, limit, offset);

                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success && response.RequestList != null)
                {
                    // Replaces only SentRequest entries; Friend, pending and rejected entries are
                    // untouched.
                    SocialData.RemoveAll(x => x.Type == SocialConnectionType.SentRequest);
                    SocialData.Add(response.RequestList, SocialConnectionType.SentRequest);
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
            return response;
        }

        [Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.Servers, true, false)]
        public async Task<SocialRequestListResponse> GetSentRequestsRequest(CancellationToken ct, string requestType = null, uint limit = 10, uint offset = 0)
        {
            var remoteRequest = ComponentExtentions.RemoteRequest(this, "GetSentRequestsRequest", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "GetSentRequestsRequest", 777);
            if (remoteRequest.ShouldInvoke)
            {
                return (SocialRequestListResponse)await remoteRequest.InvokeAsync(new object[] { ct, requestType, limit, offset });
            }

            var response = new SocialRequestListResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            
            try
            {
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                {
                    cts.CancelAfter(5000);
                    // Uses the same 5000 ms linked timeout and post-await check as
                    // GetPendingRequestsRequest. Non-cancellation errors here leave ErrorMessage
                    // unset.
                    response.RequestList = await GetSentPendingRequests(requestType, limit, offset, cts.Token);

                    cts.Token.ThrowIfCancellationRequested();                    

                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                }
            }
            catch(Exception e)
            {
                if(e is OperationCanceledException)
                {
                    // Cancellation is swallowed and flagged as a timeout, and the Failure status
                    // set above is kept.
                    response.SetTimeout(false);
                }
            }
            
            return response;
        }

        public void CancelSentPendingRequest(string requestId, Action<SocialRequestResponse> callback = null)
        {
            MoreAsync.FireAndForgetTask(CancelSentPendingRequestTask(World.CancellationToken, requestId, callback), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "CancelSentPendingRequest", 814);
        }

        /// <summary>
        /// Unlike the other Task methods, this one returns no response; the result is available
        /// only through the callback.
        /// </summary>
        public async Task CancelSentPendingRequestTask(CancellationToken ct, string requestId, Action<SocialRequestResponse> callback = null)
        {
            var response = new SocialRequestResponse();
            try
            {
                // The FedId is read before the request, because the cache entry holding it is
                // removed on success. A requestId with no cached entry still cancels remotely but
                // sends no notification.
                string notificationCredential = SocialData.Find(x => (x.RequestId == requestId))?.FedId;

                response = await CancelSentPendingRequestRequest(ct, requestId);
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    // Removes every cached entry with this request id, whatever its type.
                    SocialData.RemoveAll(item => item.RequestId == requestId);

                    if (notificationCredential != null)
                    {                        
                        SendNotification(notificationCredential, null);
                    }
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

        [Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.Servers, true, false)]
        public async Task<SocialRequestResponse> CancelSentPendingRequestRequest(CancellationToken ct, string requestId)
        {
            var remoteRequest = ComponentExtentions.RemoteRequest(this, "CancelSentPendingRequestRequest", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "CancelSentPendingRequestRequest", 850);
            if (remoteRequest.ShouldInvoke)
            {
                return (SocialRequestResponse)await remoteRequest.InvokeAsync(new object[] { ct, requestId });
            }

            var response = new SocialRequestResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            try
            {
                // Success means only that the platform call did not throw; nothing from its result
                // is checked.
                await CancelSentPendingRequests(requestId, ct);
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            catch (Exception e)
            {
                if(e is OperationCanceledException)
                {
                    throw e;
                }
            }
            return response;
        }    
        
        public event EventHandler<FriendInteractionEventArgs> FriendInteraction;

        public int GetMaxFriends()
        {
            // Falls back to MAXIMUM_NUMBER_OF_FRIENDS when World.CRM is null or has no
            // GameCrmComponent for this FedId.
            var crmComponent = World.CRM?.GetUserComponent<GameCrmComponent>(this.FedId);
            if (crmComponent != null)
            {
                return crmComponent.GetMaxFriends(MAXIMUM_NUMBER_OF_FRIENDS);
            }
            return MAXIMUM_NUMBER_OF_FRIENDS;
        }

        public int GetFriendsCount()
        {
            // ArtificialFriend entries are excluded. For example, 30 Friend entries of which 2 are
            // artificial count as 28.
            return SocialData.Where(x => (x.Type == SocialConnectionType.Friend) && x.Subtype != SocialConnectionSubtype.ArtificialFriend).Count();
        }

        public bool HasMaxFriends
        {
            get
            {
                // Continuing the example: with a count of 28 and a cap of 30 this is false; at 30
                // real friends it becomes true.
                return GetFriendsCount() >= GetMaxFriends();
            }
        }

        public void AddFriend(Credential targetCredential, string connectionType = "friend", Credential? requesterCredential = null, bool requiredApproval = true, bool alertKairos = false, Action<SocialRequestResponse> callback = null, string trackingSource = "")
        {
            // The cap is checked against the cache before any request is sent. When the cap is
            // reached, the callback runs immediately on the caller's thread with TooManyFriends,
            // and no task is started.
            if (HasMaxFriends)
            {
                var response = new SocialRequestResponse();
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                response.SubStatus = FriendRequestStatus.TooManyFriends;
                callback?.Invoke(response);
                return;
            }

            if (ForceAddFriend)
            {
                // ForceAddFriend overrides the caller's value, so the friend is added without
                // approval; this decides which cache type AddFriendTask assigns below.
                requiredApproval = false;
            }
            // A null requester is replaced with the authenticated user's FedId before the task
            // starts.
            MoreAsync.FireAndForgetTask(AddFriendTask(World.CancellationToken, targetCredential, connectionType, requesterCredential ?? World.Authentication.FedId, requiredApproval, alertKairos, callback, trackingSource), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "AddFriend", 913);
        }

        public async Task AddFriendTask(CancellationToken ct, Credential targetCredential, string connectionType = "friend", Credential? requesterCredential = null, bool requiredApproval = true, bool alertKairos = false, Action<SocialRequestResponse> callback = null, string trackingSource = "")
        {
            var response = new SocialRequestResponse();

            try
            {
                response = await AddFriendRequest(ct, targetCredential, connectionType, requesterCredential, requiredApproval, alertKairos);
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {                    
                    // The cached entry is updated only when the response names a connector whose
                    // FedId matches the target, so an unrelated response never changes another
                    // user's entry.
                    if (response.Request != null && response.Request.Connector != null && response.Request.Connector.FedId == targetCredential)
                    {
                        // Only an existing entry is updated; when the target is not already
                        // cached, no new entry is created here.
                        var socialData = SocialData.Find(x => (x.FedId == targetCredential));
                        if (socialData != null)
                        {
                            if (requiredApproval)
                            {
                                // With approval required the entry becomes a SentRequest holding
                                // the new request id, which CancelSentPendingRequestTask later
                                // uses to find it.
                                socialData.UpdateData(SocialConnectionType.SentRequest, response.Request.Id);
                            }
                            else
                            {
                                socialData.UpdateData(SocialConnectionType.Friend);
                            }
                        }
                    }

                    // Clears the subtype on every cached entry, not just the target. After this,
                    // entries that were ArtificialFriend count toward GetFriendsCount and
                    // therefore toward HasMaxFriends.
                    SocialData.ForEach(x => x.Subtype = SocialConnectionSubtype.None);

                    SendNotification(targetCredential);                                    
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

            // The callback runs before FriendInteraction is raised, so callback code sees the
            // updated cache before event handlers run.
            callback?.Invoke(response);

            if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
            {
                FriendInteractionEventArgs args = new FriendInteractionEventArgs();
                // Only the exact string "menu_socialHub" selects the social-hub action; any other
                // source, including the empty default, is reported as ADD_FRIEND.
                if (trackingSource == "menu_socialHub")
                {
                    args.Action = Game.Tracking.FriendAction.ADD_FRIEND_FROM_SOCIAL_HUB;
                }
                else
                {
                    args.Action = Game.Tracking.FriendAction.ADD_FRIEND;
                }
                args.Cred = targetCredential;
                FriendInteraction?.Invoke(this, args);
            }
        }        

        public void DeleteFriend(Credential targetCredential, string connectionType = "friend", Credential? requesterCredential = null, bool requiredApproval = true, bool alertKairos = false, Action<SocialRequestResponse> callback = null)
        {
            // No friend-cap check here, but the same requester default as AddFriend applies.
            MoreAsync.FireAndForgetTask(DeleteFriendTask(World.CancellationToken, targetCredential, connectionType, requesterCredential ?? World.Authentication.FedId, requiredApproval, alertKairos, callback), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "DeleteFriend", 1027);
        }

        public async Task DeleteFriendTask(CancellationToken ct, Credential targetCredential, string connectionType = "friend", Credential? requesterCredential = null, bool requiredApproval = true, bool alertKairos = false, Action<SocialRequestResponse> callback = null)
        {
            var response = new SocialRequestResponse();
            try
            {
                response = await DeleteFriendRequest(ct, targetCredential, connectionType, requesterCredential, requiredApproval, alertKairos);
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    // Removes only the Friend entry for this target; any request entries for the
                    // same user stay in the cache.
                    SocialData.RemoveAll(item => item.Type == SocialConnectionType.Friend && item.FedId == targetCredential);
                    SendNotification(targetCredential);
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
            
            if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
            {
                FriendInteractionEventArgs args = new FriendInteractionEventArgs();
                args.Action = Game.Tracking.FriendAction.REMOVE_FRIEND;
                args.Cred = targetCredential;                
                // FriendInteraction is raised only on Success and after the callback, in the same
                // order as AddFriendTask.
                FriendInteraction?.Invoke(this, args);
            }
        }

        [Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.Servers, true, false)]
        public async Task<SocialRequestResponse> DeleteFriendRequest(CancellationToken ct, Credential targetCredential, string connectionType = "friend", Credential? requesterCredential = null, bool requiredApproval = true, bool alertKairos = false)
        {
            var remoteRequest = ComponentExtentions.RemoteRequest(this, "DeleteFriendRequest", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "DeleteFriendRequest", 1066);
            if (remoteRequest.ShouldInvoke)
            {
                return (SocialRequestResponse)await remoteRequest.InvokeAsync(new object[] { ct, targetCredential, connectionType, requesterCredential, requiredApproval, alertKairos });
            }

            var response = new SocialRequestResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            try
            {
                // Only targetCredential, connectionType and the token reach the platform call;
                // requesterCredential, requiredApproval and alertKairos are forwarded on the
                // remote path but not used locally.
                await GetDeleteConnectionRequests(targetCredential, connectionType, ct);
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;                
            }
            catch (Exception e)
            {
                if(e is OperationCanceledException)
                {
                    // Rethrown so DeleteFriendTask can flag the response as a timeout; other
                    // exceptions leave the Failure status set above.
                    throw e;
                }
            }
            return response;
        }
    }
}
