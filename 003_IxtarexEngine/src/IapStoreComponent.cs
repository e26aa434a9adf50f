using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The bridge to the device's in-app store (the billing stand-in DeviceStore): a purchase goes
	/// to the store and ends paid only when the store says so, and is then tracked as the item the
	/// CRM beside it sells (its bundle); the receipt check always refuses.
	/// </summary>
	[Component("Online Platform/Business/Iap Store", false)]
	public class IapStoreComponent : Component
	{
		public enum PurchaseResult
		{
			Unknown,
			Ok,
			Canceled,
			PendingPurchase,
			UnknownItem,
			CRMOverLimit,
			China_WrongAge,
			China_AgeLess,
			China_ReachedAmountLimit,
			China_ReachedAmountMonthLimit,
		}

		public class PurchaseCanceledException : OperationCanceledException
		{
		}

		public class PurchaseFailedException : Exception
		{
			public PurchaseFailedException(PurchaseResult result) : base("Purchase failed: " + result)
			{
				Result = result;
			}

			public PurchaseResult Result { get; private set; }
		}

		public class PurchaseCompletedArgs : EventArgs
		{
			public PurchaseCompletedArgs(string item)
			{
				Item = item;
			}

			public string Item { get; private set; }
		}

		public class PurchaseFailedArgs : EventArgs
		{
			public PurchaseFailedArgs(PurchaseResult result)
			{
				Result = result;
			}

			public PurchaseResult Result { get; private set; }
		}

		public event EventHandler<PurchaseFailedArgs> PurchaseFailed;
		public event EventHandler<PurchaseCompletedArgs> PurchaseCompleted;

		/// <summary>
		/// Raised when the device's store tells of a promotion code redeemed outside the game.
		/// </summary>
		public event EventHandler GoogleRedeemCode;
		public event EventHandler<StoreRefreshedArgs> StoreRefreshed;

		/// <summary>
		/// The device's store is a client's: a server's player store (beside the player's CRM
		/// component) opens none.
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();
			if (!SceneExtentions.IsServer(World))
				DeviceStore.Open(GetIapGameObject(), GetSignatures(), GetSignatureKey());
		}

		/// <summary>
		/// The store opened at start is ready once every component has started.
		/// </summary>
		public override void OnPostStart()
		{
			base.OnPostStart();
			if (!SceneExtentions.IsServer(World))
				StoreRefreshed?.Invoke(this, new StoreRefreshedArgs());
		}

		/// <summary>
		/// Buys one item from the device's store: an unpaid answer is a cancel, a failure raises
		/// PurchaseFailed; only a paid one completes.
		/// </summary>
		public virtual async Task BuyItem(string item, CancellationToken ct)
		{
			PurchaseResult result = await DeviceStore.Purchase(item, ct);
			if (result == PurchaseResult.Canceled)
				throw new PurchaseCanceledException();
			if (result != PurchaseResult.Ok)
			{
				OnPurchaseFailed(result);
				throw new PurchaseFailedException(result);
			}
			StoreItem bought = GetComponent<CRMComponent>()?.CrmConfig?.IapStore?.Items.Find(x => x.EntryId == item);
			TrackingManager.TrackIapPurchase(true, new JObject { ["content_id"] = item, ["bundle"] = new JArray((bought?.BundleItems ?? new List<BundleItem>()).Select(x => new JObject { ["item"] = x.Item, ["quantity"] = x.Quantity })) }.ToString());
			PurchaseCompleted?.Invoke(this, new PurchaseCompletedArgs(item));
		}

		protected virtual IAPGameObject GetIapGameObject()
		{
			return null;
		}

		protected virtual IEnumerable<Signature> GetSignatures()
		{
			yield break;
		}

		protected virtual uint[] GetSignatureKey()
		{
			return null;
		}

		protected void OnPurchaseFailed(PurchaseResult result)
		{
			PurchaseFailed?.Invoke(this, new PurchaseFailedArgs(result));
		}

		public static Task CheckAppReceipt(Session session, CancellationToken ct)
		{
			throw new InvalidOperationException("No app store receipt on this device");
		}
	}
}
