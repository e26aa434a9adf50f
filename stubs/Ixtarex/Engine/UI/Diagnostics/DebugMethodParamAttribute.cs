// Stand-in for the engine's debug menu: names the setting whose value a debug method's parameter
// takes.
using System;

namespace Ixtarex.Engine.UI.Diagnostics
{
	[AttributeUsage(AttributeTargets.Parameter)]
	public class DebugMethodParamAttribute : Attribute
	{
		public string Name { get; private set; }

		public DebugMethodParamAttribute(string name)
		{
			Name = name;
		}
	}
}
