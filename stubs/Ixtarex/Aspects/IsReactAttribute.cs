// Stand-in for the maker's aspect library: marks a class the weaver reacts to.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class IsReactAttribute : Attribute
	{
	}
}
