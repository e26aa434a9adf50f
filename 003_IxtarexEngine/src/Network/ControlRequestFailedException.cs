using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A control request that the peer answered without success; it keeps the request and the
	/// reply.
	/// </summary>
	public class ControlRequestFailedException : ControlRequestException
	{
		public ControlRequestFailedException(string message, JObject request, JObject reply) : base(message)
		{
			Request = request;
			Reply = reply;
		}

		public JObject Request { get; private set; }

		public JObject Reply { get; private set; }
	}
}
