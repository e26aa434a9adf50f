/*
 * Sits in the HTTP handler chain and, for federation requests, resolves the target URI, adds the
 * request's own timeout to the caller's token, times the inner send and logs the duration. Caller
 * cancellation propagates unchanged, while an expired timeout becomes OnlineRequestTimeout; other
 * requests pass through with only the caller's token.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
	internal class FedRequestHandler : DelegatingHandler
	{
		private Federation fed;

		public FedRequestHandler(HttpMessageHandler innerHandler, Federation fed)
			: base(innerHandler)
		{
			this.fed = fed;
		}

		protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
		{
			var fedRequest = request as FedRequestMessage;

			if (fedRequest != null)
			{
				// Explicitely resolve the request Uri before sending it
				await fedRequest.ResolveUri(fed, ct);
			}
			ct.ThrowIfCancellationRequested(fedRequest);

			using (var mergedCts = CancellationTokenSource.CreateLinkedTokenSource(ct))
			{
				if (fedRequest != null)
				{
					// The timeout starts only after URI resolution, so resolving does not use up
					// any of it.
					mergedCts.CancelAfter(new AsyncTimeout(fedRequest.Timeout));
				}
				try
				{
					Stopwatch stopwatch = new Stopwatch();
					stopwatch.Start();
					var response = await base.SendAsync(request, mergedCts.Token);
					mergedCts.Token.ThrowIfCancellationRequested();
					stopwatch.Stop();
					Log.Info($"Request {response?.RequestMessage?.RequestUri} took {stopwatch.ElapsedMilliseconds} ms",  tag:fedRequest?.LogContext.Add(response?.GetLogContext()));
					return response;
				}
				catch (OperationCanceledException ocex)
				{
					// A caller cancellation is rethrown untouched; any other cancellation here
					// comes from the merged timeout.
					if (ct.IsCancellationRequested)
						throw;

					Log.Error($"SendAsync {fedRequest} timeout", tag:fedRequest.LogContext);
					// Throw our exception with the original exception as the inner exception
					throw new OnlineRequestTimeout($"SendAsync {fedRequest} timeout", (HttpResponseMessage)null, fedRequest, ocex);
				}
			}
		}
	}
}
