// Stand-in for the engine runtime's component model: marks a component kind used by the editor only.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Class)]
	public class EditorOnlyAttribute : Attribute
	{
	}
}
