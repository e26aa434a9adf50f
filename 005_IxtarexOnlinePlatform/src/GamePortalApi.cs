using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Builds a request to the game portal with the given access token.
	/// </summary>
	public static class GamePortalApi
	{
		public static FedRequestMessage SendRequest(Session session, string request, string accessToken, RequestParameters parameters)
		{
			var fedRequest = new FedRequestMessage(OnlineService.GamePortal, request, session) { Method = HttpMethod.Post };
			fedRequest.Parameters["access_token"] = accessToken;
			if (parameters != null)
			{
				fedRequest.Parameters.FormatType = parameters.FormatType;
				foreach (var parameter in parameters)
				{
					fedRequest.Parameters[parameter.Key] = parameter.Value;
				}
			}
			return fedRequest;
		}
	}
}
