// Stand-in for the engine's Flash UI runtime: the handler of touch events.
namespace Ixtarex.Engine.UI.Flash.Events
{
	public delegate void TouchEventHandler(object sender, TouchEventArgs touchEvent);
}
