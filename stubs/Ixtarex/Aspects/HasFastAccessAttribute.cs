// Stand-in for the maker's aspect library: marks a member woven for fast access.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class HasFastAccessAttribute : Attribute
	{
	}
}
