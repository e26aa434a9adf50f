/*
 * Connects the engine's ad events to the game: it tracks ad availability per location, shows
 * rewarded (incentivized) videos under timeouts, and on the server turns ad reward diffs into
 * profile changes. On clients OnStart wires the ad events. OnAdAvailable fills the Ads list, keyed
 * by location without the "enter_section_" prefix, and pushes each state to RefreshStateCallback,
 * while AddPointcut and RefreshAdInfoState ask the CRM component to enter a section.
 * ShowIncentivized starts the video and waits for IncentivizedGotRewardForLocation, which
 * OnAdReward sets. Those waits run under two cancellation sources whose timers the load, view,
 * finish and result handlers restart, drop or cancel. On the server OnRewardReceived applies each
 * reward item, raises capping, posts the profile and notifies; SetServerInfo carries the rival
 * index that the Skip_Challenger reward later uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Engine.MBaaS;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// The component runs on both client and server; World.IsServer() in OnStart and OnStop decides
    /// which events it listens to.
    /// </summary>
    [Component("Game Specific/Online/Ads")]
    public class GameAdsComponent : AdsComponent
    {
        // this is the time to wait until the video ad is starting to be shown
        private const int ADS_TIMEOUT_MS = 45000;

        /// <summary>
        /// Carried in AdsRequestResponse.SubStatus; in this class availability updates use None,
        /// and ShowIncentivized reports PointcutDoesNotExist, RewardReceived or Error.
        /// </summary>
        public enum AdRequestStatus
        {
            None = 0,      // no ad request
            Finished,      // after closing the ad
            RewardReceived,// right after receiving the reward from the server
            RewardNotReceived,// interstitial is shown but no reward received signal from server
            PointcutDoesNotExist,
            AdsComponentNotInitialised,
            CrmComponentNotInitialised,
            Error,
            Timeout,       // did not received a response from the server
            RewardTimeout,
            Canceled,
            CappingReached
        }

        /// <summary>
        /// Per-location availability kept in AdInfo.State; None means no availability event has
        /// arrived yet, and AddAdInfo treats such an entry as new and recreates it.
        /// </summary>
        public enum AdState
        {
            None = 0,
            Available,
            NotAvailable,
            CappingReached
        }

        /// <summary>
        /// Response handed to RefreshStateCallback and to ShowIncentivized callbacks; the base
        /// Status always follows the SubStatus that was set last.
        /// </summary>
        public class AdsRequestResponse : UserInterfaceRequestResponse
        {
            private AdState adState;

            private AdRequestStatus subStatus;

            public string Location;

            public AdState AdState {
                get { return adState; }
                set { adState = value; }
            }

            public AdRequestStatus SubStatus {
                get { return subStatus; }
                set {
                    subStatus = value;
                    // Finished and RewardReceived map to OK, and Timeout and Error map to Error.
                    // Every other value, including Canceled and CappingReached, maps to
                    // WorkInProgress. A new status that should end a request with OK or Error has
                    // to be added here.
                    this.Status = subStatus == AdRequestStatus.Finished || subStatus == AdRequestStatus.RewardReceived
                        ? UserInterfaceRequestResponse.RequestStatus.OK : subStatus == AdRequestStatus.Timeout || subStatus == AdRequestStatus.Error ? UserInterfaceRequestResponse.RequestStatus.Error
                        : UserInterfaceRequestResponse.RequestStatus.WorkInProgress; }
            }

            /// <summary>
            /// Read-only after construction; stays 0 unless a constructor is given an error code.
            /// </summary>
            public int Error { get; }

            /// <summary>
            /// Leaves SubStatus unset, so Status keeps whatever the base constructor gives it.
            /// </summary>
            public AdsRequestResponse() : base() {}

            /// <summary>
            /// Used when no location is attached, as for PointcutDoesNotExist and Error; for
            /// example Error yields Status Error, while PointcutDoesNotExist yields WorkInProgress.
            /// </summary>
            public AdsRequestResponse(AdRequestStatus status, int error = 0) : base()
            {
                SubStatus = status;
                Error = error;
            }

            /// <summary>
            /// Full form used for availability updates (SubStatus None, so Status WorkInProgress)
            /// and for the successful RewardReceived result (Status OK).
            /// </summary>
            public AdsRequestResponse(string location, AdState state, AdRequestStatus status, int error = 0) : base()
            {
                this.Location = location;
                AdState = state;
                SubStatus = status;
                Error = error;
            }
        }

        public class AdsRewardReceivedRequestResponse : AdsRequestResponse
        {
            public LevelRewardData Reward;

            /// <summary>
            /// The base constructor sets SubStatus to RewardReceived, making Status OK before
            /// Location, AdState and Reward are filled in.
            /// </summary>
            public AdsRewardReceivedRequestResponse(string location , AdState state, LevelRewardData reward)
            : base(AdRequestStatus.RewardReceived, 0)
            {
                Location = location;
                AdState = state;
                Reward = reward;
            }
        }

        /// <summary>
        /// Raised by OnAdAvailable and AddPointcut with SubStatus None and the location's current
        /// AdState, so listeners learn the cached availability.
        /// </summary>
        public delegate void RefreshStateDelegate(AdsRequestResponse response);

        public event RefreshStateDelegate RefreshStateCallback;

        /// <summary>
        /// Set only once a profile is found, so calls made before the profile loads start a new
        /// attempt; it is set before the awaits, so calls made during them do not.
        /// </summary>
        private bool IsAgeAndGenderSet;

        /// <summary>
        /// Clients subscribe to the provider's ad events; the server subscribes only to
        /// RewardReceived, which OnRewardReceived turns into profile changes.
        /// </summary>
        public override void OnStart ()
        {
            base.OnStart ();
            if (!World.IsServer ())
            {
                AdAvailable += OnAdAvailable;
                AdError += OnAdError;
                AdFinished += OnAdFinished;
                AdView += OnAdView;
                AdLoaded += OnAdLoaded;
                AdClicked += OnAdClicked;
                AdRequest += OnAdRequest;
                AdChangedProvider += OnAdChangedProvider;
                AdRedirect += OnAdRedirect;
                AdReward += OnAdReward;
                AdResumeUserMusic += OnAdResumeUserMusic;
                AdPauseUserMusic += OnAdPauseUserMusic;
                AdExpandMRAIDBanner += OnAdExpandMRAIDBanner;
                AdCloseMRAIDBanner += OnAdCloseMRAIDBanner;
            }
            else
            {
                RewardReceived += OnRewardReceived;
            }
        }

        /// <summary>
        /// Fire-and-forget: the caller gets no result or exception, and the work stops with the
        /// world's cancellation token.
        /// </summary>
        public void SetAgeAndGender ()
        {
            if (!IsAgeAndGenderSet)
            {
                MoreAsync.FireAndForgetTask(SetAgeAndGenderAsync(World.CancellationToken));
            }
        }

        private async Task SetAgeAndGenderAsync (CancellationToken ct)
        {
            var profile = await World.Profile.GetUserComponentAsync<PlayerProfileComponent>(FedId, ct);
            if (profile != null)
            {
                IsAgeAndGenderSet = true;

                // DateTime.MinValue is taken as no birthdate, in which case the stored age is sent
                // instead.
                if (profile.MyUserDetails.Birthdate != DateTime.MinValue)
                {
                    await SetBirthdateAndGender(new DateTime?(profile.MyUserDetails.Birthdate), null, ct);
                    await SetBirthdateAndGender(new DateTime?(profile.MyUserDetails.Birthdate), profile.MyUserDetails.Gender, ct);
                }
                else
                {
                    await SetAgeAndGender(profile.MyUserDetails.Age, null, ct);
                    await SetAgeAndGender(profile.MyUserDetails.Age, profile.MyUserDetails.Gender, ct);
                }
            }
        }

        /// <summary>
        /// Mirrors OnStart handler for handler on each side; a handler added there but not removed
        /// here would stay attached after the component stops.
        /// </summary>
        public override void OnStop ()
        {
            base.OnStop ();
            if (!World.IsServer ())
            {
                AdAvailable -= OnAdAvailable;
                AdError -= OnAdError;
                AdFinished -= OnAdFinished;
                AdView -= OnAdView;
                AdLoaded -= OnAdLoaded;
                AdClicked -= OnAdClicked;
                AdRequest -= OnAdRequest;
                AdChangedProvider -= OnAdChangedProvider;
                AdRedirect -= OnAdRedirect;
                AdReward -= OnAdReward;
                AdResumeUserMusic -= OnAdResumeUserMusic;
                AdPauseUserMusic -= OnAdPauseUserMusic;
                AdExpandMRAIDBanner -= OnAdExpandMRAIDBanner;
                AdCloseMRAIDBanner -= OnAdCloseMRAIDBanner;
            }
            else
            {
                RewardReceived -= OnRewardReceived;
            }
        }

        /// <summary>
        /// Builds a line such as "[ADS] + HideAd", followed by a space and args when args is given;
        /// every overload below formats its event fields into args and ends here.
        /// </summary>
        private void LogInfo (string f, string args = null)
        {
            string log = string.Format("[ADS] + {0}", f);
            if (args != null)
                log += string.Format(" {0}", args);
        }
        private void LogInfo (string f, AdEventData e)
        {
            LogInfo(f, string.Format("[type: {0} provider: {1}]", e.AdType.ToString(), e.AdProvider.ToString()));
        }
        private void LogInfo (string f, AdRedirectionEventData e)
        {
            LogInfo(f, string.Format("[type: {0} destination: {1}]", e.AdType.ToString(), e.Destination));
        }
        private void LogInfo (string f, AdRewardEventData e)
        {
            LogInfo(f, string.Format("[type: {0} provider: {1} RewardName: {2} RewardAmount: {3} RewardDelivered: {4}]", e.AdType.ToString(), e.AdProvider.ToString(), e.RewardName, e.RewardAmount, e.RewardDelivered));
        }
        private void LogInfo (string f, AdMRAIDEventData e)
        {
            LogInfo(f, string.Format("[location: {0}]", e.Location));
        }
        private void LogInfo (string f, AdAvailabilityEvent e)
        {
            LogInfo(f, string.Format("[type: {0} status: {1} location: {2}]", e.AdType.ToString(), e.Status.ToString(), e.Location));
        }
        private void LogInfo (string f, AdErrorEventData e)
        {
            LogInfo(f, string.Format("[type: {0} provider: {1} error: {2}]", e.AdType.ToString(), e.AdProvider.ToString(), e.ErrorCode));
        }

        private void LogInfo (string f, RewardReceivedArgs e)
        {
            LogInfo(f, string.Format("[source: {0}]", e.Source.ToString()));
        }

        private void LogInfo (string f, string from, AdsRequestResponse response, bool lastCallback)
        {
            LogInfo(f, string.Format("from[{0}] lastCallback[{1}] response [Location: {2} AdState: {3} SubStatus: {4} Error: {5} ]", from, lastCallback, response.Location, response.AdState, response.SubStatus, response.Error));
        }

        /// <summary>
        /// ad may be null; the ?. operators then pass null, which string.Format renders as empty
        /// text.
        /// </summary>
        private void LogInfo (string f, AdInfo ad)
        {
            LogInfo(f, string.Format("[location: {0} state: {1}]", ad?.Location, ad?.State.ToString()));
        }

        /// <summary>
        /// One entry per ad location, with Location stored without the "enter_section_" prefix,
        /// e.g. "pointcut_ads_gems".
        /// </summary>
        protected class AdInfo
        {
            public string Location;

            public AdState State;

            public CancellationToken CT;

            public string Provider;

            public AdInfo() { }
        }

        /// <summary>
        /// Availability cache searched by GetAdAt; AddAdInfo removes any existing entry before
        /// adding, so each location has one entry.
        /// </summary>
        List<AdInfo> Ads = new List<AdInfo> ();

        AdInfo AdIncentivized = new AdInfo();

        AdInfo AdTriggered = new AdInfo();

        AdInfo AdInterstitial = new AdInfo();

        /// <summary>
        /// A loaded incentivized ad restarts the 45 s showing timer; once OnAdView has cleared
        /// ShowingTokenSource, the ?. makes this a no-op.
        /// </summary>
        private void OnAdLoaded (object sender, AdEventData e)
        {
            LogInfo("OnAdLoaded", e);
            if (e.AdType == AdType.Incentivized)
            {
                ShowingTokenSource?.CancelAfter(ADS_TIMEOUT_MS);
            }
        }

        private void OnAdClicked (object sender, AdEventData e)
        {
            LogInfo("OnAdClicked", e);
        }

        private void OnAdRequest (object sender, AdEventData e)
        {
            LogInfo("OnAdRequest", e);
        }

        private void OnAdChangedProvider (object sender, AdEventData e)
        {
            LogInfo("OnAdChangedProvider", e);
            // A provider switch on an incentivized ad also restarts the showing timer, so the new
            // provider gets its own 45 s.
            if(e.AdType == AdType.Incentivized)
            {
                ShowingTokenSource?.CancelAfter(ADS_TIMEOUT_MS);
            }
        }

        private void OnAdRedirect (object sender, AdRedirectionEventData e)
        {
            LogInfo("OnAdRedirect", e);
        }

        /// <summary>
        /// Two effects: AdRewardTask refreshes this location's availability after the event's
        /// delay, and for incentivized ads the prefixed location is stored in
        /// IncentivizedGotRewardForLocation, the value ShowIncentivized's waits compare against.
        /// </summary>
        private void OnAdReward (object sender, AdRewardEventData e)
        {
            LogInfo("OnAdReward", e);
            MoreAsync.FireAndForgetTask(AdRewardTask(e));
            
            if(e.AdType == AdType.Incentivized)
            {
                IncentivizedGotRewardForLocation = e.Location;
            }
        }

        private async Task AdRewardTask (AdRewardEventData e)
        {
            await Task.Delay(e.Delay);
            // The prefix is cut by length, so e.Location must start with "enter_section_":
            // "enter_section_pointcut_ads_gems" becomes "pointcut_ads_gems", and a string shorter
            // than the prefix makes Remove throw.
            string location = e.Location.Remove(0, "enter_section_".Length);
            RefreshAdInfoState(location);;
        }

        private void OnAdResumeUserMusic (object sender, EventArgs e)
        {
            LogInfo("OnAdResumeUserMusic");

            // Pairs with OnAdPauseUserMusic: game sound is muted while the provider asks for it
            // and unmuted when it signals resume.
            VoxManager.UnmuteAllSounds ( GetCallerClass () );
        }

        private void OnAdPauseUserMusic (object sender, EventArgs e)
        {
            LogInfo("OnAdPauseUserMusic");

            VoxManager.MuteAllSounds ( GetCallerClass () );
        }

        private void OnAdExpandMRAIDBanner (object sender, AdMRAIDEventData e)
        {
            LogInfo("OnAdExpandMRAIDBanner", e);
        }

        private void OnAdCloseMRAIDBanner (object sender, AdMRAIDEventData e)
        {
            LogInfo("OnAdCloseMRAIDBanner", e);
        }

        private void OnAdAvailable (object sender, AdAvailabilityEvent e)
        {
            LogInfo("OnAdAvailable", e);

            // Banners get no entry in Ads and raise no state update.
            if (e.AdType == AdType.Banner)
                return;

            // Same prefix rule as AdRewardTask: e.Location must start with "enter_section_".
            string location = e.Location.Remove(0, "enter_section_".Length);
            var ad = GetAdAt(location);
            // A location first seen through this event gets an entry with state None, which the
            // code below overwrites.
            if (ad == null)
            {
                AddAdInfo(location);
                ad = GetAdAt(location);
            }

            // The debug flag overrides everything, including capping.
            if (AdsAlwaysAvailable)
                ad.State = AdState.Available;
            else
            {
                var profile = World.Profile.GetUserComponent<PlayerProfileComponent>();
                if (profile != null)
                {
                    // The profile's own capping check wins over the status the provider reports.
                    if (profile.IsCapped(location))
                        ad.State = AdState.CappingReached;
                    else
                    {
                        // A status not listed here leaves the previous state unchanged.
                        switch (e.Status)
                        {
                            case AdAvailabilityStatus.Available:
                                ad.State = AdState.Available;
                                break;
                            case AdAvailabilityStatus.NotAvailable:
                                ad.State = AdState.NotAvailable;
                                break;
                            case AdAvailabilityStatus.CappingReached:
                                ad.State = AdState.CappingReached;
                                break;
                        }
                    }
                }
                else
                    ad.State = AdState.NotAvailable;
            }
            // Raised on every non-banner availability event, with SubStatus None, so the
            // response's Status is WorkInProgress.
            RefreshStateCallback?.Invoke(new AdsRequestResponse(location, ad.State, AdRequestStatus.None));
        }

        private void OnAdError (object sender, AdErrorEventData e)
        {
            LogInfo("OnAdError", e);
        }

        private void OnAdView (object sender, AdEventData e)
        {
            LogInfo("OnAdView", e);
            // Once the incentivized video is shown, the showing timer is dropped: disposing stops
            // its pending CancelAfter, and the null makes later ?. calls skip it.
            if(e.AdType == AdType.Incentivized)
            {
                ShowingTokenSource?.Dispose();
                ShowingTokenSource = null;
            }
        }

        private void OnAdFinished (object sender, AdEventData e)
        {
            LogInfo("OnAdFinished", e);
            // Starts the 45 s limit for the reward to arrive after the video ends; before this,
            // WaitingForRewardTokenSource only cancels with the world token.
            if(e.AdType == AdType.Incentivized)
            {
                WaitingForRewardTokenSource?.CancelAfter(ADS_TIMEOUT_MS);
            }
        }

        /// <summary>
        /// Server side: applies each item of e.Diff to the sender's profile. Being async void,
        /// nothing awaits it, and its exceptions are not returned to whoever raised the event.
        /// </summary>
        private async void OnRewardReceived (object sender, RewardReceivedArgs e)
        {
            LogInfo("OnRewardReceived", e);

            // Holds the last reward generated or processed; after the loop only that one is added
            // to AdItems.
            LevelRewardData levelRewardData = null;
            TrackingSource trackingSource = new TrackingSource();
            trackingSource.From = IncomeSource.ADS_FREE_REWARDS_SHOP;
            var profile = World.Profile.GetUserComponent<PlayerProfileComponent>(FedId);
            if (profile != null)
            {
                profile.EnsureServerOrClientOffline();
                // anyReward, pointcut and messageReceived carry over across diff items, so with
                // several items only the last pointcut set has its capping raised.
                bool anyReward = false;
                string pointcut = null;
                InboxMessage messageReceived = null;

                foreach (var item in e.Diff)
                {
                    LogInfo("OnRewardReceived", $"item: [{item.Key}] qty: [{item.Value}]");
                    switch (item.Key)
                    {
                        // Both gacha keys roll the ads loot table; a null roll gives nothing but
                        // still counts as a reward and for capping.
                        case "Gacha":
                        case "AdsGacha":
                            levelRewardData = LootTableData.Generate(profile, World.GetGlobalComponent<AdsLootTableComponent>().LootTableDataList, World.GetGlobalComponent<GameDatabase>(), World.GetGlobalComponent<GearDataComponent>());
                            if (levelRewardData != null)
                            {
                                levelRewardData.Source = trackingSource;
                                levelRewardData.Give(profile);
                            }
                            profile.DispatchBuyItemFromShop("ads");
                            pointcut = "pointcut_ads_gacha";
                            anyReward = true;
                            break;
                        // Counts the refresh on the profile and tells the client through
                        // NotifyAdsRewardReceived.
                        case "Refresh_BlackMarket":
                            profile.OpenBlackMarket();
                            profile.AdRefreshBlackMarket++;
                            NotifyAdsRewardReceived(item.Key);
                            pointcut = "pointcut_blackmarket_refresh";
                            anyReward = true;
                            break;
                        case "Skip_Challenger":
                            // SkipChallengerIndex comes from SetServerInfo when the client called
                            // ShowIncentivized with an index; -1 means none is pending, and the
                            // item is then skipped without counting as a reward.
                            if (profile.SkipChallengerIndex == -1)
                                break;
                            profile.ClearRivalCooldown(profile.SkipChallengerIndex);

                            profile.AdSkipChallenger++;
                            // Reset to -1 so the same index cannot be cleared twice.
                            profile.SkipChallengerIndex = -1;
                            NotifyAdsRewardReceived(item.Key);
                            pointcut = "pointcut_skip_challenger";
                            anyReward = true;
                            break;
                        case "DoubleReward":
                            // Gives again every pending mission reward with a positive amount that
                            // allows ad multiplying, tagged with the double-rewards income source.
                            List<LevelRewardData> rewards = World.GetGlobalComponent<MissionComponent>().Rewards;
                            if (rewards != null)
                            {
                                foreach (LevelRewardData levelRewardData2 in rewards)
                                {
                                    if (levelRewardData2.Amount > 0 && levelRewardData2.CanBeMultipliedByWatchingAds())
                                    {
                                        levelRewardData2.Source = IncomeSource.ADVENTURE_DOUBLE_REWARDS;
                                        levelRewardData2.Give(profile);
                                        anyReward = true;
                                    }
                                }
                            }

                            // anyReward may already be true from an earlier diff item, in which
                            // case this pointcut and counter are set even if no mission reward was
                            // doubled.
                            if (anyReward)
                            {
                                pointcut = "pointcut_endmission_double_reward";
                                profile.AdDoubleReward++;
                            }
                                
                            break;
                        default:
                            if (item.Key == "HealthPotion")
                            {
                                int currentHPPotions = profile.GetCurrencyAmount(GameCurrenciesIds.HealthPotion);
                                var meta = World.GetGlobalComponent<MetaComponent>();
                                // max is int?; when the meta component or its maximum is missing,
                                // the lifted >= comparison is false and no message is built.
                                int? max = meta?.GetCurrency(GameCurrenciesIds.HealthPotion).MaximumAmount;
                                // At or above the potion maximum, an inbox message is prepared and
                                // passed to ProcessReward.
                                if (currentHPPotions >= max)
                                {
                                    InboxMessage.LocInfo title = new InboxMessage.LocInfo("menu.common_currency_healthpotion");
                                    InboxMessage.LocInfo message = new InboxMessage.LocInfo("");
                                    InboxMessage.LocInfo image = new InboxMessage.LocInfo("");
                                    messageReceived = new InboxMessage(InboxMessage.Category.Reward, title, message, image, InboxMessage.Sender.Shop.ToString());
                                }
                            }
                            // messageReceived is null unless the potion case above built one.
                            levelRewardData = profile.ProcessReward(messageReceived, item, IncomeSource.TRACKING_TODO);
                            levelRewardData.Source = trackingSource;
                            profile.DispatchBuyItemFromShop("ads");
                            // Keys outside this list leave pointcut as it was, so they raise no
                            // capping of their own.
                            switch (item.Key)
                            {
                                case GameCurrenciesIds.Hard:
                                    pointcut = "pointcut_ads_gems";
                                    break;
                                case GameCurrenciesIds.Energy:
                                    pointcut = "pointcut_ads_energy";
                                    break;
                                case GameCurrenciesIds.HealthPotion:
                                    pointcut = "pointcut_ads_potion";
                                    break;
                                case GameCurrenciesIds.EnergyPVP:
                                    pointcut = "pointcut_ads_energyPVP";
                                    break;
                                case GameCurrenciesIds.SpeedShard:
                                    pointcut = "pointcut_ads_speedshard";
                                    break;
                            }
                            anyReward = true;
                            break;
                    }
                }
                if (anyReward)
                {
                    if (levelRewardData != null)
                    {
                        // Keeps a running total per reward id: an id not yet present with Amount 3
                        // is added as 0 and becomes 3, and a later reward of 2 for it makes 5.
                        if (!profile.AdItems.ContainsKey(levelRewardData.Id))
                            profile.AdItems.Add(levelRewardData.Id, 0);
                        profile.AdItems[levelRewardData.Id] += levelRewardData.Amount;
                    }
                    // The prepared message is posted only when ProcessReward left rewards in it.
                    if (messageReceived != null && messageReceived.Rewards.Count > 0)
                    {
                        profile.AddMessage(messageReceived);
                    }

                    // Capping is raised once per event, for the last pointcut set in the loop.
                    if (!string.IsNullOrEmpty(pointcut))
                        profile.IncreaseCappingServer(pointcut);
                    
                    
                    // The profile is posted before synchronization is requested and before the
                    // reward notification below.
                    await profile.PostTransaction(World.CancellationToken, true);
                    World.Synchronization.RequestSynchronization();
                    // The player's screens show what the ad gave (the doubled rewards have their own event).
                    var given = e.Diff.Where(x => x.Key != "DoubleReward").ToDictionary(x => x.Key, x => x.Value);
                    // An event that carried only DoubleReward sends no notification here.
                    if (given.Count > 0)
                        profile.NotifyAdsRewardReceived(given);
                }
            }
        }

        /// <summary>
        /// Raised with the reward key wherever NotifyAdsRewardReceived runs.
        /// </summary>
        public event EventHandler<string> OnAdsRewardReceived;

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client)]
        private void NotifyAdsRewardReceived(string id)
        {
            var remoteCall = this.RemoteCall(true, "NotifyAdsRewardReceived");
            // When RemoteCall reports ShouldInvoke the id is forwarded through the remote call;
            // the local event below is raised in either case.
            if (remoteCall.ShouldInvoke)
            {
                remoteCall.Invoke(new object[] { id });
            }
            OnAdsRewardReceived?.Invoke(this, id);
        }

        /// <summary>
        /// Used by ShowIncentivized: when RemoteRequest reports ShouldInvoke it forwards ct and
        /// index and returns; otherwise a non-null index becomes the profile's SkipChallengerIndex
        /// for the Skip_Challenger reward.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server)]
        private async Task SetServerInfo(CancellationToken ct, int? index)
        {
            var remoteRequest = this.RemoteRequest("SetServerInfo");
            if (remoteRequest.ShouldInvoke)
            {
                await remoteRequest.InvokeAsync(new object[] { ct, index });
                return;
            }

            // A null index changes nothing.
            if (index.HasValue)
            {
                var profile = World.Profile.GetUserComponent<PlayerProfileComponent>(FedId);
                if (profile != null)
                {
                    profile.SkipChallengerIndex = index.Value;
                    await profile.PostTransaction(ct, false);
                }
            }
        }

        private string incentivizedGotEventForLocation;

        /// <summary>
        /// Last prefixed location that reported an incentivized reward; set through NotifySet, and
        /// ShowIncentivized waits on it by property name through AwaitPredicate.
        /// </summary>
        public string IncentivizedGotRewardForLocation {
            get {
                return incentivizedGotEventForLocation;
            }
            private set {
                NotifySet(ref incentivizedGotEventForLocation, value);
            }
        }

        /// <summary>
        /// Limits the time until the video shows; restarted by OnAdLoaded and OnAdChangedProvider,
        /// dropped by OnAdView, cancelled by HandleAdsResult. WaitingForRewardTokenSource limits
        /// the wait for the reward, and its timer only starts in OnAdFinished.
        /// </summary>
        private CancellationTokenSource ShowingTokenSource;
        private CancellationTokenSource WaitingForRewardTokenSource;

        /// <summary>
        /// location is unprefixed, e.g. "pointcut_ads_gems", and is looked up that way, while the
        /// provider and the reward use the prefixed form. The callback receives
        /// PointcutDoesNotExist, RewardReceived or Error.
        /// </summary>
        public async Task ShowIncentivized(string location, Action<AdsRequestResponse> callback = null, int? index = null)
        {
            string locToCheck = $"enter_section_{location}";
            LogInfo("ShowIncentivized", string.Format("[location: {0} index: {1}]", locToCheck, index));
            try
            {
                // The rival index is sent to the server before the ad so the Skip_Challenger
                // reward can find it; a world shutdown during that call ends here with Error.
                if(index != null)
                {
                    await SetServerInfo(World.CancellationToken, index);
                    World.CancellationToken.ThrowIfCancellationRequested();
                }
                var ad = GetAdAt(location);
                // An unknown location or one reported NotAvailable is refused before any token
                // source is created; None and CappingReached states still go on to show.
                if (ad == null || ad.State == GameAdsComponent.AdState.NotAvailable)
                {
                    callback?.Invoke(new AdsRequestResponse(AdRequestStatus.PointcutDoesNotExist));
                    return;
                }

                // Both sources are linked to the world token, so a world shutdown cancels either
                // wait.
                ShowingTokenSource = CancellationTokenSource.CreateLinkedTokenSource(World.CancellationToken);
                WaitingForRewardTokenSource = CancellationTokenSource.CreateLinkedTokenSource(World.CancellationToken);
                // Cleared first so a reward from an earlier show of the same location cannot
                // satisfy the waits at once.
                IncentivizedGotRewardForLocation = null;

                ShowingTokenSource.CancelAfter(ADS_TIMEOUT_MS);

                base.ShowIncentivized(locToCheck);
                LogInfo("ShowIncentivized", "Awaiting reward while video is playing");
                // First wait: ends when OnAdReward sets the matching location, or when the showing
                // token is cancelled by its timeout or by HandleAdsResult.
                await AwaitPredicate<string>(nameof(IncentivizedGotRewardForLocation), (string x) => x == locToCheck, ShowingTokenSource.Token);
                // If the showing source is still present and cancelled, this throws and the catch
                // reports Error; after OnAdView has set it to null the check is skipped.
                ShowingTokenSource?.Token.ThrowIfCancellationRequested();
                // Second wait on the same property, bounded by the reward timer that OnAdFinished
                // starts.
                await AwaitPredicate<string>(nameof(IncentivizedGotRewardForLocation), (string x) => x == locToCheck, WaitingForRewardTokenSource.Token);
                WaitingForRewardTokenSource?.Token.ThrowIfCancellationRequested();
                callback?.Invoke(new AdsRequestResponse(location, AdState.None, AdRequestStatus.RewardReceived));
            }
            catch (Exception e)
            {
                // Any exception, including cancellation, becomes an Error response.
                LogInfo("ShowIncentivized", string.Format("[failed to show location: {0} index: {1} exception: {2}]", locToCheck, index, e));
                callback?.Invoke(new AdsRequestResponse(AdRequestStatus.Error));
            }
            finally
            {
                // Both sources are disposed and cleared on every exit, so the event handlers find
                // null and leave them alone.
                ShowingTokenSource?.Dispose();
                ShowingTokenSource = null;
                WaitingForRewardTokenSource?.Dispose();
                WaitingForRewardTokenSource = null;
            }
        }

        protected override void HandleAdsResult (string adLocation, AdType type, AdsResult result)
        {
            // Any result other than None cancels the showing source, which ends ShowIncentivized's
            // first wait.
            if(result != AdsResult.None)
                ShowingTokenSource?.Cancel();

            switch (result)
            {
                case AdsResult.SkipCooldown:
                    // SkipCooldown checks incentivized availability again at the reported
                    // location.
                    CheckAdAvailable_private(GameAdsComponent.AdType.Incentivized, adLocation);
                    break;
            }
        }

        public void ShowInterstitial(string location, Action<AdsRequestResponse> callback = null)
        {
            // Shows no ad and does not invoke callback; it only calls LogInfo with the location
            // and AdIncentivized.Location.
            LogInfo("ShowInterstitial", string.Format("[blocked by incentivized location: [{0}] location: {1}]", AdIncentivized.Location, location));
        }

        public void HideAd ()
        {
            LogInfo("HideAd");
            // Hides each of the four ad types in turn.
            HideAd(AdType.Banner);
            HideAd(AdType.Incentivized);
            HideAd(AdType.Triggered);
            HideAd(AdType.Interstitial);
        }

        protected override void CrmComponent_OnPointCutActionTriggered (object sender, CRMComponent.PointcutActionTriggeredArgs args)
        {
            // Only ads actions are considered, ordered by AdsComponent.InterstitialsLast; the
            // first show_ad in that order is handled, each later show_ad gets Handled = false, and
            // every other action is handled.
            var adsActions = args.Actions.Where(AdsComponent.IsAdsAction);
            var orderedActions = adsActions.OrderBy(AdsComponent.InterstitialsLast);

            bool showing = false;

            foreach (var triggeredAction in orderedActions)
            {
                if (triggeredAction.Action.Type == "show_ad")
                {
                    if(!showing)
                        HandleAction(triggeredAction);
                    else
                        triggeredAction.Handled = false;
                    // Set after the first show_ad whether or not handling it succeeded.
                    showing = true;
                }
                else
                    HandleAction(triggeredAction);
            }
        }

        public void RefreshAdInfoState (string location)
        {
            // Does nothing when no CRM user component exists; otherwise asks CRM to enter the
            // section named by the unprefixed location, which AddPointcut and AdRewardTask use to
            // refresh that location.
            var crmComponent = World.CRM?.GetUserComponent<CRMComponent>();
            if (crmComponent != null)
            {
                LogInfo("Trigger Ad", location);
                crmComponent.EnterSection(location);
            }
        }

        public void AddPointcut (string location)
        {
            // Locations that are new or still None trigger a CRM refresh; known ones answer at
            // once from the cache.
            bool newPointcut = AddAdInfo(location);

            if (newPointcut)
            {
                RefreshAdInfoState(location);
            }
            else
            {
                // AddAdInfo returns false only for an existing entry, so ad is not null here.
                var ad = GetAdAt(location);
                RefreshStateCallback?.Invoke(new AdsRequestResponse(location, ad.State, AdRequestStatus.None));
            }
        }

        public void AddPointcuts (List<string> pointcuts)
        {
            LogInfo("AddPointcuts", string.Format("[locations: {0}]", pointcuts));

            // Each pointcut goes through AddPointcut, so each gets either a CRM refresh or an
            // immediate cached callback.
            foreach (var p in pointcuts)
            {
                AddPointcut(p);
            }
        }
        
        public void RemovePointcuts(List<string> pointcuts)
        {
            LogInfo("AddPointcuts", string.Format("[locations: {0}]", pointcuts));
            // Entries are removed only while a CRM user component exists; otherwise the list stays
            // unchanged.
            if(World.CRM?.GetUserComponent<CRMComponent>() != null)
            {
                foreach (var p in pointcuts)
                {
                    RemAdInfo(p);
                }
            }
        }

        /// <summary>
        /// Returns true after replacing a missing or still-None location with a fresh None entry;
        /// returns false and changes nothing when the state is already known.
        /// </summary>
        bool AddAdInfo (string location)
        {
            var ad = GetAdAt(location);
            if (ad == null || ad.State == AdState.None)
            {
                RemAdInfo(location);
                Ads.Add(new AdInfo { Location = location, State = AdState.None });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the first entry with this location; a no-op when there is none.
        /// </summary>
        void RemAdInfo (string location)
        {
            var ad = GetAdAt(location);
            if (ad != null)
            {
                Ads.Remove(ad);
            }
        }

        AdInfo GetAdAt (string location)
        {
            // Exact, case-sensitive match on the unprefixed location; null when absent.
            return Ads.Find(x => x.Location == location);
        }

        public bool HandleBackKey()
        {
            // Delegates to the base class's back-key handling.
            return HandleBackKey_private();
        }

        /// <summary>
        /// Static, so it applies to every instance; when true OnAdAvailable marks every non-banner
        /// location Available, ignoring capping and provider status.
        /// </summary>
        [DebugAttribute("Ads")]
        static public bool AdsAlwaysAvailable { get; set; } = false;

        /// <summary>
        /// Simulates an ad reward. After 1 s it matches location by case-insensitive substring
        /// against known pointcuts, refreshes that pointcut and sets
        /// IncentivizedGotRewardForLocation, which ends ShowIncentivized's waits for that location;
        /// after another 1 s it grants the matching reward. In each chain the first matching branch
        /// wins.
        /// </summary>
        private async Task ForceRewardOnPC(string location)
        {
            await Task.Delay(1000);
            if (location.ToLower().Contains("enter_section_pointcut_ads_energy".ToLower()))
            {
                RefreshAdInfoState("enter_section_pointcut_ads_energy".Remove(0, "enter_section_".Length));
                IncentivizedGotRewardForLocation = "enter_section_pointcut_ads_energy";
            }
            else if (location.ToLower().Contains("enter_section_pointcut_ads_energyPVP".ToLower()))
            {
                RefreshAdInfoState("enter_section_pointcut_ads_energyPVP".Remove(0, "enter_section_".Length));
                IncentivizedGotRewardForLocation = "enter_section_pointcut_ads_energyPVP";
            }
            else if (location.ToLower().Contains("enter_section_pointcut_ads_potion".ToLower()))
            {
                RefreshAdInfoState("enter_section_pointcut_ads_potion".Remove(0, "enter_section_".Length));
                IncentivizedGotRewardForLocation = "enter_section_pointcut_ads_potion";
            }
            else if (location.ToLower().Contains("enter_section_pointcut_ads_gems".ToLower()))
            {
                RefreshAdInfoState("enter_section_pointcut_ads_gems".Remove(0, "enter_section_".Length));
                IncentivizedGotRewardForLocation = "enter_section_pointcut_ads_gems";
            }
            else if (location.ToLower().Contains("enter_section_pointcut_ads_gacha".ToLower()))
            {
                RefreshAdInfoState("enter_section_pointcut_ads_gacha".Remove(0, "enter_section_".Length));
                IncentivizedGotRewardForLocation = "enter_section_pointcut_ads_gacha";
            }
            else if (location.ToLower().Contains("enter_section_pointcut_skip_challenger".ToLower()))
            {
                RefreshAdInfoState("enter_section_pointcut_skip_challenger".Remove(0, "enter_section_".Length));
                IncentivizedGotRewardForLocation = "enter_section_pointcut_skip_challenger";
            }
            else if (location.ToLower().Contains("enter_section_pointcut_xp_boost".ToLower()))
            {
                RefreshAdInfoState("enter_section_pointcut_xp_boost".Remove(0, "enter_section_".Length));
                IncentivizedGotRewardForLocation = "enter_section_pointcut_xp_boost";
            }
            else if (location.ToLower().Contains("enter_section_pointcut_blackmarket_refresh".ToLower()))
            {
                RefreshAdInfoState("enter_section_pointcut_blackmarket_refresh".Remove(0, "enter_section_".Length));
                IncentivizedGotRewardForLocation = "enter_section_pointcut_blackmarket_refresh";
            }
            else if (location.ToLower().Contains("enter_section_pointcut_endmission_double_reward".ToLower()))
            {
                RefreshAdInfoState("enter_section_pointcut_endmission_double_reward".Remove(0, "enter_section_".Length));
                IncentivizedGotRewardForLocation = "enter_section_pointcut_endmission_double_reward";
            }
            else if (location.ToLower().Contains("enter_section_pointcut_ads_speedShard".ToLower()))
            {
                RefreshAdInfoState("enter_section_pointcut_ads_speedShard".Remove(0, "enter_section_".Length));
                IncentivizedGotRewardForLocation = "enter_section_pointcut_ads_speedShard";
            }
            // crmComponent may be null; the quantity fallbacks below then apply.
            GameCrmComponent crmComponent = await World.CRM.GetUserComponentAsync<GameCrmComponent>(FedId, World.CancellationToken);
            await Task.Delay(1000);
            if (location.ToLower().Contains("enter_section_pointcut_ads_energy".ToLower()))
            {
                // The quantity comes from CRM; if the component is missing or the quantity is
                // null, the value after ?? is used, e.g. 5 energy or 3 gems.
                ForceRewardWithQuantity(GameCurrenciesIds.Energy, crmComponent?.GetOfflineQuantity("ads_energy") ?? 5);
            }
            else if (location.ToLower().Contains("enter_section_pointcut_ads_energyPVP".ToLower()))
            {
                ForceRewardWithQuantity(GameCurrenciesIds.EnergyPVP, crmComponent?.GetOfflineQuantity("ads_energyPVP") ?? 1);
            }
            else if (location.ToLower().Contains("enter_section_pointcut_ads_potion".ToLower()))
            {
                ForceRewardWithQuantity(GameCurrenciesIds.HealthPotion, crmComponent?.GetOfflineQuantity("ads_potion") ?? 1);
            }
            else if (location.ToLower().Contains("enter_section_pointcut_ads_gems".ToLower()))
            {
                ForceRewardWithQuantity(GameCurrenciesIds.Hard, crmComponent?.GetOfflineQuantity("ads_gems") ?? 3);
            }
            else if (location.ToLower().Contains("enter_section_pointcut_ads_gacha".ToLower()))
            {
                // Non-currency rewards are forced by their diff key with quantity 1.
                ForceRewardWithQuantity("AdsGacha", 1);
            }
            else if (location.ToLower().Contains("enter_section_pointcut_skip_challenger".ToLower()))
            {
                ForceRewardWithQuantity("Skip_Challenger", 1);
            }
            else if (location.ToLower().Contains("enter_section_pointcut_xp_boost".ToLower()))
            {
                ForceRewardWithQuantity("XPBoost_20min", 1);
            }
            else if (location.ToLower().Contains("enter_section_pointcut_blackmarket_refresh".ToLower()))
            {
                ForceRewardWithQuantity("Refresh_BlackMarket", 1);
            }
            else if (location.ToLower().Contains("enter_section_pointcut_endmission_double_reward".ToLower()))
            {
                ForceRewardWithQuantity("DoubleReward", 1);
            }
            else if (location.ToLower().Contains("enter_section_pointcut_ads_speedShard".ToLower()))
            {
                // Same fallback rule: 1 speed shard when CRM gives no quantity.
                ForceRewardWithQuantity(GameCurrenciesIds.SpeedShard, crmComponent?.GetOfflineQuantity("ads_speedShard") ?? 1);
            }
        }
    }
}
