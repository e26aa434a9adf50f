using System;
using System.Globalization;

namespace Ixtarex.Util
{
	/// <summary>
	/// The extensions class for the class DateTime.
	/// </summary>
	public static class DateTimeExtension
	{
		public const string Iso8601Format = "yyyy'-'MM'-'dd' 'HH':'mm':'ss'Z'";

		/// <summary>
		/// Converts a DateTime object to a UTC string (according ISO8601): yyyy-MM-dd HH:mm:ssZ.
		/// </summary>
		/// <returns>The UTC string.</returns>
		/// <param name="datetime">Datetime.</param>
		public static string ToISO8601(this DateTime datetime)
		{
			// Local and unspecified kinds are treated as local time and shifted to UTC before
			// formatting.
			return datetime.ToUniversalTime().ToString(Iso8601Format, CultureInfo.InvariantCulture.DateTimeFormat);
		}

		private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		public static long ToEpoch(this DateTime datetime)
		{
			// Rounds fractional seconds to the nearest; a local-kind value is converted to UTC
			// before subtraction.
			return Convert.ToInt64((datetime.Kind == DateTimeKind.Local ? datetime.ToUniversalTime() : datetime).Subtract(epoch).TotalSeconds, CultureInfo.InvariantCulture);
		}

		public static int GetAge(this DateTime birthday)
		{
			var today = DateTime.Today;
			// Counts 31 days per month and 372 per year so one year passes exactly on the
			// birthday: born 2000-06-15, on 2010-06-14 this gives (3720-1)/372 = 9.
			return ((today.Year - birthday.Year) * 372 + (today.Month - birthday.Month) * 31 + (today.Day - birthday.Day)) / 372;
		}

		public static int? GetAge(this DateTime? birthday)
		{
			if (birthday == null)
				return null;

			return GetAge(birthday.Value);
		}
	}
}
