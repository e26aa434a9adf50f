using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A request to one of the online services: the service and path are turned into a URI from the
	/// federation's service catalogue when it is sent, and the parameters into the query or body.
	/// </summary>
	public class FedRequestMessage : HttpRequestMessage
	{
		private AsyncTimeout? timeout;
		private bool resolved;

		public FedRequestMessage(OnlineService service, string path, Session session, string scope = null, string EventName = null)
		{
			Service = service;
			Path = path;
			Session = session;
			Scope = scope;
			this.EventName = EventName;
			ClientId = session?.ClientId;
		}

		/// <summary>
		/// A request made without a session, for the given client.
		/// </summary>
		public FedRequestMessage(OnlineService service, string path, string scope, string clientId)
		{
			Service = service;
			Path = path;
			Scope = string.IsNullOrEmpty(scope) ? null : scope;
			ClientId = clientId;
		}

		/// <summary>
		/// A request to a full URI, outside the catalogue.
		/// </summary>
		public FedRequestMessage(Uri uri, Session session, string scope = null)
		{
			BaseUri = uri;
			Session = session;
			Scope = scope;
			ClientId = session?.ClientId;
		}

		public OnlineService Service { get; private set; }
		public string Path { get; private set; }
		public Uri BaseUri { get; private set; }
		public Session Session { get; private set; }
		public string ClientId { get; private set; }
		public string EventName { get; private set; }

		/// <summary>
		/// The scopes, separated by spaces, whose access token the request carries; none sends no
		/// token.
		/// </summary>
		public string Scope { get; private set; }

		public RequestParameters Parameters { get; } = new RequestParameters();

		/// <summary>
		/// Unset, the federation's default applies.
		/// </summary>
		public AsyncTimeout Timeout
		{
			get { return timeout ?? new AsyncTimeout(0); }
			set { timeout = value; }
		}

		internal bool HasTimeout => timeout.HasValue;

		/// <summary>
		/// Unset, the scheme is the one the catalogue gives.
		/// </summary>
		public Protocol? Protocol { get; set; }

		public LogContext LogContext
		{
			get
			{
				return new LogContext(nameof(FedRequestMessage), new { Service = Service.ToString(), Path, Method = Method?.Method, RequestUri, EventName });
			}
		}

		/// <summary>
		/// Sets the URI from the catalogue and writes the parameters; later calls do nothing.
		/// </summary>
		public async Task ResolveUri(Federation fed, CancellationToken ct)
		{
			if (resolved)
			{
				return;
			}
			Uri uri = BaseUri;
			if (uri == null)
			{
				Uri serviceUri = await fed.GetServiceUri(Service, ct);
				uri = new Uri(serviceUri.AbsoluteUri.TrimEnd('/') + "/" + (Path ?? "").TrimStart('/'));
			}
			if (Protocol.HasValue)
			{
				uri = new UriBuilder(uri) { Scheme = Protocol.Value.ToString().ToLower() }.Uri;
			}
			bool inQuery = Parameters.FormatType == RequestParametersSerializationFormat.FormUrlEncodedCustom
				|| Method == HttpMethod.Get || Method == HttpMethod.Delete;
			if (Parameters.Count > 0)
			{
				if (inQuery)
				{
					var builder = new UriBuilder(uri);
					builder.Query = string.IsNullOrEmpty(builder.Query) ? Parameters.ToQueryString() : builder.Query.TrimStart('?') + "&" + Parameters.ToQueryString();
					uri = builder.Uri;
				}
				else
				{
					Content = Parameters.ToContent();
				}
			}
			RequestUri = uri;
			resolved = true;
		}

		public override string ToString()
		{
			return $"{Method} {(RequestUri?.ToString() ?? Service + "/" + Path)}";
		}
	}
}
