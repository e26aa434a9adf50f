using System;

namespace Ixtarex.Util
{
	/// <summary>
	/// Extensions of strings.
	/// </summary>
	public static class StringExtension
	{
		/// <summary>
		/// Cuts the text to at most maxLength characters.
		/// </summary>
		public static string Truncate(this string text, int maxLength)
		{
			return text.Length <= maxLength ? text : text.Substring(0, maxLength);
		}

		/// <summary>
		/// Replaces each of the given characters by the replacement.
		/// </summary>
		public static string Replace(this string text, char[] oldChars, char newChar)
		{
			var chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				if (Array.IndexOf(oldChars, chars[i]) >= 0)
				{
					chars[i] = newChar;
				}
			}
			return new string(chars);
		}

		public static DateTime FromISO8601(this string text)
		{
			return DateTimeUtil.FromISO8601(text);
		}
	}
}
