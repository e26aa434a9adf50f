// Stand-in for the engine runtime's component model: whether a component kind is kept when the
// engine runs headless (a server without a renderer).
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Class)]
	public class KeepInHeadlessModeAttribute : Attribute
	{
		public KeepInHeadlessModeAttribute(bool keep = true)
		{
			Keep = keep;
		}

		public bool Keep { get; private set; }
	}
}
