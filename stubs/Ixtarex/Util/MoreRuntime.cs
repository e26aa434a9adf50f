// Stand-in for the engine's runtime helpers: comparers that do not box.
using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	public static class MoreRuntime
	{
		public static IEqualityComparer<IntPtr> IntPtrEqualityComparer { get; } = EqualityComparer<IntPtr>.Default;
	}
}
