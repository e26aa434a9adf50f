// Stand-in for the maker's aspect library: binds a field to the authored child of that name.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class BindAttribute : Attribute
	{
		public string Name { get; private set; }

		public BindAttribute(string name)
		{
			Name = name;
		}
	}
}
