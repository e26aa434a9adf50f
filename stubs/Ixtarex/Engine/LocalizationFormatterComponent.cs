// Stand-in for the engine runtime's localization formatter: how a localized string's parameters
// are written ("{name}" or "{format|name}"), the values given for them and the global ones a
// game adds, and how numbers are written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Ixtarex.Engine
{
	public class LocalizationFormatterComponent : Component
	{
		/// <summary>
		/// Separates a parameter's format from its name inside the braces.
		/// </summary>
		public char NumberedStringSeparator { get; set; } = '|';

		public LanguageInfo DefaultLanguage { get; set; } = LanguageInfo.English;

		/// <summary>
		/// A value the game gives for a parameter that a string names but its caller does not.
		/// </summary>
		protected virtual bool TryGetGlobalParam(string namedParam, out object namedParamValue)
		{
			namedParamValue = null;
			return false;
		}

		/// <summary>
		/// The string's text with each parameter replaced by its value, given or global; a
		/// parameter with neither stays as written.
		/// </summary>
		public string FormatString(Culture culture, LocId locId, LocParams locParams, bool flag, Dictionary<string, object> formatParams)
		{
			string text = World.Localization.FormatString(locId, formatParams ?? new Dictionary<string, object>());
			return Regex.Replace(text, @"\{(?:[^{}|]*\|)?([^{}|]+)\}", m => TryGetGlobalParam(m.Groups[1].Value, out object value) ? value?.ToString() : m.Value);
		}

		public string FormatNumber(Culture culture, long value)
		{
			return value.ToString("N0", CultureInfo.InvariantCulture);
		}

		public string FormatNumber(Culture culture, float value)
		{
			return value.ToString((culture?.Language ?? DefaultLanguage).DoubleNumberFormat, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Prepares a name for the font of the language its letters need (the check gives that
		/// language, or null); with no font renderer the text is unchanged.
		/// </summary>
		public string ApplyIdealFont(string text, Func<string, LanguageInfo, LanguageInfo> languageCheck)
		{
			return text;
		}
	}
}
