// Stand-in for the engine runtime's code weaver: the optimization level of a method.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class OptimizeAttribute : Attribute
	{
		public OptimizeAttribute(int level)
		{
			Level = level;
		}

		public int Level { get; private set; }
	}
}
