// Stand-in for the maker's aspect library: marks a class for fast access.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class FastaccessClassAttribute : Attribute
	{
	}
}
