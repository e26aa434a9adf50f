// Stand-in for the engine runtime's component model: the world's components of the kinds a
// filter accepts, told when one is added or removed.
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class ComponentGroup
	{
		public ComponentGroup(Func<Type, bool> filter, ComponentGroupOptions options)
		{
			Filter = filter;
			Options = options;
		}

		public Func<Type, bool> Filter { get; private set; }

		public ComponentGroupOptions Options { get; private set; }

		public List<Component> Components { get; } = new List<Component>();

		public event Action<Component, ComponentGroup> ComponentAdded;

		public event Action<Component, ComponentGroup> ComponentRemoved;

		public void Add(Component component)
		{
			Components.Add(component);
			ComponentAdded?.Invoke(component, this);
		}

		public void Remove(Component component)
		{
			if (Components.Remove(component))
				ComponentRemoved?.Invoke(component, this);
		}
	}
}
