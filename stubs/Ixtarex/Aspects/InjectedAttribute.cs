// Stand-in for the maker's aspect library: marks a class into which the library injects a type
// (named by its full name); the injection is the library's build step, not done here.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class InjectedAttribute : Attribute
	{
		public string TypeFullName { get; }

		public InjectedAttribute(string typeFullName)
		{
			TypeFullName = typeFullName;
		}
	}
}
