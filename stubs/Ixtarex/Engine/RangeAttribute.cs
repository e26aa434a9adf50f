// Stand-in for the engine's editor attribute: the named properties (or bounds) form a range in the editor.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(params string[] names)
		{
			Names = names;
		}

		public string[] Names { get; private set; }
	}
}
