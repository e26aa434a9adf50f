// Stand-in for the engine runtime's component model: the attribute that names a component kind
// (its path in the editor's menu).
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class ComponentAttribute : Attribute
	{
		public ComponentAttribute(string path, bool isCastable = true, bool isActivated = true, bool editorInstantiation = true)
		{
			EditorInstantiation = editorInstantiation;
			Path = path;
			IsCastable = isCastable;
			IsActivated = isActivated;
		}

		public string Path { get; private set; }

		public bool IsCastable { get; private set; }

		public bool IsActivated { get; private set; }

		public bool EditorInstantiation { get; private set; }
	}
}
