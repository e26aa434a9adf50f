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
	// The profile's members the screens and bridges call: the ads (pointcuts, incentivized and
	// interstitial ads, the reward multiplier and its opt-out), the subscription's pop-up, the
	// legal profile, the clan gifts, the events' currencies, the arena's opponents and the
	// outfits' tasks.
	public partial class PlayerProfileComponent
	{
		GameCrmComponent GetGameCrm() => World?.CRM?.GetUserComponent<GameCrmComponent>(FedId);

		GameAdsComponent GetGameAds() => World?.CRM?.GetUserComponent<GameAdsComponent>(FedId);

		#region Ads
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
		#endregion

		#region Subscription, legal profile
		// Whether the MOBA lobby already offered the subscription once.
		[SyncReliable, TemplateIgnore(false)]
		public bool IsSubscriptionPopUpShowed { get; set; }

		public void SetSubscriptionPopUpShowed(bool showed)
		{
			IsSubscriptionPopUpShowed = showed;
		}

		/// <summary>
		/// The game's version when the profile was created (major * 100 + minor).
		/// </summary>
		[SyncReliable, TemplateIgnore(false)]
		public int CreationVersion { get; set; }

		/// <summary>
		/// Set when the player's legal profile changed since the hub last told the player.
		/// </summary>
		public bool HasLegalProfileChanged { get; set; }

		public LegalProfile MyLegalProfile => IsUnderLegalRestrictions ? LegalProfile.Restricted : LegalProfile.None;
		#endregion

		#region Events' currencies
		public string GetEventCurrencyRedirection(string id) => GetEventCurrency(id)?.DescriptionRedirect;

		public string GetEventCurrencyNotEnoughRedirection(string id) => GetEventCurrency(id)?.NotEnoughRedirect;

		public string GetEventCurrencyIconName(string id) => GetEventCurrency(id)?.Icon;

		/// <summary>
		/// The events' currencies that refill like an energy (those with a cap).
		/// </summary>
		public List<string> GetAllActiveEventEnergies()
		{
			return ActiveEventCurrencies.Where(x => x.EnergyCap > 0).Select(x => x.Id).Distinct().ToList();
		}

		#endregion

		#region Arena

		public int DebugGetCurrentSeasonIndex(EventType eventType) => GetCurrentEventIndex(eventType);
		#endregion

		#region Outfits
		public async Task<EquipOutfitResponse> EquipOutfitTask(CancellationToken ct, string outfitID, int heroUniqueID, bool equip)
		{
			EquipOutfitResponse response = await EquipOutfit(outfitID, heroUniqueID, equip);
			ct.ThrowIfCancellationRequested();
			return response;
		}

		public async Task<UpgradeOutfitResponse> UpgradeOutfitTask(CancellationToken ct, string outfitID, Element element)
		{
			UpgradeOutfitResponse response = await UpgradeOutfit(outfitID, element);
			ct.ThrowIfCancellationRequested();
			return response;
		}
		#endregion
	}
}
