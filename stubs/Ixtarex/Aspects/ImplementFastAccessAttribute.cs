// Stand-in for the maker's aspect library: asks the weaver for a class's fast access.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class ImplementFastAccessAttribute : Attribute
	{
	}
}
