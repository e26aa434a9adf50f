using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Util
{
	public static class MoreMarshal
	{
		/// <summary>
		/// A copy of the text in native memory (ANSI, ended by a zero), which the native side
		/// frees; null gives a null pointer.
		/// </summary>
		public static IntPtr CreateNativeString(string text)
		{
			return text == null ? IntPtr.Zero : Marshal.StringToHGlobalAnsi(text);
		}
	}
}
