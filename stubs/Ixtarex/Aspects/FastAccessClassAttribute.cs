// Stand-in for the maker's aspect library: marks a class for the aspects woven into it.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class FastAccessClassAttribute : Attribute
	{
	}
}
