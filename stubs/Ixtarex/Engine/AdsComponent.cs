// Stand-in for the engine's bridge to the device's ads SDK: no ad network here, so no ad is ever
// available, shown or rewarded; its events are never raised and a request to show one does nothing.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class AdsComponent : UserComponentBase
	{
		public enum AdType
		{
			Banner,
			Interstitial,
			Incentivized,
			Triggered,
		}

		public enum AdsResult
		{
			None,
			SkipCooldown,
		}

		public enum AdAvailabilityStatus
		{
			Available,
			NotAvailable,
			CappingReached,
		}

		public class AdEventData : EventArgs
		{
			public AdType AdType { get; set; }
			public string AdProvider { get; set; }
			public string Location { get; set; }
		}

		public class AdRedirectionEventData : AdEventData
		{
			public string Destination { get; set; }
		}

		public class AdRewardEventData : AdEventData
		{
			public string RewardName { get; set; }
			public int RewardAmount { get; set; }
			public bool RewardDelivered { get; set; }
			public int Delay { get; set; }
		}

		public class AdErrorEventData : AdEventData
		{
			public int ErrorCode { get; set; }
		}

		public class AdMRAIDEventData : EventArgs
		{
			public string Location { get; set; }
		}

		public class AdAvailabilityEvent : EventArgs
		{
			public AdType AdType { get; set; }
			public AdAvailabilityStatus Status { get; set; }
			public string Location { get; set; }
		}

		/// <summary>
		/// A reward the ads' server granted: where it comes from and the items with their amounts.
		/// </summary>
		public class RewardReceivedArgs : EventArgs
		{
			public string Source { get; set; }
			public Dictionary<string, int> Diff { get; set; } = new Dictionary<string, int>();
		}

		public event EventHandler<AdAvailabilityEvent> AdAvailable;
		public event EventHandler<AdErrorEventData> AdError;
		public event EventHandler<AdEventData> AdFinished;
		public event EventHandler<AdEventData> AdView;
		public event EventHandler<AdEventData> AdLoaded;
		public event EventHandler<AdEventData> AdClicked;
		public event EventHandler<AdEventData> AdRequest;
		public event EventHandler<AdEventData> AdChangedProvider;
		public event EventHandler<AdRedirectionEventData> AdRedirect;
		public event EventHandler<AdRewardEventData> AdReward;
		public event EventHandler<EventArgs> AdResumeUserMusic;
		public event EventHandler<EventArgs> AdPauseUserMusic;
		public event EventHandler<AdMRAIDEventData> AdExpandMRAIDBanner;
		public event EventHandler<AdMRAIDEventData> AdCloseMRAIDBanner;
		public event EventHandler<RewardReceivedArgs> RewardReceived;

		public static bool IsAdsAction(CRMComponent.TriggeredAction action) => action.Action?.Type == "show_ad";

		// Orders the show_ad actions so that interstitials come last.
		public static int InterstitialsLast(CRMComponent.TriggeredAction action) => action.Action?.Json?.ToString().IndexOf("interstitial", StringComparison.OrdinalIgnoreCase) >= 0 ? 1 : 0;

		public void ShowIncentivized(string location)
		{
		}

		public void HideAd(AdType type)
		{
		}

		protected void CheckAdAvailable_private(AdType type, string location)
		{
		}

		protected void HandleAction(CRMComponent.TriggeredAction action)
		{
		}

		// The name the ads' sound mute is kept under.
		protected string GetCallerClass() => GetType().Name;

		// No ad is on screen to close.
		protected bool HandleBackKey_private() => false;

		// A reward the ads' server would force; none here.
		protected void ForceRewardWithQuantity(string item, int quantity)
		{
		}

		public Task SetAgeAndGender(int age, object gender, CancellationToken ct) => Task.CompletedTask;

		public Task SetBirthdateAndGender(DateTime? birthdate, object gender, CancellationToken ct) => Task.CompletedTask;

		protected virtual void HandleAdsResult(string adLocation, AdType type, AdsResult result)
		{
		}

		protected virtual void CrmComponent_OnPointCutActionTriggered(object sender, CRMComponent.PointcutActionTriggeredArgs args)
		{
		}
	}
}
