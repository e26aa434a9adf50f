using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A lobby request that the lobby answered without success; it keeps the lobby's answer.
	/// </summary>
	public class AnubisRequestFailedException : ConnectionException, IAnubisRequestException
	{
		public AnubisRequestFailedException(string message, JObject response) : base(message)
		{
			Response = response;
		}

		public JObject Response { get; private set; }
	}
}
