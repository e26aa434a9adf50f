// Stand-in for the engine's performance settings: applies a named option (nothing to tune here); it keeps the values applied.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class PerformanceOptionApplierComponent : Component
	{
		public Dictionary<string, object> AppliedOptions { get; } = new Dictionary<string, object>();

		public virtual void ApplyPerformanceOption(string setting, object value)
		{
			AppliedOptions[setting] = value;
		}
	}
}
