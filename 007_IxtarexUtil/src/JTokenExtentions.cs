using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Util
{
	/// <summary>
	/// Reads typed values from JSON objects; a missing key, a null object or a value of another
	/// type gives the default instead of throwing.
	/// </summary>
	public static class JTokenExtentions
	{
		public static string SafeGetString(this JToken token, string key, string defaultValue = null)
		{
			var value = Get(token, key);
			return value == null ? defaultValue : value.ToString();
		}

		public static int SafeGetInt(this JToken token, string key, int defaultValue = 0)
		{
			var value = Get(token, key);
			try
			{
				return value == null ? defaultValue : value.ToObject<int>();
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		public static long SafeGetLong(this JToken token, string key, long defaultValue = 0)
		{
			var value = Get(token, key);
			try
			{
				return value == null ? defaultValue : value.ToObject<long>();
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// True when the key holds a value that is not empty.
		/// </summary>
		public static bool HasValue(this JToken token, string key)
		{
			return !Get(token, key).IsNullOrEmpty();
		}

		public static bool SafeGetBool(this JToken token, string key, bool defaultValue = false)
		{
			var value = Get(token, key);
			try
			{
				return value == null ? defaultValue : value.ToObject<bool>();
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		public static DateTime SafeGetDateTime(this JToken token, string key)
		{
			var value = Get(token, key);
			if (value == null)
			{
				return DateTime.MinValue;
			}
			if (value.Type == JTokenType.Date)
			{
				return value.ToObject<DateTime>().ToUniversalTime();
			}
			return DateTimeUtil.FromISO8601(value.ToString());
		}

		public static T[] SafeGetArray<T>(this JToken token, string key, T[] defaultValue = null)
		{
			var array = Get(token, key) as JArray;
			return array?.Select(x => x.ToObject<T>()).ToArray() ?? defaultValue;
		}

		public static T SafeGet<T>(this JToken token, string key, T defaultValue = default(T))
		{
			var value = Get(token, key);
			try
			{
				return value == null ? defaultValue : value.ToObject<T>();
			}
			catch (Exception)
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// True for null, JSON null, an empty string and a container with nothing in it.
		/// </summary>
		public static bool IsNullOrEmpty(this JToken token)
		{
			return token == null
				|| token.Type == JTokenType.Null
				|| (token.Type == JTokenType.String && token.ToString().Length == 0)
				|| (token is JContainer && !token.HasValues);
		}

		public static int ToInt32(this JToken token)
		{
			return token.ToObject<int>();
		}

		private static JToken Get(JToken token, string key)
		{
			var value = (token as JObject)?[key];
			return value == null || value.Type == JTokenType.Null ? null : value;
		}
	}
}
