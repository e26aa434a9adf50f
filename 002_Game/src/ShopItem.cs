using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public partial class ShopItem
	{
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
}
