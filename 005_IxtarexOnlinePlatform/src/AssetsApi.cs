/*
 * Builds requests for the Asset service: listing assets, fetching one asset, its metadata or its
 * URL, and redeeming or inspecting a coupon, mostly with the session federation's client id in the
 * path. None of them set a method, so each keeps FedRequestMessage's default.
 */
namespace Ixtarex.OnlinePlatform
{
    public static class AssetsApi
    {
        public static FedRequestMessage GetGetAssetsRequest(Session session)
		{

			return new FedRequestMessage(OnlineService.Asset, $"assets/{session.Federation.ClientId}", session);
		}
        
        /// <summary>
        /// This builder takes no session: the client id is given directly and passed to the
        /// constructor along with an empty string.
        /// </summary>
        public static FedRequestMessage GetGetAssetRequest(string clientId, string assetName)
		{

			return new FedRequestMessage(OnlineService.Asset, $"assets/{clientId}/{assetName}", "", clientId);
		}
        
        public static FedRequestMessage GetGetAssetRequest(Session session, string assetName)
		{

			return new FedRequestMessage(OnlineService.Asset, $"assets/{session.Federation.ClientId}/{assetName}", session);
		}
        
        public static FedRequestMessage GetGetAssetMetadataRequest(Session session, string assetName, string attribute = null)
		{
            var path = $"assets/{session.Federation.ClientId}/{assetName}/metadata";
            // The attribute segment is added only when non-empty, e.g. asset "hero" with attribute
            // "size" gives assets/{client}/hero/metadata/size.
            if(!string.IsNullOrEmpty(attribute))
            {
                path = $"{path}/{attribute}";
            }
			return new FedRequestMessage(OnlineService.Asset, path, session);
		}
        
        public static FedRequestMessage GetGetAssetUrlRequest(Session session, string assetName)
		{

			return new FedRequestMessage(OnlineService.Asset, $"assets/{session.Federation.ClientId}/{assetName}/url", session);
		}
        
        public static FedRequestMessage GetRedeemCouponRequest(Session session, string couponCode)
		{

			return new FedRequestMessage(OnlineService.Asset, $"coupons/{session.Federation.ClientId}/{couponCode}", session);
		}
        
        public static FedRequestMessage GetRedeemCouponInfoRequest(Session session, string couponCode)
		{

			return new FedRequestMessage(OnlineService.Asset, $"coupons/{session.Federation.ClientId}/{couponCode}/info", session);
		}
    }
    
}
