// Stand-in for the engine runtime's string helpers: reading a JSON text as a given type.
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
	public static class StringJsonExtensions
	{
		/// <summary>
		/// Reads json as a T; false, with T's default, when the text is not a T.
		/// </summary>
		public static bool TryParseJson<T>(this string json, out T result)
		{
			try
			{
				result = JsonConvert.DeserializeObject<T>(json);
				return result != null;
			}
			catch (JsonException)
			{
				result = default(T);
				return false;
			}
		}
	}
}
