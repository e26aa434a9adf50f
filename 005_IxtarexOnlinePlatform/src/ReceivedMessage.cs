using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform.Api
{
	/// <summary>
	/// A message read from an inbox: its kind, its sender and text, and all its fields.
	/// </summary>
	public class ReceivedMessage
	{
		public ReceivedMessage(JObject json)
		{
			AdditionalData = json;
		}

		public string Id => AdditionalData.SafeGetString("id");
		public string Type => AdditionalData.SafeGetString("type");
		public Credential Sender => AdditionalData.SafeGetString("from");
		public string Text => AdditionalData.SafeGetString("text");
		public JObject AdditionalData { get; private set; }
	}
}
