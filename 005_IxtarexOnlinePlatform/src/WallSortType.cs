using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The order a wall is read in.
	/// </summary>
	[JsonConverter(typeof(StringKind<WallSortType>.Converter))]
	public class WallSortType : StringKind<WallSortType>
	{
		public static implicit operator WallSortType(string value) => Make(value);
		public static implicit operator string(WallSortType value) => value?.Value;
	}
}
