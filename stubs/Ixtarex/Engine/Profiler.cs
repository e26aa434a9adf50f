// Stand-in for the engine's profiler: scoped events mark nothing (there is no profiling tool here).
using System;

namespace Ixtarex.Engine
{
	public static class Profiler
	{
		sealed class Scope : IDisposable
		{
			public void Dispose()
			{
			}
		}

		public static IDisposable NewScopedEvent(string name) => new Scope();

		public static IDisposable NewTimedScope(string name) => new Scope();
	}
}
