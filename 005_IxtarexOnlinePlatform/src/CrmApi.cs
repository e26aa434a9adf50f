namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Requests of the CRM's configuration service: a named configuration of the game.
	/// </summary>
	public static class CrmApi
	{
		public const string Scope = "config";

		public static FedRequestMessage GetConfigRequest(Session session, string name)
		{
			var request = new FedRequestMessage(OnlineService.Configuration, $"configs/{System.Uri.EscapeDataString(name)}", session, Scope);
			request.Method = System.Net.Http.HttpMethod.Get;
			return request;
		}
	}
}
