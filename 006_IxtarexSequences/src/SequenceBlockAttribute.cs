/*
 * Marks a class for registration by BlockFactory, which reads only Category; the registered name
 * comes from the type name.
 */
using System;

namespace Ixtarex.Sequences
{
	[AttributeUsage(AttributeTargets.Class)]
	public class SequenceBlockAttribute : Attribute
	{
		public SequenceBlockAttribute()
		{
			Name = null;
			Category = null;
		}

		public SequenceBlockAttribute(String name, String category = null)
		{
			Name = name;
			Category = category;
		}

		public string Name { get; private set; }
		public string Category { get; set; }
		public string DisplayPath { get; set; }
	}
}
