using System;
using System.Collections.Generic;

namespace Game
{
	// What the profile tells the game's tracking (GameTrackingComponent): the answers of its ad
	// replacements and code redemptions, and the spendings and earnings queued for reporting.
	public partial class PlayerProfileComponent
	{
		public event Action<string, string> ClearCooldownTracking;

		public event Action<string, LevelData, int> DoubleRewardsTracking;

		public event Action<string> RenewBlackmarketTracking;

		public event Action<string, Tracking.ItemName, int, int> ShopFreeDailyTracking;

		public event Action<string, IrisRedeemRequestResponse> IrisRedeemTracking;

		public event Action<string, TwitchRedeemRequestResponse> TwitchRedeemTracking;

		public List<CurrencySpentArgs> SpendingsToTrack { get; } = new List<CurrencySpentArgs>();

		public List<LevelRewardData> EarningsToTrack { get; } = new List<LevelRewardData>();

		// Whether the player's CRM lets an ad multiply the rewards, unless the player asked for a
		// while not to be offered it.
		public bool IsAdRewardMultiplierActive()
		{
			return GetServerTime() >= AdRewardMultiplierDisabledUntil && (World?.CRM?.GetUserComponent<GameCrmComponent>(FedId)?.IsAdRewardMultiplierActive() ?? false);
		}
	}
}
