// Stand-in for the engine's Flash UI runtime: the handler of a UI event.
namespace Ixtarex.Engine.UI.Flash.Events
{
	public delegate void EventDelegate(object sender, Event e);
}
