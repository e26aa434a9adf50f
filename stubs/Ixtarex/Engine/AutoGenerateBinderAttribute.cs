// Stand-in for the engine's code generator marker: a binder is generated for the class (none here).
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Class)]
	public class AutoGenerateBinderAttribute : Attribute
	{
	}
}
