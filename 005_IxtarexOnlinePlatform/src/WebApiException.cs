using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A failed call of the online web API, with the error code its answer named (for example
	/// "unprocessable_entity").
	/// </summary>
	public class WebApiException : OnlineRequestFailedException
	{
		public WebApiException(string message, string errorCode, HttpResponseMessage failedRequestResponse = null, FedRequestMessage request = null)
			: base(message, failedRequestResponse, request)
		{
			ErrorCode = errorCode;
		}

		public string ErrorCode { get; }
	}
}
