using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Util
{
	/// <summary>
	/// Reads and writes JSON text as Newtonsoft.Json tokens.
	/// </summary>
	public static class Json
	{
		public static JToken Load(string text)
		{
			return JToken.Parse(text);
		}

		public static JObject LoadObject(this string text)
		{
			return JObject.Parse(text);
		}

		public static string ToCompactString(this JToken token)
		{
			return token.ToString(Formatting.None);
		}
	}
}
