// Stand-in for the engine's editor attributes: marks a method the editor offers as a button,
// under its name or the one given.
using System;

namespace Ixtarex.Util
{
	[AttributeUsage(AttributeTargets.Method)]
	public class VerbAttribute : Attribute
	{
		public VerbAttribute()
		{
		}

		public VerbAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
