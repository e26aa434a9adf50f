// Stand-in for the engine runtime's component model: the component added to or removed from an
// object.
using System;

namespace Ixtarex.Engine
{
	public class ComponentListItemArgs : EventArgs
	{
		public ComponentListItemArgs(Component component)
		{
			Component = component;
		}

		public Component Component { get; private set; }
	}
}
