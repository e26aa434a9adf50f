using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A pending request between users: a connection, a clan membership or an invitation; the
	/// requester and the user to connect to as the service names them, the clan a clan request
	/// is about, and the game it was made in.
	/// </summary>
	public class SocialRequestObject
	{
		public enum RequestState
		{
			Pending,
			Accepted,
			Rejected,
		}

		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("type")]
		public string Type { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("requester")]
		public SocialConnection Requester { get; set; }

		[JsonProperty("connector")]
		public SocialConnection Connector { get; set; }

		[JsonProperty("recipient")]
		public SocialConnection Recipient { get; set; }

		[JsonProperty("group")]
		public Clan Clan { get; set; }

		[JsonProperty("game")]
		public string Game { get; set; }

		[JsonProperty("target")]
		public Credential Target { get; set; }

		[JsonProperty("data")]
		public JObject RequestData { get; set; }

		[JsonProperty("creation")]
		public System.DateTime Creation { get; set; }
	}
}
