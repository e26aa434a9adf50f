using System;

namespace Ixtarex.Util
{
	public static class QueryStringExtension
	{
		/// <summary>
		/// Splits "a=1&amp;b=2" (with or without a leading '?') into its names and values, which
		/// stay escaped as they were.
		/// </summary>
		public static NameValueCollection ParseQueryString(this string query)
		{
			var values = new NameValueCollection();
			foreach (string pair in (query ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = pair.IndexOf('=');
				if (equals < 0)
					values.Add(pair, "");
				else
					values.Add(pair.Substring(0, equals), pair.Substring(equals + 1));
			}
			return values;
		}

		public static string UnescapeDataString(this string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}
	}
}
