// Stand-in for the engine runtime's interface of a managed object that wraps a native one.
using System;

namespace Ixtarex.Engine
{
	public interface INativeReference
	{
		IntPtr Self { get; }
	}
}
