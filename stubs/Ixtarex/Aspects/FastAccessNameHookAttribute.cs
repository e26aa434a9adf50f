// Stand-in for the maker's aspect library: marks a member whose name the weaver hooks.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class FastAccessNameHookAttribute : Attribute
	{
	}
}
