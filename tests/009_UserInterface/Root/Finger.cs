using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace Tests.UserInterface
{
	/// <summary>
	/// A player's finger on a list's row: once it takes touches, its touch's end and then its tap, as the device sends
	/// them on the world's frames (a list picks its row on the tap).
	/// </summary>
	static class Finger
	{
		public static async Task Tap(World world, DisplayObject row)
		{
			await UiWorld.Pump(world, () => ((InteractiveObject)row).CanTouchable() && !ButtonBase.IsSpamDisabled, 400);
			using (world.Context.Scope())
			{
				((InteractiveObject)row).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				((InteractiveObject)row).DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_TAP, true, true));
			}
		}
	}
}
