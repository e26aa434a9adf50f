// Stand-in for the engine's code-analysis marker: an async void method that is meant to be one.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class AsyncVoidMethodAttribute : Attribute
	{
	}
}
