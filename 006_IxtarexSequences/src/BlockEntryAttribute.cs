/*
 * Method attribute, repeatable, carrying an optional entry name that stays null when none is
 * given.
 */
using System;

namespace Ixtarex.Sequences
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class BlockEntryAttribute : Attribute
	{
		public BlockEntryAttribute()
		{
			Name = null;
		}

		public BlockEntryAttribute(String name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
