// Stand-in for the engine's Flash UI runtime: the touch settings and the reset of touches in
// progress (when the controller takes over).
using System;

namespace Ixtarex.Engine
{
	public class TouchManager
	{
		public static int HOLD_DELAY = 500;
		public static int TAP_DELAY = 300;
		public static int TAP_MAX_DISTANCE = 20;

		public event EventHandler ControllerReset;

		public void Reset()
		{
			ControllerReset?.Invoke(this, EventArgs.Empty);
		}
	}
}
