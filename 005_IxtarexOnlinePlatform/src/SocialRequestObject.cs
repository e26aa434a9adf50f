using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A pending request between users: a connection, a clan membership or an invitation.
	/// </summary>
	public class SocialRequestObject
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("type")]
		public string Type { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("requester")]
		public Credential Requester { get; set; }

		[JsonProperty("target")]
		public Credential Target { get; set; }

		[JsonProperty("data")]
		public JObject RequestData { get; set; }

		[JsonProperty("creation")]
		public System.DateTime Creation { get; set; }
	}
}
