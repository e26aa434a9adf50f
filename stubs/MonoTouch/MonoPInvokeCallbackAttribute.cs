// Stand-in for iOS (MonoTouch): marks a static method that native code calls back.
using System;

namespace MonoTouch
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type delegateType)
		{
			DelegateType = delegateType;
		}

		public Type DelegateType { get; private set; }
	}
}
