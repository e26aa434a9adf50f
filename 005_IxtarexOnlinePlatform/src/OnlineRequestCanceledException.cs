/*
 * Defines the exception raised when a federation request is cancelled, plus a token helper that
 * logs and throws it. Because it derives from OperationCanceledException, handlers that catch that
 * type still catch it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{
	public static class CancellationTokenExtension
	{
		public static void ThrowIfCancellationRequested(this CancellationToken token, FedRequestMessage request)
		{
			if (token.IsCancellationRequested)
			{
				Log.Error($"[{request.Session?.FedId}] Request {request.RequestUri} cancelled", LogCategory.Online);
				throw new OnlineRequestCanceledException($"Request {request.RequestUri} cancelled", (HttpResponseMessage)null, request);
			}
		}
	}

	public class OnlineRequestCanceledException : OperationCanceledException, IOnlineRequestException
	{
		/// <summary>
		/// A single response, even null, becomes a one-element list, so Responses is never empty
		/// after this constructor while Response may still be null.
		/// </summary>
		public OnlineRequestCanceledException(string message, HttpResponseMessage failedRequestResponse = null, FedRequestMessage request = null, Exception innerException = null)
			: this(message, new List<HttpResponseMessage> {failedRequestResponse}, request, innerException)
		{
			
		}

		public OnlineRequestCanceledException(string message, List<HttpResponseMessage> failedRequestResponses, FedRequestMessage request = null, Exception innerException = null)
			: base(message, innerException)
		{
			Responses = failedRequestResponses;
			FedRequest = request;
		}

		public List<HttpResponseMessage> Responses { get; private set; }
		public FedRequestMessage FedRequest { get; private set; }
		public HttpResponseMessage Response 
		{ 
			get 
			{ 
				// Response is the last entry, so with several responses it is the most recent one.
				if((Responses?.Count ?? 0) == 0) return null;
				return Responses[Responses.Count-1];
			} 
		}
		public string Reason { get { return "Canceled"; } }
	}
}
