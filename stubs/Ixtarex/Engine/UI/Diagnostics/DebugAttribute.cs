// Stand-in for the engine's debug menu: shows a member in the debug menu, under a category.
using System;

namespace Ixtarex.Engine.UI.Diagnostics
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class DebugAttribute : Attribute
	{
		public string Category { get; private set; }

		public DebugAttribute()
		{
		}

		public DebugAttribute(string category)
		{
			Category = category;
		}
	}
}
