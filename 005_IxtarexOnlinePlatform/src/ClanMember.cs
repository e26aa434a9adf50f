using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A member of a clan as the clan service lists it.
	/// </summary>
	public class ClanMember
	{
		[JsonProperty("credential")]
		public Credential Credential { get; set; }

		[JsonProperty("fed_id")]
		public Credential FedId { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("role")]
		public string Role { get; set; }

		[JsonProperty("score")]
		public int Score { get; set; }

		[JsonProperty("online")]
		public bool Online { get; set; }

		[JsonProperty("status_line")]
		public string StatusLine { get; set; }

		[JsonProperty("avatar")]
		public string AvatarUrl { get; set; }

		[JsonProperty("custom")]
		public CustomProperties CustomProperties { get; set; } = new CustomProperties();

		// What the game found of this member: under a legal age restriction, allowed to chat.
		[JsonIgnore]
		public bool IsUnderCOPPA_GDPRRestriction { get; set; }

		[JsonIgnore]
		public bool isChatUnlocked { get; set; }
	}
}
