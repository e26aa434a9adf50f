// Stand-in for the platform SDK's answer to an event sent to a player's account: the account and the event's attributes.
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.OnlinePlatform
{
	public class EventResponse
	{
		public string Credential { get; set; }

		public Dictionary<string, object> Attributes { get; set; } = new Dictionary<string, object>();

		public override string ToString()
		{
			return $"event to {Credential}: " + string.Join(", ", Attributes.Select(x => $"{x.Key}={x.Value}"));
		}
	}
}
