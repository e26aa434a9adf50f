using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The game's assets: the folder under the cache where downloaded assets go, and the coupons
	/// that the assets service redeems.
	/// </summary>
	[Component("Online Platform/Assets", false)]
	public class AssetsComponent : Component
	{
		public enum CouponError
		{
			NONE,
			FAILED,
		}

		public class CouponResult
		{
			public CouponError Error { get; set; }

			// What the service answered for the coupon (JSON), when it redeemed it.
			public byte[] Data { get; set; }
		}

		public string Subdirectory { get; set; }

		public async Task<CouponResult> RedeemCoupon(Session session, string couponCode, CancellationToken ct)
		{
			try
			{
				return new CouponResult { Error = CouponError.NONE, Data = await session.GetService<AssetsService>().RedeemCoupon(couponCode, ct) };
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception)
			{
				return new CouponResult { Error = CouponError.FAILED };
			}
		}
	}
}
