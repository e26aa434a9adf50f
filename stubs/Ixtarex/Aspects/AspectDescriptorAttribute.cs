// Stand-in for the maker's aspect library: names the descriptor (a set of aspects) a class takes.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class AspectDescriptorAttribute : Attribute
	{
		public string Descriptor { get; }

		public AspectDescriptorAttribute(string descriptor)
		{
			Descriptor = descriptor;
		}
	}
}
