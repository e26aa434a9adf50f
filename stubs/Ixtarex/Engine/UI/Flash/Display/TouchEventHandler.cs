// Stand-in for the engine's Flash UI runtime: the handler of touch events.
namespace Ixtarex.Engine.UI.Flash.Display
{
	public delegate void TouchEventHandler(object sender, TouchEventArgs touchEvent);
}
