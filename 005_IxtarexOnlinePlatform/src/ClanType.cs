using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The kind of group a clan says it is.
	/// </summary>
	[JsonConverter(typeof(StringKind<ClanType>.Converter))]
	public class ClanType : StringKind<ClanType>
	{
		public static implicit operator ClanType(string value) => Make(value);
		public static implicit operator string(ClanType value) => value?.Value;
	}
}
