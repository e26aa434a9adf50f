// Stand-in for the maker's aspect library: marks a class whose fields get fast access.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class FastAccessFieldsAttribute : Attribute
	{
	}
}
