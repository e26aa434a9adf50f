/*
 * Class attribute, repeatable, listing output names; with no arguments OutputNames is an empty
 * array.
 */
using System;

namespace Ixtarex.Sequences
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class BlockOutputsAttribute : Attribute
	{
		public BlockOutputsAttribute(params string[] outputNames)
		{
			OutputNames = outputNames;
		}

		public string[] OutputNames { get; private set; }
	}
}
