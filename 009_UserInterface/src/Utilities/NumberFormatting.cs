/*
 * Extension forms of TextUtilities' number and percentage formatters, so a value can be written as
 * value.FormatNumber(). Each overload only forwards its arguments.
 */
namespace UserInterface.Utilities
{
	/// <summary>A number written as TextUtilities.FormatNumber writes it, called on the number itself.</summary>
	public static class NumberFormatting
	{
		/// <summary>
		/// The defaults here (9 digits, 0 decimals, 1 abbreviated decimal) are always passed
		/// explicitly, so any defaults TextUtilities has of its own never apply through these
		/// methods.
		/// </summary>
		public static string FormatNumber(this int value, int maxDigits = 9, int decimals = 0, int abbreviatedDecimals = 1)
			=> TextUtilities.FormatNumber(value, maxDigits, decimals, abbreviatedDecimals);

		public static string FormatNumber(this uint value, int maxDigits = 9, int decimals = 0, int abbreviatedDecimals = 1)
			=> TextUtilities.FormatNumber(value, maxDigits, decimals, abbreviatedDecimals);

		public static string FormatNumber(this long value, int maxDigits = 9, int decimals = 0, int abbreviatedDecimals = 1)
			=> TextUtilities.FormatNumber(value, maxDigits, decimals, abbreviatedDecimals);

		/// <summary>
		/// Percentages take no options and go straight through.
		/// </summary>
		public static string FormatPercentage(this float value) => TextUtilities.FormatPercentage(value);

		public static string FormatPercentage(this double value) => TextUtilities.FormatPercentage(value);

		public static string FormatNumber(this float value, int maxDigits = 9, int decimals = 0, int abbreviatedDecimals = 1)
			=> TextUtilities.FormatNumber(value, maxDigits, decimals, abbreviatedDecimals);
	}
}
