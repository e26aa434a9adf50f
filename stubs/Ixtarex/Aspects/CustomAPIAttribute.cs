// Stand-in for the maker's aspect library: marks a class of the custom API.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class CustomAPIAttribute : Attribute
	{
	}
}
