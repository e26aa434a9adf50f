using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform.Configuration;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The entry to the online services: starts from the environment switcher's URL, reads from it
	/// the catalogue of service URLs for the datacenter, and sends the requests of every session.
	/// </summary>
	public class Federation
	{
		/// <summary>
		/// How lobby commands travel.
		/// </summary>
		public enum Protocol
		{
			HttpPost
		}

		private static readonly HttpRequestOptionsKey<bool> BufferContent = new HttpRequestOptionsKey<bool>(nameof(BufferContent));

		/// <summary>
		/// Reads the body within the send, so that the request's timeout covers it too.
		/// </summary>
		private class BufferingHandler : DelegatingHandler
		{
			public BufferingHandler(HttpMessageHandler innerHandler) : base(innerHandler)
			{
			}

			protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
			{
				var response = await base.SendAsync(request, ct);
				if (request.Options.TryGetValue(BufferContent, out bool buffer) && buffer)
				{
					await response.Content.LoadIntoBufferAsync(ct);
				}
				return response;
			}
		}

		private readonly Uri environmentSwitcherUri;
		private readonly HttpClient client;
		private readonly Dictionary<Session, int> pendingRequests = new Dictionary<Session, int>();
		private Task<Dictionary<string, Uri>> catalogue;

		public Federation(string clientId, string environmentSwitcherUrl, string datacenter, int defaultTimeoutMS, int retryCount, Protocol protocol)
		{
			ClientId = clientId;
			environmentSwitcherUri = new Uri(environmentSwitcherUrl);
			DatacenterName = datacenter;
			DefaultTimeout = new AsyncTimeout(defaultTimeoutMS);
			RetryCount = retryCount;
			LobbyProtocol = protocol;
			client = new HttpClient(new FedRequestHandler(new BufferingHandler(new HttpClientHandler()), this)) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
		}

		public string ClientId { get; private set; }
		public string DatacenterName { get; private set; }
		public AsyncTimeout DefaultTimeout { get; set; }

		/// <summary>
		/// How many times reading the catalogue is tried before its failure is reported.
		/// </summary>
		public int RetryCount { get; private set; }
		public Protocol LobbyProtocol { get; private set; }

		/// <summary>
		/// Raised when the environment switcher moves this client to another datacenter.
		/// </summary>
		public event EventHandler<string> DatacenterChanged;

		/// <summary>
		/// Moves this client to another datacenter: its service catalogue is read again from there.
		/// </summary>
		public void SetDatacenter(string datacenter)
		{
			if (string.IsNullOrEmpty(datacenter) || datacenter == DatacenterName)
			{
				return;
			}
			lock (pendingRequests)
			{
				DatacenterName = datacenter;
				catalogue = null;
			}
			DatacenterChanged?.Invoke(this, datacenter);
		}

		/// <summary>
		/// Raised after each request, sent or failed.
		/// </summary>
		public event EventHandler<FedRequestMessage> RequestEnded;

		public Task<Session> OpenSession(Credential credential, string password, string deviceId, IReadOnlyDictionary<string, object> deviceArgs = null, List<string> initialScopes = null, CancellationToken ct = default(CancellationToken))
		{
			return Session.GetSession(this, credential, password, deviceId, deviceArgs, initialScopes, ct);
		}

		public Task<SessionForUser> OpenSessionForUser(Credential credential, string password, Credential forUser, string deviceId, IReadOnlyDictionary<string, object> deviceArgs = null, List<string> initialScopes = null, CancellationToken ct = default(CancellationToken))
		{
			return SessionForUser.GetSessionForUser(this, credential, password, forUser, deviceId, deviceArgs, initialScopes, ct);
		}

		/// <summary>
		/// The environment switcher's status for this client; a name it does not know reads as Ok.
		/// </summary>
		public async Task<ConfigStatus> GetEveStatus(CancellationToken ct)
		{
			using (var request = new FedRequestMessage(OnlineService.EnvironmentSwitcher, $"config/{Uri.EscapeDataString(ClientId)}/status", null))
			using (var response = await SendRequest(request, ct))
			{
				string status = Json.LoadObject(await response.GetMessage()).SafeGetString("status");
				return Enum.TryParse(status, true, out ConfigStatus value) ? value : ConfigStatus.Ok;
			}
		}

		public int PendingRequestCountForSession(Session session)
		{
			lock (pendingRequests)
			{
				return session != null && pendingRequests.TryGetValue(session, out int count) ? count : 0;
			}
		}

		/// <summary>
		/// The base URI of a service: the environment switcher's own, or the catalogue's entry.
		/// </summary>
		public async Task<Uri> GetServiceUri(OnlineService service, CancellationToken ct)
		{
			if ((string)service == OnlineService.EnvironmentSwitcher)
			{
				return environmentSwitcherUri;
			}
			Task<Dictionary<string, Uri>> task;
			lock (pendingRequests)
			{
				task = catalogue ?? (catalogue = LoadCatalogue());
			}
			Dictionary<string, Uri> urls;
			try
			{
				urls = await task.WithCancellation(false, ct);
			}
			catch (Exception) when (!ct.IsCancellationRequested)
			{
				// A failed read is tried again by the next request.
				lock (pendingRequests)
				{
					if (catalogue == task)
					{
						catalogue = null;
					}
				}
				throw;
			}
			if (!urls.TryGetValue(service.ToString(), out Uri uri))
			{
				throw new OnlineRequestFailedException($"Service {service} is not in the catalogue of {DatacenterName}");
			}
			return uri;
		}

		private async Task<Dictionary<string, Uri>> LoadCatalogue()
		{
			for (int attempt = 1; ; attempt++)
			{
				try
				{
					using (var request = new FedRequestMessage(OnlineService.EnvironmentSwitcher, $"config/{Uri.EscapeDataString(ClientId)}", null))
					{
						request.Parameters.TryAdd("datacenter", DatacenterName);
						using (var response = await SendRequest(request, CancellationToken.None))
						{
							var json = Json.LoadObject(await response.GetMessage());
							var urls = new Dictionary<string, Uri>();
							foreach (var property in ((JObject)json["services"]).Properties())
							{
								urls[property.Name] = new Uri(property.Value.ToString());
							}
							string datacenter = json.SafeGetString("datacenter");
							if (!string.IsNullOrEmpty(datacenter) && datacenter != DatacenterName)
							{
								DatacenterName = datacenter;
								DatacenterChanged?.Invoke(this, datacenter);
							}
							return urls;
						}
					}
				}
				catch (Exception ex) when (attempt < RetryCount && !(ex is UpgradeRequiredException))
				{
					Log.Warning($"Reading the service catalogue failed, attempt {attempt}", LogCategory.Online, null, ex);
				}
			}
		}

		public Task<HttpResponseMessage> SendRequest(FedRequestMessage request, CancellationToken ct, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			return SendRequest(request, HttpCompletionOption.ResponseContentRead, ct, file, member, line);
		}

		/// <summary>
		/// Adds the access token of the request's scopes, sends it, and throws the request
		/// exceptions for a failed answer.
		/// </summary>
		public async Task<HttpResponseMessage> SendRequest(FedRequestMessage request, HttpCompletionOption completionOption, CancellationToken ct, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			Session session = request.Session;
			lock (pendingRequests)
			{
				if (session != null)
				{
					pendingRequests[session] = PendingRequestCountForSession(session) + 1;
				}
			}
			HttpResponseMessage response;
			try
			{
				if (!request.HasTimeout)
				{
					request.Timeout = DefaultTimeout;
				}
				if (request.Scope != null && session != null && !request.Parameters.ContainsKey("access_token"))
				{
					string token = await session.GetAccessToken(request.Scope.Split(' '), true, null, ct);
					request.Parameters["access_token"] = token;
				}
				ct.ThrowIfCancellationRequested(request);
				await request.ResolveUri(this, ct);
				request.Options.Set(BufferContent, completionOption == HttpCompletionOption.ResponseContentRead);
				response = await client.SendAsync(request, completionOption, ct);
			}
			finally
			{
				lock (pendingRequests)
				{
					if (session != null && --pendingRequests[session] == 0)
					{
						pendingRequests.Remove(session);
					}
				}
				RequestEnded?.Invoke(this, request);
			}
			return response.EnsureSuccessStatusCode(request, file, member, line);
		}
	}
}
