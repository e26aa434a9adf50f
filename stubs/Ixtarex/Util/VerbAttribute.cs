// Stand-in for the engine's editor attributes: shows a method as a command button in the editor.
using System;

namespace Ixtarex.Util
{
	[AttributeUsage(AttributeTargets.Method)]
	public class VerbAttribute : Attribute
	{
		public string Name { get; private set; }

		public VerbAttribute(string name)
		{
			Name = name;
		}
	}
}
