using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// What the failed, timed out and cancelled request exceptions share.
	/// </summary>
	public interface IOnlineRequestException
	{
		string Reason { get; }
		FedRequestMessage FedRequest { get; }
		HttpResponseMessage Response { get; }
	}
}
