// Stand-in for the engine runtime's physics (a native physics world): there is no native world
// here, so its handles are zero and the per-thread setup does nothing.
using System;

namespace Ixtarex.Engine
{
	public class PhysicsComponent : Component
	{
		// The collision layer of the name (none for a name the physics does not know).
		public CollisionMask NameToCollisionMask(string name) => Enum.TryParse(name, out CollisionMask mask) ? mask : CollisionMask.None;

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
