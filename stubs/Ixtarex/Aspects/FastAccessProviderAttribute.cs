// Stand-in for the maker's aspect library: marks a class that provides fast access.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class FastAccessProviderAttribute : Attribute
	{
	}
}
