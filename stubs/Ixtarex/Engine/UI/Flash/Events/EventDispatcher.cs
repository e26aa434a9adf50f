// Stand-in for the engine's Flash UI runtime: the base of objects that raise UI events.
namespace Ixtarex.Engine.UI.Flash.Events
{
	public class EventDispatcher
	{
	}
}
