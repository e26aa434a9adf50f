/*
 * Converts a string to and from its raw UTF-16 code units by copying char memory into bytes, two
 * bytes per char; for example, "abc" becomes 6 bytes.
 */
using System;

namespace Ixtarex.Util
{
	public static class ConvertExtensions
	{
		public static Byte[] GetBytes(this string str)
		{
			Byte[] bytes = new Byte[str.Length * sizeof(Char)];
			Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}

		public static String GetString(this byte[] bytes)
		{
			var chars = new Char[bytes.Length / sizeof(char)];
			Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
			return new String(chars);
		}
	}
}
