using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Sends a message to a player's inbox: its text, titles and body by language or key, the
	/// gifts it carries and custom data, through the messaging service's inbox transport.
	/// </summary>
	public class GlobalMessageService : Service
	{
		public const string Transport = "inbox";

		public Task<bool> Send(Credential recipient, GlobalMessageType type, Dictionary<string, string> texts, Dictionary<string, string> titles, Dictionary<string, string> messages, List<Reward> gifts, Dictionary<string, object> customData, CancellationToken ct)
		{
			var body = new JObject
			{
				["titles"] = JObject.FromObject(titles ?? new Dictionary<string, string>()),
				["messages"] = JObject.FromObject(messages ?? new Dictionary<string, string>()),
				["gifts"] = new JArray((gifts ?? new List<Reward>()).Select(x => new JObject { ["name"] = x.Item, ["value"] = x.Quantity })),
			};
			var fields = (customData ?? new Dictionary<string, object>()).ToDictionary(x => x.Key, x => x.Value?.ToString());
			fields["gift_type"] = type.ToString();
			fields["body"] = body.ToString(Formatting.None);
			string text = JsonConvert.SerializeObject(texts ?? new Dictionary<string, string>());
			return Session.GetService<MessagingService>().GetMessaging(Transport).PostMessage(recipient, text, type: type.ToString(), message: fields, token: ct);
		}
	}
}
