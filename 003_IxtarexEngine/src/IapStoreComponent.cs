using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The bridge to the device's in-app store. This machine has no store: no purchase is made and
	/// no app receipt can be shown, so the receipt check always refuses.
	/// </summary>
	[Component("Online Platform/Business/Iap Store", false)]
	public class IapStoreComponent : Component
	{
		public enum PurchaseResult
		{
			Unknown,
			Cancelled,
			Failed,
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
