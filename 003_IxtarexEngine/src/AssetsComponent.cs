using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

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

		/// <summary>
		/// Resolves a coupon code with the coupon service, in the name of the world's session: its
		/// status ("OK" when the code gives something) and the coupons' store items.
		/// </summary>
		public async Task<IRISCoupon.Result> CouponRequest(string couponCode, CouponCodeType type, CancellationToken ct = default(CancellationToken))
		{
			var session = World.Authentication.Session;
			var result = new IRISCoupon.Result { Status = "ERROR", _Client = new IRISCoupon.Client(session, couponCode) };
			try
			{
				var info = await session.GetService<AssetsService>().GetCouponInfo(couponCode, ct);
				result.Status = info?.SafeGetString("status", "OK") ?? "ERROR";
				foreach (var coupon in info?["coupons"] as JArray ?? new JArray())
				{
					var resolved = new IRISCoupon.ResolvedCoupon { CouponId = coupon.SafeGetString("coupon_id", couponCode) };
					foreach (var item in coupon["shop_items"] as JArray ?? new JArray())
						resolved.Shopitems.Add(new IRISCoupon.ShopItem { Id = item.SafeGetString("id", null), Amount = item.SafeGet<int>("amount", 1) });
					result.Coupons.Add(resolved);
				}
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception)
			{
				result.Status = "ERROR";
			}
			return result;
		}

		/// <summary>
		/// The report of an applied coupon: the code, its kind and what changed in the profile.
		/// </summary>
		public static JObject GenerateCouponPayload(string couponCode, CouponCodeType type, JObject profileChange)
		{
			return new JObject { ["coupon"] = couponCode, ["type"] = type.ToString(), ["profile"] = profileChange };
		}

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
