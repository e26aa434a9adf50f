/*
 * Wraps visibility text as a StringKind with implicit conversions both ways; a null ClanVisibility
 * converts to a null string.
 */
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Who sees a clan.
	/// </summary>
	[JsonConverter(typeof(StringKind<ClanVisibility>.Converter))]
	public class ClanVisibility : StringKind<ClanVisibility>
	{
		public static implicit operator ClanVisibility(string value) => Make(value);
		public static implicit operator string(ClanVisibility value) => value?.Value;
	}
}
