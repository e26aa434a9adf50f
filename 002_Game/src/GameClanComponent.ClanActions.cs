/*
 * Runs the component's private clan operations: searching clans, applying clan settings, fetching
 * a clan by id, kicking a member and inviting a player. Each one builds a
 * ClanOperationRequestResponse, awaits the inherited clan calls and maps their results into
 * GameClanOperationResult. It then hands the response to the optional callback. A cancelled token
 * ends in SetTimeout on the response before the callback runs. Edits and kicks also raise
 * GuildInteractionEvent with a snapshot of the current Clan, and invites record the invitee in
 * SentPendingRequests so that a repeat invite is caught locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using ClanMember = Ixtarex.OnlinePlatform.ClanMember;
using CustomProperties = Ixtarex.OnlinePlatform.CustomProperties;
using SocialRequestObject = Ixtarex.OnlinePlatform.SocialRequestObject;
using Game;
using Game.Tracking;

namespace Game
{
    public partial class GameClanComponent : ClanComponent, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Results come back only through the callback, so the returned Task only tells callers
        /// when the work and the callback have finished.
        /// </summary>
        private async Task GetClanListInternalAsync(ClanSearchData filter, CancellationToken ct, Action<ClanOperationRequestResponse> callback)
        {
            var response = new ClanOperationRequestResponse();
            try
            {
                var loadingInfo = new { Title = World.Localization.FormatString("menu.LoadingTxt"), Message = World.Localization.FormatString("menu.LoadingMsg"), Blocking = true, Icon = "", Extra = "" };

                // A keyword-only search passes int.MinValue and a null location. Otherwise
                // trophies and level are summed: 1200 and 30 give 1230, and zero for both gives
                // int.MinValue. Location 0 gives null, while 5 gives "5".
                List<Clan> resultClanList = await SearchClans(ct, GetCategory(), filter.Keyword,
                    filter.KeywordOnly ? int.MinValue : (filter.TrophiesRequirement > 0 || filter.LevelRequirement > 0 ? filter.TrophiesRequirement + filter.LevelRequirement : int.MinValue)
                    , filter.KeywordOnly ? null : (filter.Location > 0 ? filter.Location.ToString() : null)
                    , int.MinValue);
                // Checking after the await sends a cancel that arrived during the search to the
                // timeout handler before any cached list is touched.
                ct.ThrowIfCancellationRequested();

                // Outside keyword-only searches, clans above their member limit are dropped: 30 of
                // 30 is kept, 31 of 30 is removed.
                if (!filter.KeywordOnly)
                    resultClanList = resultClanList.Where(I => I.GetMembersCount() <= I.GetMembersLimit()).ToList();

                resultClanList.ForEach(x =>
                {
                    // Every returned clan is stamped with this component's category before it is
                    // stored.
                    x.Category = GetCategory();
                });

                // Keyword-only and filtered searches each have their own cached list, chosen by
                // the flag. It is cleared and refilled in place, so the list object stays the
                // same.
                var clanRef = GetSearchedClanList(filter.KeywordOnly);
                clanRef.Clear();
                clanRef.AddRange(resultClanList);

                response.ClanOperationResult = GameClanOperationResult.Success;
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            // The callback runs at most once per call and may be null.
            if (callback != null)
                callback(response);
        }

        /// <summary>
        /// Applies the given settings to the clan through UpdateClan. On success it reports an edit
        /// event and may accept pending join requests.
        /// </summary>
        private async Task CreateClanInternalAsync(ClanCreationData updateClan, Action<ClanOperationRequestResponse> callback, CancellationToken ct)
        {
            var response = new ClanOperationRequestResponse();

            try
            {
                // When the clan cannot be edited the callback receives Failed and the method
                // returns without any network call.
                if(CanEditClan())
                {
                    object msgObj;
                    // The message of the day is optional; if it is absent or null, motd ends up
                    // null and the profanity check is skipped.
                    updateClan.CustomProperties.TryGetValue(MESSAGE_OF_THE_DAY_PROPNAME, out msgObj);
                    var motd = msgObj != null ? msgObj.ToString() : null;

                    var myProfile = PlayerProfileSceneExtension.GetProfileComponent(World);
                    // A profile under legal restrictions gets ChildrenRestriction before any
                    // profanity check or update call is made.
                    if(myProfile.IsUnderLegalRestrictions)
                    {
                        response.ClanOperationResult = GameClanOperationResult.ChildrenRestriction;
                        if(callback != null)
                        {
                            callback(response);
                        }
                        return;
                    }
                    else
                    {
                        if(!string.IsNullOrEmpty(motd))
                        {
                            // Only a non-empty message is checked. A non-OK status and its error
                            // message are copied onto the response, and the method returns without
                            // updating the clan.
                            var motdCheck = await CheckForProfanities(motd, ct);
                            if(motdCheck.Status != UserInterfaceRequestResponse.RequestStatus.OK)
                            {
                                response.Status = motdCheck.Status;
                                response.ErrorMessage = motdCheck.ErrorMessage;
                                if(callback != null)
                                {
                                    callback(response);
                                }
                                return;
                            }
                        }

                        // A null Description is sent as an empty string. The full CustomProperties
                        // dictionary is passed through as given.
                        var result = await UpdateClan(ct,
                            null,
                            updateClan.Description ?? string.Empty,
                            -1,
                            updateClan.Membership,
                            updateClan.Avatar,
                            int.MinValue, int.MinValue, "", updateClan.CustomProperties);

                        // ToGameResult converts the platform result into the game's own result
                        // enum.
                        response.ClanOperationResult = ToGameResult(result);

                        if (response.ClanOperationResult == GameClanOperationResult.Success)
                        {
                            // Get falls back to an empty string, and the trailing ?? covers a
                            // stored null, so TryParse below never receives null.
                            string battleRating = updateClan.CustomProperties.Get<string>(MIN_BATTLE_RATING_PROPNAME, string.Empty) ?? string.Empty;
                            string requiredLevel = updateClan.CustomProperties.Get<string>(MIN_LEVEL_PROPNAME, string.Empty) ?? string.Empty;
                            GuildInteractionArgs args = new GuildInteractionArgs()
                            {
                                GuildAction = GuildAction.EDIT,
                                GuildMembers = Clan.Members.Count,
                                GuildXpEarned = 0,
                                GuildXpSpent = 0,
                                GuildLevel = Clan.GetClanLevel(),
                                BattleRating = Clan.GetClanBattleRating(),
                                CurrentXP = Clan.GetClanGuildBankMoney(),
                                GuildName = Clan.Name,
                                GuildTag = Clan.GetClanAlias(),
                                IsPrivate = Clan.Membership == ClanMembership.OwnerApproved
                            };
                            // A value that does not parse leaves the field at 0: "1500" gives
                            // 1500, while "" or "abc" gives 0.
                            int.TryParse(battleRating, out args.MinBREdited);
                            int.TryParse(requiredLevel, out args.MinLevelPlayerEdited);
                            // The rank defaults to LEADER, so any rank other than Leader, Member
                            // or Officer is reported as LEADER.
                            GuildRank r = GuildRank.LEADER;
                            if (Clan.Me.GetRank() == ClanHierarchy.Leader) { r = GuildRank.LEADER; } else if (Clan.Me.GetRank() == ClanHierarchy.Member) { r = GuildRank.MEMBER; } else if (Clan.Me.GetRank() == ClanHierarchy.Officer) { r = GuildRank.OFFICER; } args.rank = r;
                            // The event arguments are read from Clan after the update, so they
                            // reflect the clan's state at that moment.
                            GuildInteractionEvent?.Invoke(this, args);

                            // Once the clan is no longer owner-approved, each pending join request
                            // is accepted in turn. Each acceptance is awaited before the next one
                            // starts.
                            if (!args.IsPrivate)
                            {
                                foreach (var socialRequest in PendingRequests)
                                {
                                    await AcceptRequestAsync(ct, socialRequest.RequestData.Id);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This Failed branch reports to the callback and returns at once; no profanity
                    // check or update is attempted.
                    response.ClanOperationResult = GameClanOperationResult.Failed;
                    if(callback != null)
                    {
                        callback(response);
                    }
                    return;
                }
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            if (callback != null)
                callback(response);
        }
        /// <summary>
        /// Fetches a clan by id and reports only the mapped operation result through the callback.
        /// </summary>
        private async Task GetClanInternalAsync(string clanId, CancellationToken ct, Action<ClanOperationRequestResponse> callback)
        {
            var response = new ClanOperationRequestResponse();
            try
            {
                var loadingInfo = new { Title = World.Localization.FormatString("menu.LoadingTxt"), Message = World.Localization.FormatString("menu.LoadingMsg"), Blocking = true, Icon = "", Extra = "" };

                var getResult = await GetClan(ct, clanId);
                // A cancel that arrived while GetClan was running is turned into a timeout
                // response here.
                ct.ThrowIfCancellationRequested();
                response.ClanOperationResult = ToGameResult(getResult.Result);

                if (getResult.Result == ClanOperationResult.Success)
                {
                    var clan = getResult.Clan;
                }
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            if (callback != null)
                callback(response);
        }

        /// <summary>
        /// Removes a member by credential. On success it posts a chat member event and raises a
        /// KICK interaction event.
        /// </summary>
        private async Task KickMemberInternalAsync(ClanMember member, CancellationToken ct, Action<ClanOperationRequestResponse> callback)
        {
            var response = new ClanOperationRequestResponse();
            try
            {
                // KickMember already yields a GameClanOperationResult, so no mapping step is
                // needed here.
                response.ClanOperationResult = await KickMember(ct, member.Credential);
                if (response.ClanOperationResult == GameClanOperationResult.Success)
                {
                    // The chat event carries the clan name, or an empty string if there is no
                    // Clan. It also carries the kicked member's id and name and the local player
                    // name, which is null when World.Profile is null.
                    await SentMemberEventMessage(ClanChatMemberEvent.guild_kicked_chat, Clan?.Name ?? "", (string)member.FedId, member.Name, World.Profile?.GetUserComponent<PlayerProfileComponent>().PlayerName);
                    GuildInteractionArgs args = new GuildInteractionArgs()
                    {
                        GuildAction = GuildAction.KICK,
                        GuildMembers = Clan.Members.Count,
                        GuildXpEarned = 0,
                        GuildXpSpent = 0,
                        GuildLevel = Clan.GetClanLevel(),
                        BattleRating = Clan.GetClanBattleRating(),
                        CurrentXP = Clan.GetClanGuildBankMoney(),
                        GuildName = Clan.Name,
                        GuildTag = Clan.GetClanAlias(),
                        IsPrivate = Clan.Membership == ClanMembership.OwnerApproved
                    };
                    GuildRank r = GuildRank.LEADER;
                    // This uses the same rank mapping as the edit path: unmatched ranks stay
                    // LEADER.
                    if (Clan.Me.GetRank() == ClanHierarchy.Leader) { r = GuildRank.LEADER; } else if (Clan.Me.GetRank() == ClanHierarchy.Member) { r = GuildRank.MEMBER; } else if (Clan.Me.GetRank() == ClanHierarchy.Officer) { r = GuildRank.OFFICER; } args.rank = r;
                    GuildInteractionEvent?.Invoke(this, args);
                }
                // Cancellation is checked only after the kick and its notifications. A cancelled
                // token therefore still routes to SetTimeout even when the kick itself succeeded.
                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            if (callback != null)
                callback(response);
        }

        /// <summary>
        /// Sends a clan invite to the player with the given credential, guarded by legal
        /// restrictions, a local duplicate check and CanAcceptRequests.
        /// </summary>
        private async Task InviteMemberInternalAsync(string credential, CancellationToken ct, Action<ClanOperationRequestResponse> callback)
        {
            var response = new ClanOperationRequestResponse();
            try
            {
                // A restricted local profile gets Failed without any lookup or network call.
                if(!PlayerProfileSceneExtension.GetProfileComponent(World).IsUnderLegalRestrictions)
                {
                    // Duplicates are detected only against SentPendingRequests entries whose
                    // ExtraData FedId equals the credential. A match gives AlreadyInvited without
                    // calling the server.
                    if(SentPendingRequests.Find(x => x.ExtraData != null && x.ExtraData.FedId == credential) != null)
                    {
                        response.ClanOperationResult = GameClanOperationResult.AlreadyInvited;
                    }
                    else
                    {
                        // When CanAcceptRequests returns false, nothing is sent and the response
                        // keeps its initial result.
                        if(CanAcceptRequests())
                        {
                            var result = await InviteMember(ct, credential);

                            response.ClanOperationResult = ToGameResult(result);
                            if (response.ClanOperationResult == GameClanOperationResult.Success)
                            {
                                // A minimal local entry holding only the invitee's FedId is
                                // recorded, so a second invite to the same credential stops at the
                                // duplicate check above.
                                SentPendingRequests.Add(new GameSocialRequestObject()
                                {
                                    ExtraData = new ExtraSocialData()
                                    {
                                        FedId = credential
                                    }
                                });
                                // The social component is looked up for this component's own
                                // FedId. It is used to send the invitee a "RefreshFriends"
                                // notification, and that step is skipped when no component is
                                // found.
                                var socialConnectionComponent = await World.Social.GetUserComponentAsync<GameSocialComponent>(this.FedId, ct);

                                if (socialConnectionComponent != null)
                                    await socialConnectionComponent.SendNotificationRequest(ct, credential, "RefreshFriends");
                            }
                            // As in the kick path, this cancellation check comes after the invite
                            // and notification have already been awaited.
                            ct.ThrowIfCancellationRequested();
                        }
                    }
                }
                else
                {
                    response.ClanOperationResult = GameClanOperationResult.Failed;
                }
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout();
            }
            catch (Exception)
            {
            }
            if (callback != null)
                callback(response);
        }
    }
}
