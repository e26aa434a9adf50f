using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A service's reply with its body parsed as JSON; an empty body gives a null Token.
	/// </summary>
	public class JsonResponse
	{
		public JsonResponse(HttpResponseMessage httpResponseMessage, JToken token)
		{
			HttpResponseMessage = httpResponseMessage;
			Token = token;
		}

		public HttpResponseMessage HttpResponseMessage { get; private set; }
		public JToken Token { get; private set; }

		/// <summary>
		/// The version tag of what was read, for a later conditional write.
		/// </summary>
		public System.Net.Http.Headers.EntityTagHeaderValue Etag => HttpResponseMessage?.Headers.ETag;

		/// <summary>
		/// When the server answered, from its Date header, else now.
		/// </summary>
		public DateTimeOffset Date => HttpResponseMessage?.Headers.Date ?? DateTimeOffset.UtcNow;
	}
}
