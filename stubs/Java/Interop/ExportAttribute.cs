// Stand-in for the Android host (Mono.Android): Java.Interop, whose namespace the bindings import.
using System;

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ExportAttribute : Attribute
	{
	}
}
