// Stand-in for the maker's aspect library: names the type key of a class's fast-access members.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.Class)]
	public class UnifiedFastAccessAttribute : Attribute
	{
		public string TypeKey { get; private set; }

		public UnifiedFastAccessAttribute(string typeKey)
		{
			TypeKey = typeKey;
		}
	}
}
