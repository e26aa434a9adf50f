/*
 * Runs the game's clan features on top of the engine's ClanComponent. Remote and async operations
 * (accept, decline, rank change, gifts, check-in, level upgrade, creation) await a base call,
 * raise tracking or GuildInteraction events on success, and always answer a callback. The
 * lifecycle methods wire the clan-event handlers: Init and OnCreate subscribe them, with a server
 * set and a client set on ClanReloaded, and OnDestroy removes them. Server handlers keep the
 * member's stored info, the clan score and pending requests current. NotifyClanJoinRequestAccepted
 * and NotifyClanJoinRequestDeclined hold a join answer until the local player can react to it,
 * either at once in their setters or in InitAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using System.Net.Http;
using System.Net.Http.Headers;
using Ixtarex.Aspects;
using Game.Tracking;

namespace Game {
    public partial class GameClanComponent : ClanComponent, IFastAccess {

        [TemplateIgnore(true)]
        [SyncReliable(false, -1)]
        protected Clan NotifyClanJoinRequestAccepted {
            get { return _notifyClanJoinRequestAccepted; }
            set {
                // The handler runs only when NotifySet returns true, the value is non-null and the
                // component belongs to the local player. Setting null, as OnStop does, clears the
                // value without raising anything.
                if (NotifySet(ref _notifyClanJoinRequestAccepted, value, "NotifyClanJoinRequestAccepted"))
                    if (value != null && BelongsToLocalPlayer)
                        GameClanComponent_ClanJoinRequestAccepted(this, _notifyClanJoinRequestAccepted);
            }
        }

        [SyncReliable(false, -1)]
        [TemplateIgnore(true)]
        protected Clan NotifyClanJoinRequestDeclined {
            get { return _notifyClanJoinRequestDeclined; }
            set {
                // Same rule as NotifyClanJoinRequestAccepted. A non-null value on the local
                // player's component raises the declined handler with the stored clan.
                if (NotifySet(ref _notifyClanJoinRequestDeclined, value, "NotifyClanJoinRequestDeclined"))
                    if (value != null && BelongsToLocalPlayer)
                        GameClanComponent_ClanJoinRequestDeclined(this, _notifyClanJoinRequestDeclined);
            }
        }

        [Remote(user = RemoteAttribute.Permission.All, server = RemoteAttribute.Permission.None)]
        public async Task<string> GetExtraInfoRequest(CancellationToken ct, string credentials) {
            // Builds the comma-separated list of profile fields that GetBatchProfiles fetches for
            // the given credentials. The format puts a space after the first and third commas
            // only.
            var response_data = string.Format("{0}, {1},{2}, {3}", new object[] { "_dhc.snapshot", "_dhc.ArenaDefense.IsArenaUnlock", "country", "birthdate" });

            string response = null;
            // Cancellation is rethrown to the remote caller. Any other failure is swallowed, so
            // the method returns null instead of data.
            try {
                var result = await Session.GetService<StorageService>().GetBatchProfiles(credentials, response_data, ct);
                response = result;
            } catch (Exception e) {
                if (e is OperationCanceledException)
                    throw (OperationCanceledException)e;
            }
            return response;
        }

        async Task AcceptRequestAsync(CancellationToken ct, string id, Action<ClanOperationRequestResponse> callback = null) {
            var response = new ClanOperationRequestResponse();
            // The flag is set true here, so a REJECT-style tracking event is never skipped. An
            // ACCEPT event is sent after every AcceptRequest call that does not throw, whatever
            // result it returns.
            bool clan_log_dev_mode = true;
            try {
                response.ClanOperationResult = await AcceptRequest(ct, id);
                if (clan_log_dev_mode) {
                    SendRequestTracking(new ClanRequestInteractionArgs {
                        requestAction = ClanRequestInteractionArgs.RequestAction.ACCEPT,
                        guildID = Clan.Id,
                        playerID = id,
                    });
                }
            } catch (OperationCanceledException) {
                response.SetTimeout(false);
            } catch (Exception) { }

            callback?.Invoke(response);
        }

        async Task DeclineRequestAsync(CancellationToken ct, string id, Action<ClanOperationRequestResponse> callback) {
            var response = new ClanOperationRequestResponse();
            bool clan_log_dev_mode = true;
            try {
                // Mirrors AcceptRequestAsync with a REJECT tracking action. Tracking is sent
                // whenever DeclineRequest returns, whatever its result.
                response.ClanOperationResult = await DeclineRequest(ct, id);
                if (clan_log_dev_mode) {
                    SendRequestTracking(new ClanRequestInteractionArgs {
                        requestAction = ClanRequestInteractionArgs.RequestAction.REJECT,
                        guildID = Clan.Id,
                        playerID = id,
                    });
                }
            } catch (OperationCanceledException) {
                response.SetTimeout(false);
            } catch (Exception) { }

            callback?.Invoke(response);
        }

        async Task ChangeRankAsync(CancellationToken ct, bool promote, string credential, Action<ClanOperationRequestResponse> callback) {
            var response = new ClanOperationRequestResponse();
            try {
                response.ClanOperationResult = await ChangeRank(credential, promote, ct);
                // Only a successful rank change raises GuildInteractionEvent. The rank is read
                // from Clan.Me after the change, and the action is PROMOTE or DEMOTE depending on
                // the flag.
                if (response.ClanOperationResult == GameClanOperationResult.Success) {
                    GuildInteractionArgs args = new GuildInteractionArgs();
                    args.GuildAction = promote ? GuildAction.PROMOTE : GuildAction.DEMOTE;
                    args.GuildLevel = Clan.GetClanLevel();
                    args.Rank = Clan.Me.GetRank();
                    EventHandler<GuildInteractionArgs> handler = GuildInteractionEvent;
                    if (handler != null) {
                        handler(this, args);
                    }
                }
            } catch (OperationCanceledException) {
                response.SetTimeout(false);
            } catch (Exception) { }

            callback?.Invoke(response);
        }
        async Task SendGiftAsync(CancellationToken ct, List<Credential> credentials, Action<List<ClanGiftOperationRequestResponse>> callback) {
            var responses = new List<ClanGiftOperationRequestResponse>();

            // Sends gifts in chunks of at most max_gift_auto_accept credentials, one SendGift call
            // and one response per chunk. With 25 credentials and a chunk size of 10, i goes 0,
            // 10, 20, then Math.Min(30, 25) = 25 ends the loop, giving chunks of 10, 10 and 5.
            for (int i = 0; i < credentials.Count; i = Math.Min(i + max_gift_auto_accept, credentials.Count)) {
                var ienum = credentials.Skip(i).Take(Math.Min(max_gift_auto_accept, credentials.Count - i));
                var partial = new List<Credential>(ienum);
                var response = new ClanGiftOperationRequestResponse(partial);

                // A failing chunk does not stop the later chunks; its response is still added,
                // marked timed out if cancelled. An empty credential list passes an empty response
                // list to the callback.
                try {
                    response.ClanOperationResult = await SendGift(partial.ToArray(), ct);
                } catch (OperationCanceledException) {
                    response.SetTimeout(false);
                } catch (Exception) { }

                responses.Add(response);
            }
            callback?.Invoke(responses);
        }

        async Task CheckInAsync(CancellationToken ct, Action<ClanOperationRequestResponse> callback) {
            var response = new ClanOperationRequestResponse();
            bool clan_log_dev_mode = true;
            try {
                response.ClanOperationResult = await CheckIn(ct);
                if (response.ClanOperationResult == GameClanOperationResult.Success) {
                    // A successful check-in starts ClaimCheckInServer with 1 without awaiting it.
                    // UpdateClanInfo passes 0 instead.
                    ClaimCheckInServer(ct, 1).FireAndForget();
                    if (clan_log_dev_mode) {
                        var args = new GuildMemberInteractionArgs();
                        args.GuildAction = GuildAction.CHECK_IN;
                        args.GuildMembers = Clan.Members.Count;
                        args.GuildLevel = Clan.GetClanLevel();
                        args.GuildName = Clan.Name;
                        args.GuildTag = Clan.GetClanAlias();
                        args.BattleRating = Clan.GetClanBattleRating();
                        args.GuildID = Clan.Id;
                        // NbCheckIn is read at once after the claim is started. Because that claim
                        // is not awaited, this value may be taken before the claim finishes.
                        args.MemberCheckin = NbCheckIn;
                        EventHandler<GuildMemberInteractionArgs> handler = GuildMemberInteractionEvent;
                        if (handler != null) {
                            handler(this, args);
                        }
                    }


                }
            } catch (OperationCanceledException) {
                response.SetTimeout(false);
            } catch (Exception) { }

            callback?.Invoke(response);
        }
        async Task UpgradeClanLevelAsync(CancellationToken ct, Action<ClanOperationRequestResponse> callback) {
            var response = new ClanOperationRequestResponse();
            try {
                response.ClanOperationResult = await UpgradeClanLevelRequest(ct);
                if (response.ClanOperationResult == GameClanOperationResult.Success) {
                    // The XP spent is LevelIncreaseCost from the bonus data for the level read
                    // after the upgrade succeeds. It stays 0 when there is no bonus data for that
                    // level.
                    var bonus = GetClanBonusData(Clan.GetClanLevel());
                    var coastAmount = 0;
                    if (bonus != null)
                        coastAmount = bonus.LevelIncreaseCost;
                    var args = new GuildInteractionArgs();
                    args.GuildAction = GuildAction.UPGRADE;
                    args.GuildMembers = Clan.Members.Count;
                    args.GuildXpEarned = 0;
                    args.GuildXpSpent = coastAmount;
                    args.GuildLevel = Clan.GetClanLevel();
                    args.BattleRating = Clan.GetClanBattleRating();
                    args.CurrentXP = Clan.GetClanGuildBankMoney();
                    args.GuildName = Clan.Name;
                    args.GuildTag = Clan.GetClanAlias();
                    args.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved;

                    // Maps the clan hierarchy to the analytics rank. A hierarchy that matches none
                    // of the three checks keeps the LEADER default.
                    GuildRank rank = GuildRank.LEADER;
                    if (Clan.Me.GetRank() == ClanHierarchy.Leader)
                        rank = GuildRank.LEADER;
                    else if (Clan.Me.GetRank() == ClanHierarchy.Member)
                        rank = GuildRank.MEMBER;
                    else if (Clan.Me.GetRank() == ClanHierarchy.Officer)
                        rank = GuildRank.OFFICER;
                    args.rank = rank;


                    EventHandler<GuildInteractionArgs> handler = GuildInteractionEvent;
                    if (handler != null) {
                        handler(this, args);
                    }
                }
            } catch (OperationCanceledException) {
                response.SetTimeout(false);
            } catch (Exception) { }

            callback?.Invoke(response);
        }
        public void ResetClanCache() {
            // Replaces the cache object, so every entry held in the old cache is dropped and the
            // new one starts empty with ClanCacheExpiration.
            Cache = new ClanCache(ClanCacheExpiration);
        }

        async Task<ClanOperationRequestResponse> GameCreateClan(CancellationToken ct, ClanCreationData creationData) {
            var result = await CreateClan(creationData, ct);
            bool clan_log_dev_mode = true;

            // The created clan is stored under its id whenever a result comes back, before its
            // Result is checked.
            if (result != null && Cache != null) {
                Cache.cache[result.Clan.Id] = result.Clan;
            }

            if (result != null && result.Result == ClanOperationResult.Valid) {
                var guild_member = result.Clan.Members;
                var args = new GuildMemberInteractionArgs();
                args.GuildAction = GuildAction.CREATE_GUILD;
                // Member count, level, battle rating and privacy are read from the component's
                // Clan. Name and tag come from result.Clan.
                args.GuildMembers = Clan.Members.Count;
                args.GuildLevel = Clan.GetClanLevel();
                args.GuildName = result.Clan.Name;
                args.GuildTag = result.Clan.GetClanAlias();
                args.BattleRating = Clan.GetClanBattleRating();
                args.IsPrivate = Clan.Membership == ClanMembership.OwnerApproved;
                EventHandler<GuildMemberInteractionArgs> handler = GuildMemberInteractionEvent;
                if (handler != null) {
                    handler(this, args);
                }
                // The creator is the clan's first member: the guild war opens for her as for one who joins.
                var playerProfile = World.GetProfileComponent(FedId);
                if (playerProfile != null)
                    await playerProfile.InitGuildwarGameMode();
            }
            else if (result != null) {
                // Only non-Valid results reach here. A null result produces no analytics and is
                // answered as failed.
                SetAnalyticsRealTimeGuildFailureAction(ClanAction.CLAN_CREATE, result.Result);
            }
            // A null result is answered as Failed. Any other result is turned into a
            // GameClanOperationResult by ToGameResult.
            return new ClanOperationRequestResponse { ClanOperationResult = result == null ? GameClanOperationResult.Failed : ToGameResult(result.Result) };
        }

        void ShowTimedAlert(string locId, params object[] paramss) {
        }

        private void GameClanComponent_ClanReloaded(ClanComponent sender, Clan clan) {
        }

        private void GameClanComponent_ClanKickedMeYouBastard(ClanComponent sender, Clan clan) {
            // On the server, a kick starts the join cooldown: the next allowed join is the server
            // time plus JoinCooldown hours. Both contribution fields are reset to zero, and the
            // change is posted without waiting.
            if (World.IsServer()) {
                var profile = World.GetProfileComponent(FedId);
                if (profile != null) {
                    profile.NextAvailableClanJoin = profile.GetServerTime().AddHours(GetClanSpecs().JoinCooldown);
                    profile.ClanContributionAmount = 0;
                    profile.ClanContributiontoAdd = 0;
                    profile.PostTransaction(World.CancellationToken, false).FireAndForget();
                }
            }
            if (IsInitialized) {
                // Only an initialized component of the local player raises KICKED_OUT. Clan is
                // read with null-conditional access, so a missing clan yields zeros and empty
                // strings.
                if (BelongsToLocalPlayer) {
                    GuildInteractionArgs args = new GuildInteractionArgs();
                    args.GuildAction = GuildAction.KICKED_OUT;
                    args.GuildMembers = Clan?.Members.Count ?? 0;
                    args.GuildXpEarned = 0;
                    args.GuildXpSpent = 0;
                    args.GuildLevel = Clan?.GetClanLevel() ?? 0;
                    args.BattleRating = Clan?.GetClanBattleRating() ?? 0;
                    args.CurrentXP = Clan?.GetClanGuildBankMoney() ?? 0;
                    args.GuildName = Clan?.Name ?? "";
                    args.GuildTag = Clan?.GetClanAlias() ?? "";
                    args.rank = GuildRank.MEMBER;
                    args.IsPrivate = Clan?.Membership == ClanMembership.OwnerApproved;
                    GuildInteractionEvent?.Invoke(this, args);
                }
            }
        }

        string GetCategory() {
            string key = category_key;
            // In a dev world dev_key is appended, so dev and live data use different category
            // keys. GetBattleRatingLeaderboardId follows the same rule.
            if (World.IsDev())
                key += dev_key;

            return key;
        }

        List<Clan> GetSearchedClanList(bool fromSearch) {
            if (fromSearch) {
                // true returns the results of the last search, false those of the last open
                // search. Both are the lists themselves, not copies.
                return lastSearchedClans;
            }
            return lastOpenSearchedClans;
        }

        List<Clan> GetSearchedClanList() {
            // Union merges both lists and drops duplicates according to Clan's equality. The
            // result is a new list.
            return lastSearchedClans.Union(lastOpenSearchedClans).ToList();
        }

        protected override void Init() {
            base.Init();
            // Only the local player's component becomes the static Instance, listens to its own
            // reloads and records the client login time. The kick, wall-post and join-request
            // handlers are added on every instance.
            if (BelongsToLocalPlayer) {
                Instance = this;
                ClanReloaded += GameClanComponent_ClanReloaded;
                lastClientLoginTime = DateTime.Now;
            }

            KickedFromClan += GameClanComponent_ClanKickedMeYouBastard;
            ClanWallPostReceived += GameClanComponent_ClanWallPostReceived;
            ClanJoinRequestAccepted += GameClanComponent_ClanJoinRequestAccepted;
            ClanJoinRequestDeclined += GameClanComponent_ClanJoinRequestDeclined;
            ClanJoinRequestReceived += GameClanComponent_ClanJoinRequestReceived;
        }

        protected override async Task InitAsync(CancellationToken ct) {
            await base.InitAsync(ct);
            // Replays notifications that were already stored before initialization, so a kick or
            // join answer received while offline is handled once the component is ready.
            if (BelongsToLocalPlayer) {
                if (NotifyKickedFrom != null)
                    GameClanComponent_ClanKickedMeYouBastard(this, NotifyKickedFrom);
                if (NotifyClanJoinRequestAccepted != null)
                    GameClanComponent_ClanJoinRequestAccepted(this, NotifyClanJoinRequestAccepted);
                if (NotifyClanJoinRequestDeclined != null)
                    GameClanComponent_ClanJoinRequestDeclined(this, NotifyClanJoinRequestDeclined);
            }
        }


        protected override void OnCreate() {
            // Bonus data is set up before base.OnCreate runs. ReloadClanBonus, added below,
            // refreshes it on every reload.
            InitClanBonus();
            base.OnCreate();
            // The server refreshes the check-in count on a timer, and on reload it updates member
            // info, clan info and pending requests. Clients instead sort members and refresh
            // member scores on reload.
            if (World.IsServer()) {
                nbCheckInTimer.Enabled = true;
                nbCheckInTimer.Elapsed += RefreshNbCheckIn;
                ClanReloaded += RefreshCheckInOnClanReload;
                ClanReloaded += UpdateMemberInfo;
                ClanReloaded += UpdateClanInfo;
                ClanReloaded += UpdatePendingRequest;
            }
            else {
                ClanReloaded += SortMembers;
                ClanReloaded += UpdateClanMembersInfo;
            }

            ClanReloaded += ReloadClanBonus;
        }

        public override void OnStart() {
            base.OnStart();
            RefreshOnlineStatus();
        }

        public override void OnStop() {

            base.OnStop();
            // Clears the stored notifications. Because the setters skip null values, this raises
            // no handler.
            NotifyClanJoinRequestAccepted = null;
            NotifyClanJoinRequestDeclined = null;
        }

        protected override void OnDestroy() {
            // Stops the timer and removes every handler added in Init or OnCreate, whichever side
            // added it.
            nbCheckInTimer.Elapsed -= RefreshNbCheckIn;
            nbCheckInTimer.Close();
            nbCheckInTimer.Dispose();
            ClanReloaded -= GameClanComponent_ClanReloaded;
            ClanReloaded -= RefreshCheckInOnClanReload;
            ClanReloaded -= UpdateMemberInfo;
            ClanReloaded -= UpdateClanInfo;
            ClanReloaded -= UpdatePendingRequest;
            ClanReloaded -= SortMembers;
            ClanReloaded -= UpdateClanMembersInfo;
            KickedFromClan -= GameClanComponent_ClanKickedMeYouBastard;
            ClanWallPostReceived -= GameClanComponent_ClanWallPostReceived;
            ClanJoinRequestAccepted -= GameClanComponent_ClanJoinRequestAccepted;
            ClanJoinRequestDeclined -= GameClanComponent_ClanJoinRequestDeclined;
            ClanJoinRequestReceived -= GameClanComponent_ClanJoinRequestReceived;
            ClanReloaded -= ReloadClanBonus;
            base.OnDestroy();
        }

        protected void GameClanComponent_ClanWallPostReceived(ClanComponent sender, ClanWallPost wall) {
            SendAlertToClient(wall);
        }

        public bool IsClanFull() {
            // Uses >=, so a clan at its limit, for example 30 of 30, already counts as full.
            return Clan.MemberCount >= Clan.MemberLimit;
        }

        long GetVisualScore(ClanMember member, PlayerProfileComponent profile) {
            // A member's score is shown only when the member's season end date equals the
            // viewer's. A score from another season is shown as 0.
            return member.GetCurrentSeasonEndDate() != profile.GetCurrentSeasonEndDate() ? 0 : member.Score;
        }

        /// <summary>
        /// Builds the member row for the UI. The "online" flag is always true for the viewing
        /// player. The display name falls back to the raw name when no LocalizationFormatter is
        /// present.
        /// </summary>
        public Dictionary<string, object> GetClanMemberObject(Clan clan, ClanMember member, PlayerProfileComponent profile) {
            ClanHierarchy hierarchy = member.GetRank();
            // Permission flags come from the viewer's clan and the member's hierarchy. The gift
            // flag is checked against the viewing profile.
            string locId = GetClanHierarchySpecsCollection()[hierarchy]?.LocId;
            bool isSelf = member.FedId == profile.FedId;
            int level = member.GetLevel();
            return new Dictionary<string, object>
            {
                {ID_PROPNAME, member.FedId.FormattedCredential },
                {NAME_PROPNAME, World.LocalizationFormatter?.ApplyIdealFont(member.Name, GameLocalizationFormatterComponent.CheckTurkishCharacters) ?? member.Name},
                {"plainName", member.Name},
                {"avatar", member.AvatarUrl},
                {"online", isSelf || member.Online },
                {SCORE_PROPNAME, World.Localization.FormatNumber(GetVisualScore(member, profile)) },
                {"status", new { value = (int)hierarchy, text = locId} },
                {LEVEL_PROPNAME, level },
                {"canKick", CanKick(clan, hierarchy) },
                {"canPromote", CanPromote(clan, hierarchy) },
                {"canGift", CanSendGift(member.FedId, profile) },
                {"canDemote", CanDemote(clan, hierarchy) },
                {"isSelf", isSelf },
            };
        }

        protected long ComputeClanScore(List<ClanMember> members) {
            var profile = World.GetProfileComponent(FedId);
            var currentSeasonEndDate = profile.GetCurrentSeasonEndDate();
            // Sums only scores from the current season. With members at 300 (current), 500 (other
            // season) and 200 (current), the clan score is 500.
            return members.Sum(member => member.GetCurrentSeasonEndDate() == currentSeasonEndDate ? member.Score : 0);
        }

        public async Task<ClanOperationResult> UpdateClanScoreServer(CancellationToken ct, int scoreDifference) {
            this.AssertIsServer();

            var result = await GetAndUpdateClanServer(ct);

            if (result != null) {
                var clan = result.Clan;
                if (clan != null) {
                    var operationResult = result.Result;
                    // A cached clan is accepted as well as a freshly loaded one. The new score is
                    // the stored score plus the difference, for example 1200 + (-50) = 1150. It is
                    // written as a long and then saved.
                    if (operationResult == ClanOperationResult.Valid || operationResult == ClanOperationResult.CachedClan) {
                        int score = clan.GetClanScore() + scoreDifference;
                        clan.UpdateCustomProperty(SCORE_PROPNAME, (long)score);
                        return await UpdateClanAndOrCustomFieldsServer(ct, clan);
                    }
                    else
                        return operationResult;
                }
            }

            // Reached when no result or no clan comes back.
            return ClanOperationResult.Error;
        }

        void UpdateMemberInfo(ClanComponent sender, Clan clan) {
            var profile = World.GetProfileComponent(FedId);
            if (profile != null && clan != null) {
                // Runs on every server reload of a clan while the owner's profile is present. The
                // player's member entry is pushed without waiting.
                UpdatePlayerInClanServer(World.CancellationToken, profile).FireAndForget();
            }
        }

        public void UpdateClanMembersInfo(Action callback) {
            UpdateClanMembersInfoTask(callback).FireAndForget();
        }

        void UpdateClanMembersInfo(ClanComponent sender, Clan clan) {
            UpdateClanMembersInfoTask(null).FireAndForget();
        }

        async Task UpdateClanMembersInfoTask(Action callback) {
            // Scores are refreshed before sorting, so the order reflects the new scores. The
            // callback runs last.
            await RefreshClanMembersPlayerScore();
            SortMembers(this, Clan);
            callback?.Invoke();
        }

        void SortMembers(ClanComponent sender, Clan clan) {
            // Without a clan, the member filter is cleared instead of sorting.
            if (HasClan) {
                OrderMembers(Clan);
            }
            else {
                ClanFilter = null;
            }
        }

        protected override async Task<ClanOperationResult> UpdateMemberCustomFieldsServer(CancellationToken ct, ClanMember member, CustomProperties NewProperties, ClanNotifictionType? notification = ClanNotifictionType.Default) {
            this.AssertIsServer();
            var response = await UpdateMemberCustomFields(ct, member, NewProperties, notification);
            return response;
        }

        public async Task UpdatePlayerInClanServer(CancellationToken ct, PlayerProfileComponent profile, bool notify = false) {
            this.AssertIsServer();
            var clanResult = await GetAndUpdateClanServer(ct, MemberOperationRecipient.ContainsPlayer, profile);
            var response = clanResult.Result;
            if (response == ClanOperationResult.Valid || response == ClanOperationResult.CachedClan) {
                var clan = clanResult.Clan;
                var member = clan.GetMember(profile.FedId);
                var customProperties = new CustomProperties(new Dictionary<string, object>());
                // UpdateMemberInfo fills the empty property set through ref with the profile's
                // values. The update is then sent so every player is notified.
                member.UpdateMemberInfo(profile, ref customProperties);
                response = await UpdateMemberCustomFieldsServer(ct, member, customProperties, ClanNotifictionType.SendToAllPlayers);
            }
            else {
                // When the clan cannot be loaded, the clan info is refreshed first. The whole
                // update is started again, without waiting, only if that refresh is Valid.
                ClanOperationResult opResult = await UpdateClanInfoServer(ct);
                if (opResult == ClanOperationResult.Valid)
                    UpdatePlayerInClanServer(ct, profile, notify).FireAndForget();
            }

            // Contribution moves only on a Valid update with notify set, while the server time
            // minus the local time is under MAX_MINUTES_TO_CHANGE_CONTRIB minutes. The repeat
            // update passes no notify flag, so it cannot transfer a second time.
            if(response == ClanOperationResult.Valid && notify && (profile.GetServerTime() - DateTime.Now).TotalMinutes <MAX_MINUTES_TO_CHANGE_CONTRIB) {
                Clan.TransferClanContribution(profile);//from that player profile and notify others as well that clan has increased its score
                UpdatePlayerInClanServer(ct, profile).FireAndForget();
                profile.ShowClanContributionChangeMessage();
            }
        }

        void UpdateClanInfo(ClanComponent sender, Clan clan) {
            // Both calls are started without waiting. The check-in claim here passes 0, unlike the
            // 1 used after a successful check-in.
            UpdateClanInfoServer().FireAndForget();

            ClaimCheckInServer(World.CancellationToken, 0).FireAndForget();
        }

        void UpdatePendingRequest(ClanComponent sender, Clan clan) {
            // Pending requests are fetched only for approval-based clans, and at most once every
            // five minutes per component, using NextPendingRequestRefresh as the gate.
            if (clan?.Membership == ClanMembership.OwnerApproved && DateTime.Now > NextPendingRequestRefresh) {
                GetPendingRequests(World.CancellationToken, clan.Id, null).FireAndForget();
                NextPendingRequestRefresh = DateTime.Now.AddMinutes(5);
            }
        }

        public static CustomProperties GetClanLeaderboardCustomProperties(Clan clan, bool include_id = true) {
            CustomProperties properties = new CustomProperties();
            // Callers that key entries by clan id themselves can leave the id out of the
            // properties.
            if (include_id) {
                properties.Add(ID_PROPNAME, clan.Id);
            }

            properties.Add(NAME_PROPNAME, clan.Name);
            properties.Add(ALIAS_PROPNAME, clan.GetClanAlias());
            properties.Add(MEMBER_SIZE_PROPNAME, clan.MemberCount);
            properties.Add(CLAN_LEVEL_PROPNAME, clan.GetClanLevel());

            return properties;
        }

        public string GetBattleRatingLeaderboardId() {
            string key = ClanBattleRatingLeaderboardId;
            if (World.IsDev())
                key += dev_key;

            return key;
        }

        async Task UpdateBattleRatingInClanServer(CustomProperties customProperties) {
            // Tries up to MAX_RETRY_BATTLE_RATING times, returning after the first call that does
            // not throw. Cancellation and other errors wait five seconds and retry. An
            // unprocessable_entity error stops at once, without logging.
            for (int i = 0; i < MAX_RETRY_BATTLE_RATING; ++i) {
                try {
                    RefreshBattleRatingInClanServer(0);
                    return;
                }
                catch (OperationCanceledException) {

                }
                catch (Exception e) {
                    if (e is WebApiException && ((WebApiException)e).ErrorCode == "unprocessable_entity")
                        return;
                    Logger.LogException(e, "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\Clan\\GameClanComponent.cs", "UpdateBattleRatingInClanServer", 1296);
                }

                await Task.Delay(5000);
            }
        }
    }
}
