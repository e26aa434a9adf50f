using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	public static class JsonUtils
	{
		/// <summary>
		/// The compact JSON text of a value, as requests carry it.
		/// </summary>
		public static string ToJson(object value)
		{
			return JsonConvert.SerializeObject(value, Formatting.None);
		}
	}
}
