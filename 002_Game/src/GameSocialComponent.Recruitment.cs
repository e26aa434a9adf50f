/*
 * Refreshes cached friend profiles and validates recruitment codes. GetExtraInfoAsync sends every
 * credential pending in SocialData.CredentialsToUpdate as one batch, turns each returned entry
 * into an ExtraSocialData, pushes it into the matching SocialData entries and drops that
 * credential from the pending set. The recruitment methods wrap remote requests: validation runs a
 * chain of checks against the caller's profile and an alias search, while the reward and progress
 * calls report to the recruiter. Each wrapper turns cancellation into a timeout status and hands
 * the response to an optional callback.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Communications;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	public partial class GameSocialComponent : SocialRequestComponent, IFastAccess
	{
		/// <summary>
		/// Completes with Success at once when nothing is pending; otherwise the status comes from
		/// the server response. The callback receives the same object that is returned, after
		/// cancellation has become a timeout and any other exception has become Failure.
		/// </summary>
		public async Task<UserInterfaceRequestResponse> GetExtraInfoAsync(CancellationToken ct, Action<ExtraInfoResponse> callback = null)
		{
			ExtraInfoResponse asyncRes = new ExtraInfoResponse();
			
			try
			{
				if (SocialData.CredentialsToUpdate.Count == 0)
				{
					asyncRes.Status = UserInterfaceRequestResponse.RequestStatus.Success;
				}
				else
				{
					// Credentials are joined with commas, so three pending ids go out as the
					// single string "a,b,c".
					var creds = string.Join(",", SocialData.CredentialsToUpdate.ToArray());
					
					var res = await GetExtraInfoRequest(ct, creds);
					
					asyncRes = res;
				
					if (asyncRes.Status == UserInterfaceRequestResponse.RequestStatus.Success
						&& !string.IsNullOrEmpty(asyncRes.ExtraInfo))
					{
						// JArray.Parse throws on text that is not a JSON array, and the general
						// catch below turns that into Failure.
						var fullData = JArray.Parse(asyncRes.ExtraInfo);
                        if (fullData != null)
                        {
                            // Evaluated once per batch; it decides whether the developer-flag
                            // comparison at the end of each entry runs.
                            bool fedDevUpdateStatus = GameCrmComponent.FriendsDevCheck(this);

                            foreach (var info in fullData)
						    {
							    // Entries without a _dhc.snapshot object are skipped and stay in
							    // CredentialsToUpdate, so the next call asks for them again.
							    if (info.HasValues && info["_dhc"] != null && info["_dhc"]["snapshot"] != null)
							    {
								    var item = info["_dhc"]["snapshot"].ToObject<ExtraSocialData>();
							
								    // Get ArenaScore from ArenaDefense and MobaScore from mobaProfile in response
    							    if (info["_dhc"]["ArenaDefense"] != null && info["_dhc"]["ArenaDefense"]["ArenaScore"] != null)
							        {
								        int apiArenaData;
								        // TryParse writes 0 on failure, so a present but
								        // non-numeric score overwrites the snapshot's value with
								        // 0, while an absent key keeps the snapshot's value.
								        int.TryParse(info["_dhc"]["ArenaDefense"]["ArenaScore"].ToString(), out apiArenaData);
                                        item.ArenaScore = apiArenaData;
                                    }
								    if (info["_dhc"]["mobaProfile"] != null && info["_dhc"]["mobaProfile"]["EloScore"] != null)
								    {
									    int apiMobaData;
									    int.TryParse(info["_dhc"]["mobaProfile"]["EloScore"].ToString(),out apiMobaData);
									    item.MobaScore = apiMobaData;
								    }
								    // Ranks are looked up under the enum member names Arena and
								    // Moba, and only a positive parsed rank replaces the
								    // snapshot's value; 0 or unparsable text leaves it unchanged.
								    var eventInfo = info["_dhc"]?["snapshot"]?["EventLastKnownRank"];
                                    int rank;
								    if (int.TryParse(eventInfo?[Enum.GetName(typeof(PlayerProfileComponent.EventType), PlayerProfileComponent.EventType.Arena)]?.ToString(), out rank)
                                        && rank > 0)
                                    {
                                        item.ArenaRank = rank;
                                    }
                                    if (int.TryParse(eventInfo?[Enum.GetName(typeof(PlayerProfileComponent.EventType), PlayerProfileComponent.EventType.Moba)]?.ToString(), out rank)
                                        && rank > 0)
                                    {
                                        item.MobaRank = rank;
                                    }
                                    string loadoutDataJsonString = info["_dhc"]["snapshot"]["ChampionLending"]?.ToString() ?? string.Empty;
								    item.ChampionLendingInfo = JsonConvert.DeserializeObject<Game.LoadoutDataSimplified>(loadoutDataJsonString);
								    // A hero definition is built only when the lending data parsed
								    // and names a champion.
								    if (item.ChampionLendingInfo != null &&! string.IsNullOrEmpty(item.ChampionLendingInfo.ChampionID))
    								{
					    			    // The stored Tier is passed minus one, so a lent champion
					    			    // at Tier 3 reaches MakeHeroDef as 2.
					    			    item.ChampionLendingHero = this.World.GetGameDatabase().MakeHeroDef(item.ChampionLendingInfo.ChampionID, item.ChampionLendingInfo.Tier - 1, item.ChampionLendingInfo.Level);
							    	}

    							    DateTime birthdate = DateTime.MinValue;
                                    int age = 0;
                                    string countryCode = "";
								    var birthdateToken = info["birthdate"];
								    if (birthdateToken != null)
								    {
								    	DateTime.TryParse(birthdateToken.ToString(), out birthdate);
                                        // Server time is fetched again for every entry that
                                        // carries a birthdate, so a batch with n such entries
                                        // makes n awaits.
                                        DateTime serverTime = await this.World.GetServerTime(ct);
                                        age = serverTime.Year - birthdate.Year;
                                        // Age counts whole years at server time: born in June of
                                        // year Y and checked in March of Y+14 first gives 14, then
                                        // drops to 13 because that year's birthday has not come
                                        // yet.
                                        if (serverTime.Date < birthdate.Date.AddYears(age)) age--;
								    }
								    var token = info["country"];
								    if (token != null)
								    {
                                        countryCode = token.ToString();
								    }
								    // The legal check runs only when both country and birthdate
								    // are present. Without CRMLegalData the entry counts as
								    // unrestricted, while a missing field marks it restricted.
								    if (token != null && birthdateToken != null)
								    {
                                        item.IsUnderCOPPA_GDPRRestriction = this.World.CRMLegalData?.IsRestricted(age, countryCode) ?? false;
                                    }
								    else
                                    {
                                        item.IsUnderCOPPA_GDPRRestriction = true;
                                    }

                                    int privateChat;
                                    if (int.TryParse(info["_dhc"]["ArenaDefense"]?["IsArenaUnlock"]?.ToString(), out privateChat))
                                    {
                                        // Private chat needs IsArenaUnlock equal to 1 and a level
                                        // above 3, so level 3 with the flag set stays locked; a
                                        // missing or unparsable flag locks it.
                                        item.isPrivateChatUnlocked = privateChat == 1 && item.Level > 3;
                                    }
                                    else { item.isPrivateChatUnlocked = false; }
						
                                    // This needs to stay synchronous => All data should be assigned to 
                                    // specific Social objects at the same time!				
								    SocialData.ForEach(x =>
								    {
									    // Every cached entry with this FedId is updated, so
									    // duplicates in SocialData all receive the same data.
									    if (x.FedId == item.FedId)
									    {
                                            x.UpdateData(item);
                                        }
								    });
						
                                    // Removing the credential marks it as fetched. An exception
                                    // earlier in the loop ends the whole batch: that credential
                                    // and the later ones stay pending, while entries already
                                    // processed stay applied.
                                    SocialData.CredentialsToUpdate.Remove(item.FedId);

                                    if (fedDevUpdateStatus)
                                    {
                                        // The flag counts as set only for the exact string yes.
                                        // When it differs from this world's IsDev state and the
                                        // profile is a friend, the friendship is deleted.
                                        var devCheck = info?["_dhc"]?["matchers"]?["isDevelopper"]?.ToString() == "yes";
                                        if (this.World.IsDev() != devCheck && this.IsFriend(item.FedId))
                                        {
                                            this.DeleteFriend(item.FedId, "friend");
                                        }
                                    }
                                }
						    }
                        }
					}
				}
			}
			catch (OperationCanceledException)
			{
				// asyncRes may already hold the server response here, so the timeout is recorded
				// on it while entries processed before the cancellation remain applied.
				asyncRes.SetTimeout();
			}
			catch (Exception ex)
			{
				asyncRes.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}

			callback?.Invoke(asyncRes);

			return asyncRes;
		}

		/// <summary>
		/// Returns false without posting when no messaging session is found. A null extraData gets
		/// a fresh dictionary, and the type and achievmentId keys are written into it, replacing
		/// any caller values under those keys, before it is sent to the recruiter as a private
		/// message. World.CancellationToken is checked after each await.
		/// </summary>
		public async Task<bool> StartReceivingRecruitmentRewardRequest(CancellationToken ct, string achievmentId, string recruiterCredential, Dictionary<string, string> extraData = null)
		{
			bool privateRequestSuccess = false;
			var messagingSession = await this.World.Messaging.GetUserComponentAsync<MessagingSessionComponent>(this.FedId, this.World.CancellationToken);
			this.World.CancellationToken.ThrowIfCancellationRequested();
			if (messagingSession != null)
			{
				if (extraData == null) extraData = new Dictionary<string, string>();
				extraData["type"] = "RecruitementProgress";
				extraData["achievmentId"] = achievmentId;
				privateRequestSuccess = await messagingSession.GetTransport(MessagingTransportType.PubNub).PostMessage(recruiterCredential, "", true, false, default, null, false, false, extraData, this.World.CancellationToken);
				this.World.CancellationToken.ThrowIfCancellationRequested();
			}
			return privateRequestSuccess;
		}

        /// <summary>
        /// The response starts as Failure, so a cancellation records a timeout on a failed
        /// response. Only cancellation is caught; other exceptions escape before the callback runs.
        /// The alias comes from the profile component and may be null.
        /// </summary>
        public async Task GetRecruitmentCodeValidationRequest(CancellationToken ct, string recruitmentCode, Action<ValidateRecruitmentCodeResponse> callback = null)
        {
            ValidateRecruitmentCodeResponse asyncRes = new ValidateRecruitmentCodeResponse();            
            asyncRes.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            try
            {
                var res = await ValidateRecruitmentCodeRequest(World.CancellationToken, FedId, World.GetProfileComponent()?.Alias, recruitmentCode);


                asyncRes = res;
            }
            catch (OperationCanceledException)
            {
                asyncRes.SetTimeout();
            }

            callback?.Invoke(asyncRes);
                      
        }

        [Remote]
        public async Task<ValidateRecruitmentCodeResponse> ValidateRecruitmentCodeRequest(CancellationToken ct, Ixtarex.OnlinePlatform.Credential currentCredential, string currentAlias, string code)
        {
            // When ShouldInvoke is set, the call is forwarded with the same arguments and its
            // result is returned as is; the checks below run only on the side that executes the
            // request.
            var remoteRequest = this.RemoteRequest(nameof(ValidateRecruitmentCodeRequest));
            if (remoteRequest.ShouldInvoke)
            {
                return (ValidateRecruitmentCodeResponse)await remoteRequest.InvokeAsync(ct, currentCredential, currentAlias, code);
            }

            var retVal = new ValidateRecruitmentCodeResponse();
            retVal.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

            // Checks run in order and the first failure wins: own alias, missing or legally
            // restricted profile, a recruiter already recorded, then the alias search. A code
            // equal to the caller's alias ends with FAILED_SELF_CODE.
            if (code.CompareTo(currentAlias) == 0)
            {
                retVal.errCode = ValidateRecruitmentCodeResponse.ERROR_CODE.FAILED_SELF_CODE;
                retVal.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

                return retVal;
            }

            var playerProfileComponent = this.World.Profile.GetUserComponent<PlayerProfileComponent>(currentCredential);
            if (playerProfileComponent == null || playerProfileComponent.IsUnderLegalRestrictions)
            {
                retVal.errCode = ValidateRecruitmentCodeResponse.ERROR_CODE.OTHER;
                retVal.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

                return retVal;
            }

            if (playerProfileComponent.RecruiterCredential != null)
            {
                // A profile that already has a recruiter yields VALIDATED, which is still returned
                // with Failure status.
                retVal.errCode = ValidateRecruitmentCodeResponse.ERROR_CODE.VALIDATED;
                retVal.Status = UserInterfaceRequestResponse.RequestStatus.Failure;

                return retVal;
            }

            List<ExtraSocialData> crosspromoResultingList;
            try
            {
                crosspromoResultingList = null;

                // Up to 10 alias matches are fetched. Any whose Alias differs from the lower-cased
                // code, or whose credential contains ghost, are then removed. Exactly one must
                // remain, so two exact matches give CODE_NOT_EXIST just as no match does.
                crosspromoResultingList = await this.GetFriendsByAliasMatcher(ct, code, 10);

                crosspromoResultingList?.RemoveAll(x => x.Alias != code.ToLower() || x.Credential.Contains("ghost"));
                
                if (crosspromoResultingList == null || crosspromoResultingList.Count != 1)
                {
                    retVal.errCode = ValidateRecruitmentCodeResponse.ERROR_CODE.CODE_NOT_EXIST;
                    retVal.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    return retVal;
                }
                else if (crosspromoResultingList?.FirstOrDefault()?.Level < 10)
                {
                    retVal.errCode = ValidateRecruitmentCodeResponse.ERROR_CODE.LOW_LEVEL;
                    retVal.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    return retVal;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the search, cancellation included, becomes OTHER instead of
                // propagating.
                retVal.errCode = ValidateRecruitmentCodeResponse.ERROR_CODE.OTHER;
                retVal.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                return retVal;
            }
            
            // On success, the single remaining match supplies the recruiter's FedId and Name.
            retVal.credentialRecruiter = crosspromoResultingList?.FirstOrDefault()?.FedId;
            retVal.recruiterName = crosspromoResultingList?.FirstOrDefault()?.Name;
            retVal.Status = UserInterfaceRequestResponse.RequestStatus.Success;

            return retVal;
        }

        /// <summary>
        /// Follows the validation wrapper's pattern: Failure until the request returns,
        /// cancellation turned into a timeout, and other exceptions escaping without the callback
        /// being invoked.
        /// </summary>
        public async Task GiveRecruitmentReward(CancellationToken ct, Ixtarex.OnlinePlatform.Credential recruiterCredential, string recruiterName, Action<UserInterfaceRequestResponse> callback = null)
        {
            UserInterfaceRequestResponse asyncRes = new UserInterfaceRequestResponse();
            asyncRes.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            try
            {
                var res = await GiveRecruitmentRewardRequest(World.CancellationToken, FedId, recruiterCredential, recruiterName);
                asyncRes = res;
            }
            catch (OperationCanceledException)
            {
                asyncRes.SetTimeout();
            }

            callback?.Invoke(asyncRes);
        }

    }
}
