/*
 * Wraps one parameter value with an optional format string. It renders the value as text for query
 * strings and forms, or as a JToken for JSON bodies. The implicit conversions let builders write
 * Parameters["x"] = 5 or = true directly. A Credential needs an explicit cast.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// One request parameter's value, written as text in a form or as a JSON value.
	/// </summary>
	public class RequestValue
	{
		private readonly object value;
		private readonly string format;

		public RequestValue(object value, string format = null)
		{
			this.value = value;
			this.format = format;
		}

		public object Value => value;

		public JToken ToJToken()
		{
			if (value is JToken token)
			{
				return token;
			}
			// A Credential goes into JSON as its string form, not as a serialized object.
			if (value is Credential credential)
			{
				return credential.ToString();
			}
			// A DateTime with a format becomes a JSON string in that format. Without a format,
			// Json.NET converts the date itself.
			if (value is DateTime date && format != null)
			{
				return ToString();
			}
			return value == null ? JValue.CreateNull() : JToken.FromObject(value);
		}

		public override string ToString()
		{
			switch (value)
			{
				case null:
					return "";
				case string text:
					return text;
				case bool flag:
					// Written in lower case, where bool.ToString would give "True".
					return flag ? "true" : "false";
				case JToken token:
					return token.ToString(Formatting.None);
				case DateTime date:
					// Without a format, the round-trip "o" pattern is used. The invariant culture
					// keeps the text the same on any machine locale.
					return date.ToString(format ?? "o", CultureInfo.InvariantCulture);
				case IFormattable formattable:
					// Other numbers also use the invariant culture, so 1.5 is written as "1.5"
					// with a dot whatever the locale.
					return formattable.ToString(format, CultureInfo.InvariantCulture);
				default:
					return value.ToString();
			}
		}

		public static implicit operator RequestValue(string value) => new RequestValue(value);
		public static implicit operator RequestValue(int value) => new RequestValue(value);
		public static implicit operator RequestValue(long value) => new RequestValue(value);
		public static implicit operator RequestValue(bool value) => new RequestValue(value);
		public static implicit operator RequestValue(JToken value) => new RequestValue(value);
		public static explicit operator RequestValue(Credential value) => new RequestValue(value);
	}
}
