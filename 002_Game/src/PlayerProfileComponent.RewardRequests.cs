/*
 * Handles player profile requests for daily login calendar rewards, champion fusion and
 * ad-replacement rewards. Each request method first asks RemoteRequest whether to forward the call
 * and, if so, returns the remote result unchanged. Otherwise it changes profile state locally and
 * saves it through PostTransaction. The callback wrappers turn cancellation into a timeout result.
 * CheckTimeLimitedCalendarAvailability calls GetAllNextDailyLoginRewardRequest only when an
 * enabled calendar has not been claimed on the current server date.
 */
using System;
using System.Runtime;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Game.Tracking;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent
    {
        /// <summary>
        /// Claims the next daily login reward for every active time-limited calendar event and
        /// collects the ids of the events whose claim succeeded.
        /// </summary>
        public async Task<CalendarResult> GetAllNextDailyLoginRewardRequest(CancellationToken ct)
        {
            RemoteRequestContext remoteCall = this.RemoteRequest();
            if (remoteCall.ShouldInvoke)
            {
                return (CalendarResult)await remoteCall.InvokeAsync(ct);
            }

            var resultData = new CalendarResult();
            bool succeeded = false;
            this.CheckNewUserCalendar();
            var tleList = GetActiveTLE<TimeLimitedCalendarEvent>();
            if (tleList != null)
            {
                GameCrmComponent gameCRM = await (World.CRM?.GetUserComponentAsync<GameCrmComponent>(FedId, ct));
                foreach (TimeLimitedCalendarEvent tle in tleList)
                {
                    bool eventSucceeded = false;

                    // Comparing with true means a missing CRM or CRM component counts as enabled,
                    // so the reward is still attempted.
                    if (gameCRM?.IsCalendarDisable(tle.CalendarID) != true)
                    {
                        eventSucceeded = GetNextDailyLoginReward(tle);
                    }
                    if (eventSucceeded == true)
                    {
                        resultData.resultList.Add(tle.Id);
                    }

                    // Status turns to Failure only if no event succeeded. For example, results
                    // false, true, false leave Status untouched and put one id in resultList.
                    succeeded |= eventSucceeded;
                }
            }

            // This also covers a null or empty event list, where the loop never runs.
            if (!succeeded)
            {
                resultData.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            // The transaction is posted on failure as well as on success.
            await PostTransaction(ct);

            return resultData;
        }

        /// <summary>
        /// Status is preset to Failure, so an unfinished tutorial or no claimable calendar reports
        /// Failure. Only OperationCanceledException is caught; any other exception skips the
        /// callback.
        /// </summary>
        public async Task CheckTimeLimitedCalendarAvailability(CancellationToken ct, Action<CalendarResult> callback)
        {
            var resultData = new CalendarResult();
            try
            {
                resultData.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                bool isAvailable = false;
                if (FinishedTutorial)
                {
                    var tleList = GetActiveTLE<TimeLimitedCalendarEvent>();
                    if (tleList != null)
                    {
                        GameCrmComponent gameCRM = await (World.CRM?.GetUserComponentAsync<GameCrmComponent>(FedId, ct));
                        foreach (TimeLimitedCalendarEvent tle in tleList)
                        {
                            if (gameCRM?.IsCalendarDisable(tle.CalendarID) != true)
                            {
                                var serverTime = World.GetWorldServerTime();
                                // An event is claimable with no DailyLogin entry or a last claim
                                // before today's date. A claim yesterday at 23:59 is earlier than
                                // today's 00:00 and qualifies; a claim earlier today does not.
                                if (!DailyLogin.ContainsKey(tle.Id) || DailyLogin[tle.Id].LastDailyLoginReward < serverTime.Date)
                                {
                                    isAvailable = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (isAvailable)
                {
                    // The claim result replaces the preset Failure result entirely.
                    resultData = await GetAllNextDailyLoginRewardRequest(ct);
                }
            }
            catch (OperationCanceledException)
            {
                resultData.SetTimeout();
            }
            callback?.Invoke(resultData);
        }

        #region Champion Fusion

        /// <summary>
        /// Order after validation is: give the reward, raise OnSummonChampion, spend the recipe's
        /// currency, remove the material heroes, then save.
        /// </summary>
        public async Task<FusionUserInterfaceRequestResponse> FusionRequest(string fusionId, List<int> materialUniqueIds)
        {
            RemoteRequestContext remoteCall= this.RemoteRequest();
            // Not queueable is set before ShouldInvoke is read, so it applies to the forwarded
            // call.
            remoteCall.Queueable = false;
            if (remoteCall.ShouldInvoke)
            {
                return (FusionUserInterfaceRequestResponse)await remoteCall.InvokeAsync(fusionId, materialUniqueIds);
            }

            var responseResult = new FusionUserInterfaceRequestResponse();
            // Find returns null when no recipe has this id, and that null is passed on to
            // ValidateFusion.
            FusionCombinationData currentFusion = World.GetGlobalComponent<FusionComponent>().FusionRecipes.Find(x => x.FusionId == fusionId);
            
            // ValidateFusion fills this list with the material heroes, and those heroes are
            // removed after the reward is given.
            List<HeroDef> fusionHeroMaterials = new List<HeroDef>();
            
            // Validate the requested fusion using the crafting recipe
            // and materials provided.
            responseResult.SubStatus = ValidateFusion(currentFusion, materialUniqueIds, fusionHeroMaterials);
            
            // If the fusion request turns out to be invalid, return early with
            // the proper error message
            if (responseResult.SubStatus != FusionResultStatus.Success)
            {
                return responseResult;
            }
            
            //Give Reward
            HeroReward fRes = currentFusion.HeroRewards.FirstOrDefault();
            // Only the first hero reward of the recipe is given. OnSummonChampion receives the
            // same object.
            fRes.Give(this);
            OnSummonChampion?.Invoke(this, fRes);

            // Spend Currency
            SpendCurrency(currentFusion.CurrencyIdCRM(this), 
            currentFusion.CostAmountCRM(this), SpendAction.FUSION, Screen.SUMMON_FUSION, currentFusion.HeroId);
            
            // Remove Heroes from Materials Inventory
            foreach (var hero in fusionHeroMaterials)
            {
                RemoveHero(hero);
            }
            
            // Save the Transaction
            await PostTransaction(CancellationToken);

            // At this point, all operations succeeded without exceptions thrown
            // and no inventory conditions were rejected
            responseResult.SubStatus = FusionResultStatus.Success;
            responseResult.Reward = fRes;

            // Return a Success response
            return responseResult;
        }

        /// <summary>
        /// Call from Client
        /// </summary>
        public async Task FusionRequest(string fusionId, List<int> materialUniqueIds, CancellationToken ct, Action<FusionUserInterfaceRequestResponse> callback)
        {
            // Client entry point. Other exceptions become SubStatus Exception instead of
            // propagating, so the callback still runs.
            var result = new FusionUserInterfaceRequestResponse();
            try
            {
                result = await FusionRequest(fusionId, materialUniqueIds);
            }
            catch (OperationCanceledException)
            {
                result.SetTimeout();
            }
            catch (Exception)
            {
                result.SubStatus = FusionResultStatus.Exception;
            }

            // emit a SUCCESS message to all the players if they get a 5 star champion
            ct.ThrowIfCancellationRequested();
            if (result.Status == UserInterfaceRequestResponse.RequestStatus.Success)
            {
                if (result.Reward.DisplayStar == 5)
                {
                    #pragma warning disable 4014
                    ((GameSocialManager)World.Social)?.BroadcastMessage(FedId, string.Format("[ChampionFusion={0}]", result.Reward.Id));
                    #pragma warning restore 4014
                }
            }

            callback?.Invoke(result);
        }
        #endregion

        #region Ads Replacement
        /// <summary>
        /// When the ads component cannot be obtained, the callback still runs with a status that
        /// separates a missing CRM from a missing ads component.
        /// </summary>
        public async Task ShowIncentivizedAd(string location, Action<GameAdsComponent.AdsRequestResponse> callback, int? index)
        {
            // Uses the level's cancellation token rather than a caller-supplied one.
            GameAdsComponent adsComponent = await (World.CRM?.GetUserComponentAsync<GameAdsComponent>(FedId, World.LevelCancellationToken));
            if (adsComponent != null)
            {
                await adsComponent.ShowIncentivized(location, callback, index);
            }
            else
            {
                GameAdsComponent.AdRequestStatus status = World.CRM == null
                    ? GameAdsComponent.AdRequestStatus.CrmComponentNotInitialised
                    : GameAdsComponent.AdRequestStatus.AdsComponentNotInitialised;
                callback?.Invoke(new GameAdsComponent.AdsRequestResponse(status, 0));
            }
        }

        /// <summary>
        /// Doubles rewards earned in adventure
        /// </summary>
        public async Task<AdsReplacementResponse> AdsReplacementDoubleRewardsRequest(CancellationToken ct)
        {
            AdsReplacementResponse response = new AdsReplacementResponse();

            RemoteRequestContext remoteCall = this.RemoteRequest();
            if (remoteCall.ShouldInvoke)
            {
                return (AdsReplacementResponse)await remoteCall.InvokeAsync(ct);
            }

            // A counter of zero or less fails at once, without granting rewards or saving.
            if (AdsReplacementUserDetails.DoubleRewards.Counter <= 0)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                return response;
            }

            //Give double rewards
            List<LevelRewardData> rewards = World.GetGlobalComponent<MissionComponent>().Rewards;
            if (rewards != null)
            {
                foreach (LevelRewardData levelReward in rewards)
                {
                    // Each reward with a positive amount that allows multiplication is granted
                    // once more, tagged as an adventure double-rewards income source.
                    if (levelReward.Amount > 0 && levelReward.CanBeMultipliedByAdsReplacement())
                    {
                        levelReward.Source = (TrackingSource)Tracking.IncomeSource.ADVENTURE_DOUBLE_REWARDS;
                        levelReward.Give(this);
                    }
                }
            }

            // update the Request Response and Save User Data
            AdsReplacementUserDetails.DoubleRewards.Counter--;
            response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            await PostTransaction(ct, true);
            return response;
        }
        #endregion
    }
}
