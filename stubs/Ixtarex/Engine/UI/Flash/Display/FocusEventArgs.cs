// Stand-in for the engine's Flash UI runtime: a text field gaining or losing the focus.
using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class FocusEventArgs : Event
	{
		public FocusEventArgs(bool bubbles, bool cancelable = false) : base(bubbles, cancelable)
		{
		}
	}
}
