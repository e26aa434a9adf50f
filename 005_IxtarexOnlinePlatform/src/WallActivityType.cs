/*
 * A string-backed kind that Json.NET reads and writes as plain text. The conversions go from a
 * string through Make and back, and a null kind gives a null string.
 */
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// What a wall post tells.
	/// </summary>
	[JsonConverter(typeof(StringKind<WallActivityType>.Converter))]
	public class WallActivityType : StringKind<WallActivityType>
	{
		public static implicit operator WallActivityType(string value) => Make(value);
		public static implicit operator string(WallActivityType value) => value?.Value;
	}
}
