/*
 * Builds DateTime values from text in the invariant culture, adjusted to UTC, or from a count of
 * seconds since the Unix epoch.
 */
using System;
using System.Globalization;

namespace Ixtarex.Util
{
	/// <summary>
	/// The extensions class for the class DateTime.
	/// </summary>
	public static class DateTimeUtil
	{
		private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime FromISO8601(string time)
		{
			DateTime result;
			// Unparsable text yields DateTime.MinValue instead of throwing an exception.
			if (DateTime.TryParse(time, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AdjustToUniversal, out result))
				return result;
			else
				return DateTime.MinValue;
		}

		public static DateTime FromEpoch(long epochTime)
		{
			return epoch.AddSeconds(epochTime);
		}

	}
}
