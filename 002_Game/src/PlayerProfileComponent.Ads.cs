using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	// The ads: their rewards and the double reward, the pointcuts, interstitials and pop-ups, the
	// reward multiplier and its opt-out, the ads' replacement, the counts of ads watched, and
	// the ads' caps by location.
	public partial class PlayerProfileComponent
	{
		GameCrmComponent GetGameCrm() => World?.CRM?.GetUserComponent<GameCrmComponent>(FedId);

		GameAdsComponent GetGameAds() => World?.CRM?.GetUserComponent<GameAdsComponent>(FedId);

		/// <summary>
		/// An ad's rewards reached the player (reward id and amount); raised on the server and on
		/// the client.
		/// </summary>
		public event Action<Dictionary<string, int>> AdsRewardReceived;

		/// <summary>
		/// The ad that doubles a mission's rewards paid out (the double-reward count went up).
		/// </summary>
		public event Action AdDoubleRewardReceived;

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client)]
		public void NotifyAdsRewardReceived(Dictionary<string, int> items)
		{
			var remoteCall = this.RemoteCall(true, "NotifyAdsRewardReceived");
			if (remoteCall.ShouldInvoke)
			{
				remoteCall.Invoke(new object[] { items });
			}
			AdsRewardReceived?.Invoke(items);
		}

		void DispatchAdDoubleRewardReceived() => AdDoubleRewardReceived?.Invoke();

		public void AddPointcut(string pointcut, CancellationToken ct)
		{
			if (!ct.IsCancellationRequested)
				GetGameAds()?.AddPointcut(pointcut);
		}

		public void AddPointcuts(List<string> pointcuts, CancellationToken ct)
		{
			if (!ct.IsCancellationRequested)
				GetGameAds()?.AddPointcuts(pointcuts);
		}

		public void RemovePointcuts(List<string> pointcuts)
		{
			GetGameAds()?.RemovePointcuts(pointcuts);
		}

		public void ShowInterstitial(string location, Action<GameAdsComponent.AdsRequestResponse> callback = null)
		{
			GetGameAds()?.ShowInterstitial(location, callback);
		}

		public void HideAds()
		{
			GetGameAds()?.HideAd();
		}

		/// <summary>
		/// Closes the CRM's pop-ups still open (the hub leaves the CRM's section).
		/// </summary>
		public void HidePopups()
		{
			World?.CRM?.GetUserComponent<PopUpsComponent>(FedId)?.ClosePopup();
		}

		/// <summary>
		/// Until this date the player asked not to be offered the ad that multiplies a mission's
		/// rewards.
		/// </summary>
		[SyncReliable, TemplateIgnore(false)]
		public DateTime AdRewardMultiplierDisabledUntil { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public DateTime AdsReplacementRewardMultiplierDisabledUntil { get; set; }

		/// <summary>
		/// How many times the rewards are given when the player watches the ad (the CRM's, 2 by
		/// default).
		/// </summary>
		public int GetAdRewardMultiplier() => GetGameCrm()?.GetAdRewardMultiplier() ?? GameCrmComponent.DefaultAdRewardMultiplier;

		/// <summary>
		/// The seconds the offer stays away once the player ticks "ignore" (the CRM's).
		/// </summary>
		public int GetAdRewardMultiplierDisabledTime() => GetGameCrm()?.GetAdRewardMultiplierDisabledTime() ?? GameCrmComponent.DefaultAdRewardMultiplierDisabledTime;

		public void DisableAdRewardMultiplier()
		{
			AdRewardMultiplierDisabledUntil = GetServerTime().AddSeconds(GetAdRewardMultiplierDisabledTime());
		}

		public void DisableAdsReplacementRewardMultiplier()
		{
			AdsReplacementRewardMultiplierDisabledUntil = GetServerTime().AddSeconds(GetAdRewardMultiplierDisabledTime());
		}

		/// <summary>
		/// The free double rewards of the ads' replacement for the level just played; the
		/// callback gets whether they were given.
		/// </summary>
		public void AdsReplacementDoubleRewards(LevelData level, Action<AdsReplacementResponse> callback)
		{
			MoreAsync.FireAndForgetTask(AdsReplacementDoubleRewardsTask(World.CancellationToken, callback));
		}

		async Task AdsReplacementDoubleRewardsTask(CancellationToken ct, Action<AdsReplacementResponse> callback)
		{
			AdsReplacementResponse response = new AdsReplacementResponse();
			try
			{
				response = await AdsReplacementDoubleRewardsRequest(ct);
				response.SubStatus = response.Status == UserInterfaceRequestResponse.RequestStatus.Success
					? AdsReplacementResponse.ReceivedStatus.RewardReceived
					: AdsReplacementResponse.ReceivedStatus.RewardNotReceived;
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(false);
			}
			callback?.Invoke(response);
		}

		// How many times the player watched an ad for each of these rewards.
		public int AdRefreshBlackMarket { get; set; }
		public int AdSkipChallenger { get; set; }
		int adDoubleReward;

		// Raises AdDoubleRewardReceived when the count goes up (on the server, and on the client as it
		// synchronizes).
		public int AdDoubleReward
		{
			get { return adDoubleReward; }
			set
			{
				bool received = value > adDoubleReward;
				adDoubleReward = value;
				if (received)
					DispatchAdDoubleRewardReceived();
			}
		}

		// The rewards the ads gave since the player last saw them, by id.
		public Dictionary<string, int> AdItems { get; set; } = new Dictionary<string, int>();

		// The server times at which the player was rewarded for an ad, by the ad's pointcut.
		public Dictionary<string, List<DateTime>> AdsCapping { get; set; } = new Dictionary<string, List<DateTime>>();

		// An ad's reward was given: it counts against the ad's caps.
		public void IncreaseCappingServer(string pointcut)
		{
			if (!AdsCapping.TryGetValue(pointcut, out var times))
			{
				AdsCapping[pointcut] = times = new List<DateTime>();
			}
			times.Add(GetServerTime());
		}

		/// <summary>
		/// Whether the ads of a location reached a cap: the CRM's actions at that location limit
		/// it to at most Max within each Interval.
		/// </summary>
		public bool IsCapped(string location)
		{
			var crmConfig = World.GetGlobalComponent<GameCrmComponent>()?.CrmConfig;
			if (crmConfig == null || !AdsCapping.TryGetValue(location, out var times))
			{
				return false;
			}
			var now = GetServerTime();
			return crmConfig.PointCutActions
				.Where(action => action.Conditions.Any(x => x.Name == location))
				.SelectMany(action => action.Limits)
				.Any(limit => times.Count(x => now - x < limit.Interval) >= limit.Max);
		}

		// In China the ads are replaced: once the CRM says so, the day's ad counters are renewed.
		void CrmRefreshedAdsReplacement(object sender, UserComponentBase component)
		{
			var crm = component as GameCrmComponent;
			if (crm == null || crm.FedId != FedId)
				return;
			crm.Initialized -= CrmInitializedAdsReplacement;
			crm.Initialized += CrmInitializedAdsReplacement;
			if (crm.IsInitialized)
				CrmInitializedAdsReplacement(crm, EventArgs.Empty);
		}

		void CrmInitializedAdsReplacement(object sender, EventArgs e)
		{
			if ((sender as GameCrmComponent)?.IsAdsReplacementEnabled() ?? false)
				AdsReplacementUserDetails.LoginCheck(this);
		}
	}
}
