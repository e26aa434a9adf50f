/*
 * Defines the exception raised when a federation request runs past its timeout, carrying the
 * request and any responses, with Reason always 'Timeout'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;

namespace Ixtarex.OnlinePlatform
{
	public class OnlineRequestTimeout : TimeoutException, IOnlineRequestException
	{
		public OnlineRequestTimeout(string message, HttpResponseMessage failedRequestResponse = null, FedRequestMessage request = null, Exception innerException = null)
			: this(message, new List<HttpResponseMessage>{failedRequestResponse}, request, innerException)
		{
			
		}

		public OnlineRequestTimeout(string message, List<HttpResponseMessage> failedRequestResponses, FedRequestMessage request = null, Exception innerException = null)
			: base(message, innerException)
		{
			// The list is stored as given, not copied, so later changes to the caller's list are
			// visible here.
			Responses = failedRequestResponses;
			FedRequest = request;
		}

		public List<HttpResponseMessage> Responses { get; private set; }
		public FedRequestMessage FedRequest { get; private set; }
		/// <summary>
		/// Null when the list is null or empty.
		/// </summary>
		public HttpResponseMessage Response { get { return Responses?.LastOrDefault(); } }

		public string Reason { get { return "Timeout"; } }
	}
}
