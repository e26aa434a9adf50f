using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The environment switcher refused this client's version.
	/// </summary>
	public class UpgradeRequiredException : OnlineRequestFailedException
	{
		public UpgradeRequiredException(string message, HttpResponseMessage response, FedRequestMessage request)
			: base(message, response, request)
		{
		}
	}
}
