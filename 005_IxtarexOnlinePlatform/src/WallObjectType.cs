using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Whose wall it is: a user's or a clan's.
	/// </summary>
	[JsonConverter(typeof(StringKind<WallObjectType>.Converter))]
	public class WallObjectType : StringKind<WallObjectType>
	{
		public static implicit operator WallObjectType(string value) => Make(value);
		public static implicit operator string(WallObjectType value) => value?.Value;
	}
}
