using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Who may join a clan: anyone, or those the owner approves.
	/// </summary>
	[JsonConverter(typeof(StringKind<ClanMembership>.Converter))]
	public class ClanMembership : StringKind<ClanMembership>
	{
		public static readonly ClanMembership Open = "open";
		public static readonly ClanMembership OwnerApproved = "approval";

		public static implicit operator ClanMembership(string value) => Make(value);
		public static implicit operator string(ClanMembership value) => value?.Value;
	}
}
