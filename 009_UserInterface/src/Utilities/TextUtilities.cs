using System;
using System.Globalization;
using System.Linq;
using Ixtarex.Engine;

namespace UserInterface.Utilities
{
	/// <summary>How the UI writes numbers, percentages and durations.</summary>
	public static class TextUtilities
	{
		private static readonly string[] Suffixes = { "", "K", "M", "B", "T" };

		/// <summary>
		/// A number of more than maxDigits whole digits is shortened with K, M, B or T and
		/// abbreviatedDecimals decimals (12345 with 4, 2, 1 gives "12.3K"); a shorter one keeps up
		/// to decimals decimals ("12.35"), with thousands separated by commas.
		/// </summary>
		public static string FormatNumber(double value, int maxDigits = 9, int decimals = 0, int abbreviatedDecimals = 1)
		{
			double abs = Math.Abs(value);
			int suffix = 0;
			while (suffix < Suffixes.Length - 1 && Math.Floor(abs).ToString(CultureInfo.InvariantCulture).Length > maxDigits)
			{
				abs /= 1000;
				value /= 1000;
				suffix++;
			}
			int places = suffix == 0 ? decimals : abbreviatedDecimals;
			double truncated = Math.Truncate(value * Math.Pow(10, places)) / Math.Pow(10, places);
			return truncated.ToString("#,0." + new string('#', places), CultureInfo.InvariantCulture) + Suffixes[suffix];
		}

		/// <summary>A percentage with at most one decimal: 12.34 gives "12.3%".</summary>
		public static string FormatPercentage(double value)
		{
			return FormatNumber(value, 9, 1) + "%";
		}

		public static string FormatTime(double milliseconds)
		{
			return FormatTime(Time.FromMilliseconds((float)milliseconds), true, true);
		}

		/// <summary>
		/// The two largest parts of a duration that are not zero, as "1d 2h" (or "1 d 2 h" without
		/// abbreviations); seconds only when showSeconds. Below the smallest part shown, "0m".
		/// </summary>
		public static string FormatTime(Time time, bool showSeconds = true, bool useAbbr = true)
		{
			TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, Math.Floor(time.Seconds)));
			var parts = new (long value, string unit)[]
			{
				((long)span.TotalDays, "d"),
				(span.Hours, "h"),
				(span.Minutes, "m"),
				(showSeconds ? span.Seconds : 0, "s")
			};
			string separator = useAbbr ? "" : " ";
			var shown = parts.SkipWhile(p => p.value == 0).Take(2).Where(p => p.value != 0).Select(p => p.value + separator + p.unit).ToArray();
			return shown.Length == 0 ? "0" + separator + (showSeconds ? "s" : "m") : string.Join(" ", shown);
		}

		/// <summary>Hours, minutes and (when showSeconds) seconds, each written with format, joined by delimiter: "01:02:03".</summary>
		public static string FormatTimeWithDelemiter(Time time, string delimiter, bool showSeconds, string format)
		{
			TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, Math.Floor(time.Seconds)));
			string text = ((long)span.TotalHours).ToString(format) + delimiter + span.Minutes.ToString(format);
			return showSeconds ? text + delimiter + span.Seconds.ToString(format) : text;
		}
	}
}
