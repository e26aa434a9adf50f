using System;

using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Contains some utility methods for the localization.
	/// </summary>
	public static class MoreLocalization
	{
		private const string PercentageStringId = "menu.percentage_format";
		/// <summary>
		/// Format the percentage using the localization service.
		/// </summary>
		/// <param name="value">The value to add the percentage to</param>
		public static string FormatPercentage(this LocalizationComponent localization, object value)
		{
			if ((value is int) || (value is long)) {
				// long values outside the int range make Convert.ToInt32 throw OverflowException.
				return FormatPercentage(localization, Convert.ToInt32(value));

			}
			else if (value is float || value is double) {
				return FormatPercentage(localization, Convert.ToSingle(value));
			}
			else {
				return localization.FormatString(PercentageStringId, value.ToString());
			}
		}

		/// <summary>
		/// Localizes a formattable percentage string with float value.
		/// </summary>
		/// <remarks>
		/// For instance, with <paramref name="value"/> <c>0.12f</c> and a language set to French, the call returns 
		/// <c>"12 %"</c>.
		/// </remarks>
		public static string FormatPercentage(this LocalizationComponent localization, float value)
		{
			// Values under 1% would round to "0"; for example 0.004 is formatted from 0.4 with the
			// "0" pattern instead.
			if (value > 0 && value < 0.01f) // value between 0 and 1%
            {
				return localization.FormatString(PercentageStringId, localization.FormatNumber(value * 100f, "0", null, false));
			}
			else {
				// Multiplies by 100 and rounds to a whole percent; for example 0.125 gives 12,
				// since Convert.ToInt32 rounds halves to even.
				return localization.FormatString(PercentageStringId, localization.FormatNumber(Convert.ToInt32(100 * value)));
			}
		}

		/// <summary>
		/// Localizes a formattable percentage string with int value.
		/// </summary>
		/// <remarks>
		/// For instance, with <paramref name="value"/> <c>12</c> and a language set to French, the call returns 
		/// <c>"12 %"</c>.
		/// </remarks>
		public static string FormatPercentage(this LocalizationComponent localization, int value)
		{
			return localization.FormatString(PercentageStringId, localization.FormatNumber(value));
		}
	}
}
