/*
 * Turns HTTP responses into success or a typed exception and reads response bodies as UTF-8 text
 * for logs. EnsureSuccessStatusCode is the gate: it returns acceptable responses, and otherwise
 * logs with the caller's location and throws OnlineRequestFailedException or
 * UpgradeRequiredException carrying the request and response.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Ixtarex.Logs;

namespace Ixtarex.OnlinePlatform
{
	public static class HttpResponseMessageExtension
	{

		public static LogContext GetLogContext(this HttpResponseMessage response)
		{
			return new LogContext("HttpResponse", new
			{
				success = response?.IsSuccessStatusCode,
				code = response?.StatusCode
			});
		}

		/// <summary>
		/// Unlike the overload above, this one reads the response directly, so it is only called
		/// after the null check in EnsureSuccessStatusCode.
		/// </summary>
		public static LogContext GetLogContext(this HttpResponseMessage response, string message)
		{
			return new LogContext("HttpResponse", new
			{
				success = response.IsSuccessStatusCode,
				code = response.StatusCode,
				message = message
			});
		}

		/// <summary>
		/// The caller-info parameters are filled in at each call site and forwarded to the log, so
		/// entries point at the caller rather than at this helper.
		/// </summary>
		public static HttpResponseMessage EnsureSuccessStatusCode(this HttpResponseMessage response, FedRequestMessage request, [CallerFilePath] string file = "", [CallerMemberName]string member = "", [CallerLineNumber] int line = 0)
		{
			if (response == null)
			{
				Log.Error($"[{request.Session?.FedId}] Request {request.RequestUri} failed", request.LogContext.Add(response?.GetLogContext()), LogCategory.Online, file:file, method:member, line:line);
				throw new OnlineRequestFailedException($"Request {request.RequestUri} failed", response, request);
			}

			// A 302 Found counts as success and is handed back unchanged.
			if (response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.Found)
			{
				return response;
			}
			else if ((string)request.Service == OnlineService.EnvironmentSwitcher && response.StatusCode == HttpStatusCode.Forbidden)
			{
				// A 403 from the environment switcher service is reported as
				// UpgradeRequiredException rather than as a plain failure.
				Log.Error("Upgrade Required", request.LogContext.Add(response?.GetLogContext()), LogCategory.Online, file:file, method:member, line:line);
				throw new UpgradeRequiredException("Upgrade Required", response, request);
			}

			var responseContent = response.GetMessageSynchronously();
			var logMessage = $"[{request.Session?.FedId}] Request {request.RequestUri} failed with code {response.StatusCode} {responseContent}";
			Log.Error(logMessage, request.LogContext.Add(response.GetLogContext(responseContent)), LogCategory.Online, file:file, method:member, line:line);

			throw new OnlineRequestFailedException($"Request {request.RequestUri} failed with code {response.StatusCode} {responseContent}", response, request);
		}

		/// <summary>
		/// A null response, null content or a failed read all give an empty string; failures are
		/// logged, not thrown.
		/// </summary>
		public static async Task<string> GetMessage(this HttpResponseMessage response)
		{
			try
			{
				if (response?.Content != null)
				{
					var bytes = await response.Content.ReadAsByteArrayAsync();
					if (bytes != null)
					{
						return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error("HttpResponseMessage GetMessage failed.", LogCategory.Online, innerException: ex);
			}
			return "";
		}

		public static string GetMessageSynchronously(this HttpResponseMessage response)
		{
			try
			{
				if (response?.Content != null)
				{
					var bytesTask = response.Content.ReadAsByteArrayAsync();
					// Result is read only when the task has already finished, so this call never
					// waits; an unfinished read yields an empty string in the log and message.
					byte[] bytes = bytesTask.IsCompleted ? bytesTask.Result : null;
					if (bytes != null)
					{
						return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error("HttpResponseMessage GetMessage failed.", "Online", innerException: ex);
			}
			return "";
		}
	}

	public class OnlineRequestFailedException : Exception, IOnlineRequestException
	{
		public OnlineRequestFailedException(string message, HttpResponseMessage failedRequestResponse = null, FedRequestMessage request = null, Exception innerException = null)
			: this(message, new List<HttpResponseMessage>{failedRequestResponse}, request, innerException)
		{
			
		}

		public OnlineRequestFailedException(string message, IReadOnlyList<HttpResponseMessage> failedRequestResponses, FedRequestMessage request = null, Exception innerException = null)
			: base(message, innerException)
		{
			// The responses are copied into a new list, so later changes to the caller's list do
			// not show here.
			Responses = new List<HttpResponseMessage>(failedRequestResponses);
			FedRequest = request;
			// Reason is fixed at construction from the last response: a 404 gives 'Failed with
			// code NotFound', and no response gives 'Failed with code 0'.
			Reason = $"Failed with code {Response?.StatusCode ?? 0}";
		}

		public List<HttpResponseMessage> Responses { get; protected set; }
		public FedRequestMessage FedRequest { get; protected set; }
		public HttpResponseMessage Response { get { return Responses != null && Responses.Count > 0 ? Responses[Responses.Count - 1] : null; } }

		public string Reason { get; protected set; }
	}
}
