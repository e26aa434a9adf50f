// Stand-in for the maker's aspect library: marks a member with a fast access token.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class FastTokenAttribute : Attribute
	{
	}
}
