using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Reads the game's assets: files the assets service holds for this client.
	/// </summary>
	public class AssetsService : Service
	{
		/// <summary>
		/// The asset's bytes, or the given range of them.
		/// </summary>
		public async Task<byte[]> GetAsset(string assetName, RangeHeaderValue range, CancellationToken ct)
		{
			using (var request = AssetsApi.GetGetAssetRequest(Session, assetName))
			{
				request.Headers.Range = range;
				using (var response = await Federation.SendRequest(request, ct))
				{
					return await response.Content.ReadAsByteArrayAsync();
				}
			}
		}

		public async Task<JToken> GetJsonAsset(string assetName, CancellationToken ct)
		{
			using (var request = AssetsApi.GetGetAssetRequest(Session, assetName))
			{
				return (await JsonRequest(request, ct)).Token;
			}
		}

		public async Task<string> GetAssetMetadata(string assetName, string attribute, CancellationToken ct)
		{
			using (var request = AssetsApi.GetGetAssetMetadataRequest(Session, assetName, attribute))
			{
				return (await JsonRequest(request, ct)).Token?.ToString(Newtonsoft.Json.Formatting.None);
			}
		}

		/// <summary>
		/// Redeems a coupon code; the service answers with what the coupon gives.
		/// </summary>
		public async Task<byte[]> RedeemCoupon(string couponCode, CancellationToken ct, string report = null)
		{
			using (var request = AssetsApi.GetRedeemCouponRequest(Session, couponCode))
			{
				if (report != null)
				{
					request.Parameters.TryAdd("data", report);
				}
				using (var response = await Federation.SendRequest(request, ct))
				{
					return await response.Content.ReadAsByteArrayAsync();
				}
			}
		}

		/// <summary>
		/// What a coupon code gives, without redeeming it.
		/// </summary>
		public async Task<JToken> GetCouponInfo(string couponCode, CancellationToken ct)
		{
			using (var request = AssetsApi.GetRedeemCouponInfoRequest(Session, couponCode))
			{
				return (await JsonRequest(request, ct)).Token;
			}
		}
	}
}
