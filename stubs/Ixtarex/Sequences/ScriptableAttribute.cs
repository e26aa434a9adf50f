// Stand-in for the engine's scripting attributes: marks a type or member that sequences may use.
using System;

namespace Ixtarex.Sequences
{
	[AttributeUsage(AttributeTargets.All)]
	public class ScriptableAttribute : Attribute
	{
	}
}
