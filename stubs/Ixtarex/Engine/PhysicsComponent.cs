// Stand-in for the engine runtime's physics (a native physics world): there is no native world
// here, so its handles are zero and the per-thread setup does nothing.
using System;

namespace Ixtarex.Engine
{
	public class PhysicsComponent : Component
	{
		public static void ThreadInit()
		{
		}

		public IntPtr GetWorld()
		{
			return IntPtr.Zero;
		}

		public IntPtr GetHeapAllocator()
		{
			return IntPtr.Zero;
		}
	}
}
