// Stand-in for the Android host (Mono.Android): the base of every managed wrapper of a Java object.
using System;
using Android.Runtime;

namespace Java.Lang
{
	public class Object
	{
		public IntPtr Handle { get; private set; }

		public Object()
		{
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			Handle = handle;
		}
	}
}
