// Stand-in for the engine's debug menu: the range and step of a numeric debug setting.
using System;

namespace Ixtarex.Engine.UI.Diagnostics
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class DebugRangeAttribute : Attribute
	{
		public float Min { get; private set; }
		public float Max { get; private set; }
		public float Default { get; private set; }
		public float Step { get; private set; }

		public DebugRangeAttribute(float min, float max, float defaultValue, float step)
		{
			Min = min;
			Max = max;
			Default = defaultValue;
			Step = step;
		}
	}
}
