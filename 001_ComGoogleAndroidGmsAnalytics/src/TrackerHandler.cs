/*
 * Gives managed code a handle to a Java-side object, adding no behaviour beyond the bridging
 * constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Gms.Analytics
{
	public class TrackerHandler : Java.Lang.Object
	{
        /// <summary>
        /// The base class applies the ownership flag to the raw JNI reference.
        /// </summary>
        public TrackerHandler(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
