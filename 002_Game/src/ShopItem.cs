using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public class ShopItem
	{
		// What the game's tracking reads of a bought shop item: where it came from, and the kinds that
		// give currencies (with their bonus amounts by currency key) or refill an energy.
		public TrackingSource Source { get; set; }

		/// <summary>
		/// How a purchase ended: the shop's own checks, then the store's answers (the Unknown* values)
		/// and the age and spending limits of the China build.
		/// </summary>
		public enum BuyResult
		{
			None,
			Success,
			Unknown,
			Error,
			Canceled,
			NotEnoughCurrency,
			OverLimit,
			CRMOverLimit,
			UpgradeLimit,
			EnergyFull,
			CascadeItemLocked,
			OutfitAlreadyUnlocked,
			OutfitBundleAlreadyUnlocked,
			PriceOverWrite,
			PurchaseCountLimited,
			PurchaseCountReached,
			PurchaseWindowLimited,
			ErrorPurchaseUnavailable,
			FullFailed,
			UnknownOk,
			UnknownCanceled,
			UnknownFailed,
			UnknownItem,
			UnknownItemUnavailable,
			UnknownPendingPurchase,
			UnknownUnknown,
			China_WrongAge,
			China_AgeLess,
			China_ReachedAmountLimit,
			China_ReachedAmountMonthLimit,
		}
	}

	public class CurrencyShopItem : ShopItem
	{
		public Dictionary<string, int> Bonus { get; } = new Dictionary<string, int>();

		public Tracking.Currency CurrencyId { get; set; }

		public Tracking.ItemName ItemName { get; set; }
	}

	public class RefillEnergyItem : ShopItem
	{
		public Tracking.Currency CurrencyId { get; set; }
	}
}
