// Stand-in for the maker's aspect library: marks a member for fast access.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class FastAccessAttribute : Attribute
	{
		public string Name { get; set; }

		// The root class whose fast-access map the class joins.
		public string RootMeta { get; set; }

		public Type[] Types { get; }

		public FastAccessAttribute(params Type[] types)
		{
			Types = types;
		}
	}
}
