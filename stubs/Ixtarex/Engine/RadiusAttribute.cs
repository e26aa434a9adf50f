// Stand-in for the engine's editor attribute: the property is a radius (drawn as a circle in the editor).
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class RadiusAttribute : Attribute
	{
	}
}
