// Stand-in for the maker's aspect library: the access levels of a woven member.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class GFAccessAttribute : Attribute
	{
		public GFAccessAttribute(GFAccessLevel getter, GFAccessLevel setter, GFAccessLevel aspect, bool inherited = true)
		{
		}
	}
}
