using System.Net;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The server's first lifesign on a link (the handshake's reply) as the early popup reads it:
	/// its body, the answer's status and the transport's failure, if any.
	/// </summary>
	public class LifesignResponse
	{
		public JObject ResponseJson { get; set; }
		public HttpStatusCode ResponseHttpCode { get; set; }
		public WebException WebException { get; set; }

		/// <summary>
		/// A link only keeps a reply that the server accepted; none when there is no reply.
		/// </summary>
		public static LifesignResponse From(JObject reply)
		{
			return reply == null ? null : new LifesignResponse { ResponseJson = reply, ResponseHttpCode = HttpStatusCode.OK };
		}
	}
}
