// Stand-in for the engine's property editor component: the menu entries that a component's
// methods declare for the editor's debug menus (no editor runs in this program).
using System;

namespace Ixtarex.Engine
{
	public class PropertyComponent : Component
	{
		[AttributeUsage(AttributeTargets.Method)]
		public class MenuItemAttribute : Attribute
		{
			public MenuItemAttribute(string path, int priority = 0)
			{
				Path = path;
				Priority = priority;
			}

			public string Path { get; private set; }
			public int Priority { get; private set; }
		}
	}
}
