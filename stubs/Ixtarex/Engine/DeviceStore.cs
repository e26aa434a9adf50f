// Stand-in for the device's app store billing (no store on this machine): every purchase answers unpaid
// (canceled) unless a test itself sets Paid.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public static class DeviceStore
	{
		/// <summary>Only a test's own call sets this.</summary>
		public static bool Paid;

		public static void Open(IAPGameObject setup, IEnumerable<Signature> signatures, uint[] signatureKey)
		{
		}

		public static Task<IapStoreComponent.PurchaseResult> Purchase(string item, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			return Task.FromResult(Paid ? IapStoreComponent.PurchaseResult.Ok : IapStoreComponent.PurchaseResult.Canceled);
		}
	}
}
