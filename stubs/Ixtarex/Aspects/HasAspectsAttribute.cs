// Stand-in for the maker's aspect library: marks a class with woven aspects.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class HasAspectsAttribute : Attribute
	{
	}
}
