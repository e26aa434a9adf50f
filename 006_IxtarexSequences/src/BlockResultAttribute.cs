/*
 * Property attribute carrying an optional result name, null when constructed without one.
 */
using System;

namespace Ixtarex.Sequences
{
	[AttributeUsage(AttributeTargets.Property)]
	public class BlockResultAttribute : Attribute
	{
		public BlockResultAttribute()
		{
			Name = null;
		}

		public BlockResultAttribute(String name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
