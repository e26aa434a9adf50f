using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A coupon code as the coupon service resolves it: the store items each coupon gives, and the
	/// client that reports the coupon as applied.
	/// </summary>
	public class IRISCoupon
	{
		public class ShopItem
		{
			public string Id { get; set; }
			public int Amount { get; set; }
		}

		public class ResolvedCoupon
		{
			public string CouponId { get; set; }
			public List<ShopItem> Shopitems { get; set; } = new List<ShopItem>();
		}

		/// <summary>
		/// Redeems the resolved code once its rewards are applied, with the report of what changed.
		/// </summary>
		public class Client
		{
			readonly Session session;
			readonly string couponCode;

			public Client(Session session, string couponCode)
			{
				this.session = session;
				this.couponCode = couponCode;
			}

			public Task PostCouponAfterApply(string report, CancellationToken ct = default(CancellationToken))
			{
				return session.GetService<AssetsService>().RedeemCoupon(couponCode, ct, report);
			}
		}

		/// <summary>
		/// "OK" when the code resolved; its coupons; the client that redeems it.
		/// </summary>
		public class Result
		{
			public string Status { get; set; }
			public List<ResolvedCoupon> Coupons { get; set; } = new List<ResolvedCoupon>();
			public Client _Client { get; set; }
		}
	}
}
