/*
 * Holds a clan as the social service returns it, plus a Session and member list that its JSON
 * never fills. GetAllMembers sends ClanApi's member-list request through that Session and replaces
 * Members, after which Me can find the session's own entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A clan as the clan service describes it; its members are read with GetAllMembers.
	/// </summary>
	public class Clan
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("category")]
		public string Category { get; set; }

		[JsonProperty("description")]
		public string Description { get; set; }

		[JsonProperty("member_limit")]
		public int MemberLimit { get; set; }

		[JsonProperty("member_count")]
		public int MemberCount { get; set; }

		[JsonProperty("membership")]
		public ClanMembership Membership { get; set; }

		[JsonProperty("type")]
		public ClanType Type { get; set; }

		[JsonProperty("visibility")]
		public ClanVisibility Visibility { get; set; }

		[JsonProperty("avatar")]
		public string AvatarUrl { get; set; }

		[JsonProperty("score")]
		public int Score { get; set; }

		[JsonProperty("custom")]
		public CustomProperties CustomProperties { get; set; } = new CustomProperties();

		/// <summary>
		/// Empty until GetAllMembers runs; JsonIgnore keeps this and Session out of the JSON, so a
		/// deserialized clan needs a Session assigned.
		/// </summary>
		[JsonIgnore]
		public List<ClanMember> Members { get; set; } = new List<ClanMember>();

		[JsonIgnore]
		public Session Session { get; set; }

		/// <summary>
		/// The session's own member entry, once the members are read.
		/// </summary>
		[JsonIgnore]
		public ClanMember Me => Members.FirstOrDefault(x => Session != null && (x.FedId == Session.FedId || x.Credential == Session.Credential));

		public async Task GetAllMembers(CancellationToken ct)
		{
			using (var request = ClanApi.ListMembers(Session, Id))
			{
				var response = await Session.JsonRequest(request, ct);
				// Needs Session set. A token that is not a JSON array gives an empty list, and
				// MemberCount then follows the list rather than member_count.
				Members = (response.Token as JArray)?.ToObject<List<ClanMember>>() ?? new List<ClanMember>();
				MemberCount = Members.Count;
			}
		}
	}
}
