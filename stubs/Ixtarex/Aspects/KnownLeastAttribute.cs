// Stand-in for the maker's aspect library: names the least known base of a woven member.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class KnownLeastAttribute : Attribute
	{
		public string Name { get; private set; }

		public KnownLeastAttribute(string name)
		{
			Name = name;
		}
	}
}
