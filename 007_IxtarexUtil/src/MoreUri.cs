using System;

namespace Ixtarex.Util
{
	public static class MoreUri
	{
		/// <summary>
		/// Escapes text of any length for use in a URI.
		/// </summary>
		public static string EscapeLongDataString(string text)
		{
			return Uri.EscapeDataString(text ?? "");
		}
	}
}
