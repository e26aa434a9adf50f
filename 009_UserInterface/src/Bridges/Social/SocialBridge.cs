/*
 * Turns the game's social and clan data into view objects for the social screens, and passes
 * friend actions on to the social component. AsyncLoadDependencies must finish first: until
 * SocialComponent is set, most queries return empty lists, zero or false, and actions do nothing.
 * List, count and item queries all filter the same SocialData list by connection type and subtype,
 * so a given category and flag set selects the same entries in each. Clan lookups share the
 * _gameClanComponent field, and many methods fetch it again before use. A local add-friend history
 * and the refresh flags let answers reflect requests the server has not yet reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Engine;
using Game;
using Ixtarex.Common;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.SocialApi;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Social.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Social
{
    public class SocialBridge : Bridge
    {
        #region Properties

        /// <summary>
        /// Clan component for the local player. IsPlayerInGuild fetches it only when it is null,
        /// while the guild-member and online-status methods fetch it again each time and overwrite
        /// it.
        /// </summary>
        private GameClanComponent _gameClanComponent;

        /// <summary>
        /// Used for Near Me and Add Friend Tab.
        /// </summary>
        public string SearchedFriendFedId { get; set; }

        /// <summary>
        /// Stays null until AsyncLoadDependencies completes and again after Destroy. Query methods
        /// check it for null before use.
        /// </summary>
        public GameSocialComponent SocialComponent { get; set; }

        /// <summary>
        /// Ids the player sent requests to in this session. HasFriendRequestSent checks it so a
        /// request counts as sent before SocialData shows it. Duplicates are not added.
        /// </summary>
        private List<string> _addFriendHistory = new List<string>();

        public bool IsPatronageEnabled
        {
            get
            {
                // With the debug tweaker on, patronage is always enabled. Otherwise a missing Root
                // or Profile makes the comparison null == false, which is false, so patronage
                // stays off.
                if(!DebugTweakers.EnablePatronage)
                    return Root?.Profile?.IsUnderLegalRestrictions == false;
                else
                    return true;
            }
        }

        #endregion

        public SocialBridge(RootManager root)
            : base(root)
        {	
            // The bridge subscribes here and unsubscribes in Destroy. A bridge that is dropped
            // without Destroy stays referenced by Profile through this handler.
            Profile.SocialRefreshed += SocialRefreshedHandler;  
        }

        public override async Task AsyncLoadDependencies(CancellationToken ct)
        {
            // Every SocialData query and friend action below depends on this component.
            SocialComponent = await Stage.World.Social.GetUserComponentAsync<GameSocialComponent>(ct);
        }

        public override void Destroy()
        {
            if (Profile != null)
            {
                // Unsubscribe before base.Destroy so a late SocialRefreshed event does not reach a
                // torn-down bridge.
                Profile.SocialRefreshed -= SocialRefreshedHandler;
            }
            SocialComponent = null;
            base.Destroy();
        }

        void SocialRefreshedHandler(object sender, EventArgs e)
        {
            // Passes the profile's refresh on to UI listeners as SocialDataRefreshed. Nothing is
            // raised when there are no subscribers.
            if(SocialDataRefreshed != null) SocialDataRefreshed(this, new BridgeEventArgs(true, true));
        }

        public event BridgeEventHandler SocialDataRefreshed;

        /// <summary>
        /// Maps a category to a localisation key. Any value not listed falls back to the friends
        /// tab key.
        /// </summary>
        public string GetCategoryStringId(SocialCategory socialCategory)
        {
            switch (socialCategory)
            {
				case SocialCategory.Friend: return "menu.social_tab_friends";
				case SocialCategory.RequestPending:	return "menu.social_tab_requests_pending";
                case SocialCategory.RequestSent:	return "menu.social_tab_requests_sent";
                case SocialCategory.AddFriend:      return "menu.social_tab_add_friend";
                case SocialCategory.NearMe:         return "!TODO";
                case SocialCategory.Recruitment:    return "menu.social_tab_recruitment";
				case SocialCategory.GuildInvite:    return "guild.invite_to_guild_tab";
            }
            return "menu.social_tab_friends";
        }

        /// <summary>
        /// Builds one view object per matching entry. With ignoreArtificial true, artificial
        /// friends are left out; with false they are kept. Returns an empty list when no social
        /// data is loaded, and null for categories that have no case here, such as Recruitment or
        /// GuildInvite.
        /// </summary>
        public List<SocialItemVO> GetSocialItemList(SocialCategory socialCategory, bool ignoreArtificial = true, bool hasChampionLending = false)
        {
            if (SocialComponent == null || SocialComponent.SocialData == null)     
                return new List<SocialItemVO>();
            
            List<SocialItemVO> rawData = new List<SocialItemVO>();
            switch (socialCategory)
            {
                case SocialCategory.Friend: 
                    // With champion lending requested, only friends whose ChampionLending is set
                    // are listed. Those are the friends that can lend a champion.
                    if(hasChampionLending)
                    {
                        foreach (var friend in SocialComponent.SocialData.Where(x => 
                            x.Type == SocialConnectionType.Friend && x.ChampionLending != null && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)))
                        {
                            rawData.Add(MakeFriendVO(friend));
                        }
                    }
                    else
                    {
                        foreach (var friend in SocialComponent.SocialData.Where(x => 
                            x.Type == SocialConnectionType.Friend && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend )))
                        {
                            rawData.Add(MakeFriendVO(friend));
                        }
                    }
                    return rawData;
                case SocialCategory.RequestPending:
                    foreach (var friend in SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.PendingRequest && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)))
                    {
                        rawData.Add(new FriendRequestVO(friend));
                    }
                    return rawData;
                case SocialCategory.RequestSent:
                    foreach (var friend in SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SentRequest && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)))
                    {
                        rawData.Add(new FriendSentRequestVO(friend));
                    }
                    return rawData;
                case SocialCategory.AddFriend:
                case SocialCategory.NearMe:
                    // AddFriend and NearMe share one list. With no search term they show suggested
                    // friends. After a search they show entries of subtype SearchedFriend of any
                    // type, and ignoreArtificial is not applied to them.
                    if (string.IsNullOrEmpty(SearchedFriendFedId))
                    {
                        foreach (var friend in SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SuggestedFriend && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)))
                        {
                            rawData.Add(new FriendAddVO(friend));
                        }
                        return rawData;
                    }
                    else
                    {
                        foreach (var friend in SocialComponent.SocialData.Where(x => x.Subtype == SocialConnectionSubtype.SearchedFriend))
                        {
                            rawData.Add(new FriendAddVO(friend));
                        }
                        return rawData;
                    }
            }
            return null;
        }

        public bool IsPlayerInGuild(string fedID)
        {
            if (_gameClanComponent == null)
            {
                // Fetched once and then reused. After the first successful fetch, later calls do
                // not fetch the clan component again.
                _gameClanComponent = Stage.World?.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
            }

            // FedId is cast to string for the comparison. A missing world, clan or member list
            // gives false.
            return _gameClanComponent?.Clan?.Members?.Any(x =>(string)x.FedId == fedID) ?? false;
        }

        /// <summary>
        /// Builds a new list of online friends that are not artificial on every call. The Debug
        /// variant further down skips the online check and refills a shared list instead.
        /// </summary>
        public List<FriendVO> GetMobaAvailableFriends()
        {
            var result = new List<FriendVO>();
            if (SocialComponent != null && SocialComponent.SocialData != null)
            {
                foreach (var friend in SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend && x.Subtype != SocialConnectionSubtype.ArtificialFriend && x.IsOnline))
                {
                    result.Add((FriendVO)MakeFriendVO(friend));
                }
            }
            return result;
        }

        /// <summary>
        /// Must match GetSocialItemList for the same category and flags so that paging by index
        /// lines up. Unlike GetItem, this method does not shift the index, so callers pass the raw
        /// category value.
        /// </summary>
        public int GetSocialItemCount(int categoryIndex, bool ignoreArtificial = true, bool hasChampionLanding = false)
        {
            if (SocialComponent == null || SocialComponent.SocialData == null)
                return 0;

            switch ((SocialCategory)categoryIndex)
            {
                case SocialCategory.Friend:
                    if(hasChampionLanding)
                    {
                        return SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend && x.ChampionLending != null && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)).Count();
                    }
                    else
                    {
                        return SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)).Count();
                    }

                case SocialCategory.RequestPending:
                    return SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.PendingRequest && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)).Count();

                case SocialCategory.RequestSent:
                    return SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SentRequest && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)).Count();
                
                case SocialCategory.AddFriend:
                case SocialCategory.NearMe:
                    if (string.IsNullOrEmpty(SearchedFriendFedId))
                    {
                        return SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SuggestedFriend && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)).Count();
                    }
                    else
                    {
						return SocialComponent.SocialData.Where(x => x.Subtype == SocialConnectionSubtype.SearchedFriend).Count();
                    }

            }

            return 0;
        }

        public SocialItemVO GetItem(int categoryIndex, int itemIndex, bool ignoreArtificial = true, bool hasChampionLending = false)
        {
            // When sent requests are disabled, the UI has no RequestSent tab, so tab indexes from
            // that position on move up one category. For example, if RequestSent were value 2, tab
            // index 2 would resolve to the next category, 3.
            if (!DebugTweakers.EnableSocialSentRequests && categoryIndex >= (int)SocialCategory.RequestSent)
                ++categoryIndex;

            switch ((SocialCategory)categoryIndex)
            {
                case SocialCategory.Friend:
                    if(hasChampionLending)
                    {
                        // ElementAtOrDefault returns null past the end. MakeFriendVO then returns
                        // a FriendVO built from null with no extra fields set, and the other
                        // categories wrap the null in their view object.
                        var data = SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend && x.ChampionLending != null && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)).ElementAtOrDefault(itemIndex);
                        return MakeFriendVO(data);
                    }
                    else
                    {
                        var data = SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)).ElementAtOrDefault(itemIndex);
                        return MakeFriendVO(data);
                    }
                case SocialCategory.RequestPending: 
                    return new FriendRequestVO(SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.PendingRequest && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)).ElementAtOrDefault(itemIndex));

                case SocialCategory.RequestSent: 
                    return new FriendSentRequestVO(SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SentRequest && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)).ElementAtOrDefault(itemIndex));
                
                case SocialCategory.AddFriend:
                case SocialCategory.NearMe:
                    if (string.IsNullOrEmpty(SearchedFriendFedId))
                    {
                        return new FriendAddVO(SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SuggestedFriend && (!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend)).ElementAtOrDefault(itemIndex));
                    }
                    else
                    {
						return new FriendAddVO(SocialComponent.SocialData.Where(x => x.Subtype == SocialConnectionSubtype.SearchedFriend).ElementAtOrDefault(itemIndex));
                    }

            }

            return null;
        }

        /// <summary>
        /// Looks up one entry by id without the artificial filter. Friends and requests are matched
        /// on FedId, while suggested and searched entries are matched on RequestId.
        /// </summary>
        public SocialItemVO GetItem(int categoryIndex, string id)
        {
            if (!DebugTweakers.EnableSocialSentRequests && categoryIndex >= (int)SocialCategory.RequestSent)
                ++categoryIndex;

            switch ((SocialCategory)categoryIndex)
            {
                case SocialCategory.Friend:
                    var data = SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend).FirstOrDefault(x => x.FedId == id);
                    return MakeFriendVO(data);

                case SocialCategory.RequestPending:
                    return new FriendRequestVO(SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.PendingRequest).FirstOrDefault(x => x.FedId == id));

                case SocialCategory.RequestSent:
                    return new FriendSentRequestVO(SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SentRequest).FirstOrDefault(x => x.FedId == id));

                case SocialCategory.AddFriend:
                case SocialCategory.NearMe:
                    if (string.IsNullOrEmpty(SearchedFriendFedId))
                    {
                        return new FriendAddVO(SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.SuggestedFriend).FirstOrDefault(x => x.RequestId == id));
                    }
                    else
                    {
                        return new FriendAddVO(SocialComponent.SocialData.Where(x => x.Subtype == SocialConnectionSubtype.SearchedFriend).FirstOrDefault(x => x.RequestId == id));
                    }

            }

            return null;
        }

        /// <summary>
        /// Wraps the top arena friends from the activity journal for the profile, keeping the
        /// journal's order.
        /// </summary>
        public List<FriendVO> GetTopRankedFriends()
        {
            var friends = new List<FriendVO>();
            foreach (var item in ActivityJournal.GetTopArenaFriends(Profile))
            {
                friends.Add(new FriendVO(item));
            }
            return friends;
        }

        /// <summary>
        /// Callers waiting on the single friend refresh in progress. Each one is called once when
        /// that refresh finishes, and then the list is cleared.
        /// </summary>
        private List<System.Action<UserInterfaceRequestResponse>> onRefreshCallbacks = new System.Collections.Generic.List<System.Action<Game.UserInterfaceRequestResponse>>();

        /// <summary>
        /// Passed to SocialComponent.Refresh as its second argument. It is reset to false once the
        /// refresh reports back.
        /// </summary>
        public bool IsForceRefreshNeeded { get; set; }
        public bool IsRefreshing { get; set; }

        /// <summary>
        /// Merges overlapping refresh calls. The first call starts the refresh, and later calls
        /// only add their callback to the queue. Only the completion handler from the call that
        /// started the refresh is used. It clears both flags before invoking the queued callbacks,
        /// so a callback that calls RefreshFriends starts a new refresh.
        /// </summary>
        public void RefreshFriends(Action<UserInterfaceRequestResponse> callback)
        {
            if (SocialComponent != null)
            {

                var onCallback = new Action<UserInterfaceRequestResponse>(obj =>
                {
                    IsForceRefreshNeeded = false;
                    IsRefreshing = false;
                    onRefreshCallbacks.ForEach(x => { if (x != null) x(obj); });
                    onRefreshCallbacks.Clear();
                });
                
                if (callback != null)
                {
                    onRefreshCallbacks.Add(callback); 
                }
                
                if (!IsRefreshing)
                {
                    IsRefreshing = true;
                    MoreAsync.FireAndForgetTask(SocialComponent.Refresh(false, IsForceRefreshNeeded, onCallback));
                }
            }
            else
            {
                // Without a social component, the caller gets a Failed response at once, and
                // nothing is added to the queue.
                var response = new UserInterfaceRequestResponse();
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failed;
                if (callback != null) callback(response);
            }
        }

        public bool HasAnyPendingRequest()
        {
            // With no component or data, the comparison is null > 0, which is false.
            return SocialComponent?.SocialData?.Where(x => x.Type == SocialConnectionType.PendingRequest).Count() > 0;
        }

        public bool HasAnyPendingRequest(string fedId)
        {
            return SocialComponent?.SocialData?.Exists(x => x.FedId == fedId && x.Type == SocialConnectionType.PendingRequest) == true;
        }


        public void SendPendingRequestAnswer(RequestOperation operation, string id, Action<GameSocialComponent.SocialRequestResponse> callback)
        {
            SocialComponent?.MakeChoiceOnPendingRequest(operation, id, callback);
        }

        public void CancelSentRequest(string id, Action<GameSocialComponent.SocialRequestResponse> callback)
        {
            SocialComponent?.CancelSentPendingRequest(id, callback);
        }

        public void RemoveSentFriendRequestId(string id)
        {
            // Undoes SendFriendRequest's local record, for example after the request is cancelled
            // or fails, so HasFriendRequestSent stops reporting it.
            if (_addFriendHistory.Contains(id))
                _addFriendHistory.Remove(id);
        }

        public void SendFriendRequest(string id, Action<GameSocialComponent.SocialRequestResponse> callback, string trackingSource)
        {
            // The id is recorded even when the social component is null and no request goes out.
            if(!_addFriendHistory.Contains(id)) 
                _addFriendHistory.Add(id);
            SocialComponent?.AddFriend(id, "friend", null, true, true, callback, trackingSource);
        }
        public void SendGift(string id, Action<GameSocialComponent.SendGiftResponse> callback)
        {
            SocialComponent?.SendGift(id, callback);
        }

        public void SearchFriend(string id, Action<GameSocialComponent.SuggestedFriendListResponse> callback)
        {
            SocialComponent?.GetFriendByName(id, callback);
        }

        public void RemoveFriend(string id, Action<GameSocialComponent.SocialRequestResponse> callback)
        {
            // Drops the cached profile for this id from the player-profile bridge before asking
            // the component to delete the friend.
            if (Root.GetBridge<PlayerProfileBridge>().PlayerProfileDict.ContainsKey(id))
            {
                Root.GetBridge<PlayerProfileBridge>().PlayerProfileDict.Remove(id);
            }
            SocialComponent?.DeleteFriend(id, "friend", null, true, false, callback);
        }

        /// <summary>
        /// This function checks if the player has already used a rep champ.
        /// </summary>
        public bool IsRepChampionUsed(string fedId)
        {
            return Profile.IsChampionUsed(fedId);
        }

        public bool HasFriendRequestSent(string fedId)
        {
            // Reports true when SocialData holds a SentRequest entry for the id, or when the id is
            // in the local add-friend history. If the component or its data is missing, the ??
            // makes the first part true.
            return (SocialComponent?.SocialData?.Exists(x => x.FedId == fedId && x.Type == SocialConnectionType.SentRequest) ?? true) || 
                (_addFriendHistory?.Any(x => x == fedId) == true);
        }

        public bool HasMaximumFriends()
        {
            return SocialComponent?.HasMaxFriends ?? false;
        }

        public bool IsFriend(string fedId)
        {
            return SocialComponent?.SocialData?.Exists(x => x.FedId == fedId && x.Type == SocialConnectionType.Friend) == true;
        }

        public int GetFirstAvailableFriendLendingIndex(bool ignoreArtificial = false)
        {
            // Returns an index into the full SocialData list, not into a filtered category list.
            // It picks the first friend whose champion has not been used yet. Here
            // ignoreArtificial defaults to false, so artificial friends can be picked. A null
            // Profile makes the check null == false, which is false, so no friend matches. The
            // result is -1 when nothing matches or the data is missing.
            return SocialComponent?.SocialData?.FindIndex(x =>
            {
                if (x.Type == SocialConnectionType.Friend)
                {
                    if (Profile?.IsChampionUsed(x.FedId) == false)
                    {
                        return ((!ignoreArtificial || x.Subtype != SocialConnectionSubtype.ArtificialFriend));
                    }
                }

                return false;
            }) ?? -1;
        }

        public void ValidateRecruitmentCode(string recruitmentCode, Action<GameSocialComponent.ValidateRecruitmentCodeResponse> callback)
        {
            SocialComponent?.ValidateRecruitmentCode(recruitmentCode, callback);
        }

        public void ConfirmRecruitment(string recruiterCredential, string recruiterName, Action<UserInterfaceRequestResponse> callback)
        {
            SocialComponent?.ConfirmRecruitment(recruiterCredential, recruiterName, callback);
        }
		
		
        #region Custom Functions

        /// <summary>
        /// Fills a friend view object from social data. Missing arena and moba scores default to
        /// 1000, and a missing moba rank is sent to the league lookup as int.MaxValue. A friend
        /// with a lent champion gets that champion as a valid rep. Otherwise the friend gets a
        /// preview champion taken from the portrait, with IsValidRep false.
        /// </summary>
        private SocialItemVO MakeFriendVO(SocialDataObject data)
        {
            var friend = new FriendVO(data);
            if (data != null)
            {
                friend.IsRepChampionLoaded = data.IsChampionLendingLoaded;
                friend.IsRepUnavailable = Profile?.IsChampionUsed(friend.Id) ?? false;
                friend.ArenaScore = data.ArenaScore ?? 1000;
                friend.MobaScore = data.MobaScore ?? 1000;
                friend.IsRestricted = data.IsRestricted;

                // Rep data VO
                if (data.ChampionLending != null)
                {
                    // Built through the inventory bridge so the lent champion uses the same view
                    // object as owned champions.
                    friend.RepChampion = Root.GetBridge<InventoryBridge>().CreateChampionVO(null, data.ChampionLending, true);
                    friend.IsValidRep = true;
                }
                else
                {
                    // Friends without a lent champion still show a champion, taken from their
                    // portrait by DebugMakeHeroId.
                    friend.RepChampion = Root.GetBridge<InventoryBridge>().GetPreviewChampion(DebugMakeHeroId(friend.Portrait));
                    friend.IsValidRep = false;
                }

                // Moba data
                var leagueInfo = Root.Stage.World.GetGlobalComponent<ArenaTableComponent>()?
                        .GetLeagueInfo(Profile, PlayerProfileComponent.EventType.Moba, data.MobaRank ?? int.MaxValue, data.MobaScore ?? 1000, 0);
                if (leagueInfo != null)
                {
                    friend.MobaLeagueImagePath = leagueInfo.LeagueImagePath;
                }
            }

            // This runs after the null check, so it also applies to any RepChampion that the
            // FriendVO constructor set on its own.
            if (friend.RepChampion != null)
            {
                friend.RepChampion.IsFriendLending = true;
                friend.RepChampion.UniqueID = -2;
            }
            return friend;
        }

        /// <summary>
        /// Guild members carry their moba data in custom properties. A missing rank defaults to
        /// int.MaxValue and a missing score to 0, unlike the 1000 default used for social data.
        /// </summary>
        private FriendVO MakeFriendVO(ClanMember rawData)
        {
            var friend = new FriendVO(rawData);
            
            // Moba data
            var leagueInfo = Root.Stage.World.GetGlobalComponent<ArenaTableComponent>()?
                    .GetLeagueInfo(Profile, PlayerProfileComponent.EventType.Moba, rawData.CustomProperties.Get<int>("_mobaRank", int.MaxValue), rawData.CustomProperties.Get<int>("_mobaScore", 0), 0);
            if (leagueInfo != null)
            {
                friend.MobaLeagueImagePath = leagueInfo.LeagueImagePath;
            }
            
            return friend;
        }

        /// <summary>
        /// Updates IsOnline in place. The friend data is checked first, and guild members are used
        /// only when the id is not in SocialData. When the id is found in neither, IsOnline keeps
        /// its previous value.
        /// </summary>
        public void RefreshOnlineStatus(SocialItemVO socialItemVO)
        {
            if (socialItemVO != null)
            {
                var data = SocialComponent?.SocialData.Find(x => x.FedId == socialItemVO.FedID);
                if (data != null) socialItemVO.IsOnline = data.IsOnline;

                if (data == null)
                {
                    // Fetched again so the online check reads the current clan member list.
                    _gameClanComponent = Stage.World?.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
                    if (_gameClanComponent?.Clan?.Members != null)
                    {
                        var member = _gameClanComponent.Clan.Members.Find(x => (string)x.FedId == socialItemVO.FedID);
                        if (member != null) socialItemVO.IsOnline = member.IsSocialPlayerOnline();
                    }
                }
            }
        }


        #endregion
        
        // ----------------
        // Moba bridge stuff.
        // ----------------

        public List<FriendVO> MobaAvailableFriends = new List<FriendVO>();
        /// <summary>
        /// These public lists are cleared and refilled by their refresh methods and returned by
        /// reference. A caller holding one of them sees it change on the next refresh.
        /// </summary>
        public List<FriendVO> MobaAvailableGuildMembers = new List<FriendVO>();
        public List<FriendVO> PrivateChatAvailableFriends = new List<FriendVO>();
        public List<FriendVO> PrivateChatAvailableGuildMember = new List<FriendVO>();

        /// <summary>
        /// Lists every non-artificial friend, online or not, in the shared MobaAvailableFriends
        /// list.
        /// </summary>
        public List<FriendVO> DebugGetMobaAvailableFriends()
        {
            MobaAvailableFriends.Clear();
            if (SocialComponent != null && SocialComponent.SocialData != null)
            {
                foreach (var friend in SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend && x.Subtype != SocialConnectionSubtype.ArtificialFriend))
                {
                    MobaAvailableFriends.Add((FriendVO)MakeFriendVO(friend));
                }
            }
            return MobaAvailableFriends;
        }

        /// <summary>
        /// Refreshes first, so the returned list always reflects the current SocialData.
        /// </summary>
        public List<FriendVO> GetPrivateChatAvailableFriends()
        {
            RefreshPrivateChatAvailableFriends();
            return PrivateChatAvailableFriends;
        }
        
        public void RefreshPrivateChatAvailableFriends()
        {
            PrivateChatAvailableFriends.Clear();
            if (SocialComponent != null && SocialComponent.SocialData != null)
            {
                // A friend is listed only when not artificial, not under the COPPA/GDPR
                // restriction flag, and with private chat unlocked.
                foreach (var friend in SocialComponent.SocialData.Where(x => x.Type == SocialConnectionType.Friend && x.Subtype != SocialConnectionSubtype.ArtificialFriend
                && !x.IsUnderCOPPA_GDPRRestriction
                && x.isPrivateChatUnlocked))
                {
                    PrivateChatAvailableFriends.Add((FriendVO)MakeFriendVO(friend));
                }
            }
        }

        /// <summary>
        /// Lists all guild members except the local player, regardless of online state. If there is
        /// no clan or member list, the shared list is returned empty.
        /// </summary>
        public List<FriendVO> DebugGetMobaAvailableGuildMembers()
        {
            MobaAvailableGuildMembers.Clear();
            _gameClanComponent = Stage.World?.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
            if (_gameClanComponent != null)
            {
                if (_gameClanComponent.Clan?.Members != null)
                {
                    foreach (var member in _gameClanComponent.Clan.Members)
                    {                        
                        // FedIds are compared as strings so that the local player is left out.
                        if ((string)member.FedId != (string)Profile.FedId)
                        {
                            MobaAvailableGuildMembers.Add(MakeFriendVO(member));
                        }
                    }
                }
            }

            return MobaAvailableGuildMembers;
        }
        
        public List<FriendVO> GetPrivateChatAvailableGuildMembers()
        {
            RefreshPrivateChatAvailableGuildMembers();
            return PrivateChatAvailableGuildMember;
        }

        /// <summary>
        /// The callback is always invoked exactly once. It runs after the clan component finishes
        /// updating member info, or at once when there is no clan or member list.
        /// </summary>
        public void UpdateGuildMembersInfo(Action callback)
        {
            _gameClanComponent = Stage.World?.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
            if (_gameClanComponent != null)
            {
                if (_gameClanComponent.Clan?.Members != null)
                {
                    Action tempCallback = ()=>
                    {                      
                        if (callback != null)
                        {
                            callback();
                        }
                    };
                    _gameClanComponent.UpdateClanMembersInfo(tempCallback);
                    return;
                }
            }

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// The shared list is cleared only when a member list exists. Without one, the previous
        /// contents remain. The local player, restricted members, members with chat locked, and
        /// FedIds already listed are skipped, so each member appears once.
        /// </summary>
        public void RefreshPrivateChatAvailableGuildMembers()
        {
            _gameClanComponent = Stage.World?.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
            if (_gameClanComponent != null)
            {
                if (_gameClanComponent.Clan?.Members != null)
                {
                    PrivateChatAvailableGuildMember.Clear();
                    foreach (var member in _gameClanComponent.Clan.Members)
                    {
                        if ((string)member.FedId != (string)Profile.FedId
                            && !member.IsUnderCOPPA_GDPRRestriction
                            && member.isChatUnlocked
                            && !PrivateChatAvailableGuildMember.Exists(x=> x.FedID == (string)member.FedId))
                        {                            
                            PrivateChatAvailableGuildMember.Add(MakeFriendVO(member));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a portrait path into a hero id by removing the folder prefix and the extension.
        /// For example, "heroPortraits/knight.png" becomes "knight". An empty or null portrait
        /// falls back to bountyhunter_fire.
        /// </summary>
        private string DebugMakeHeroId(string portrait)
        {
            var heroId = "bountyhunter_fire";
            if (!string.IsNullOrEmpty(portrait))
            {
                heroId = portrait.Replace("heroPortraits/", "").Replace(".png", "");
            }
            return heroId;
        }
    }
}
