/*
 * Property attribute whose connection, immediate-value and visibility flags all default to true.
 */
using System;

namespace Ixtarex.Sequences
{
	[AttributeUsage(AttributeTargets.Property)]
	public class BlockParameterAttribute : Attribute
	{
		public BlockParameterAttribute()
		{
			Name = null;
			AllowConnection = true;
			AllowImmediate = true;
			DefaultConnectionVisibility = true;
		}

		/// <summary>
		/// Chains to the parameterless constructor, so the named form keeps those true defaults.
		/// </summary>
		public BlockParameterAttribute(String name) : this()
		{
			Name = name;
		}

		public string Name { get; set; }
		public bool AllowConnection { get; set; }
		public bool AllowImmediate { get; set; }
		public bool DefaultConnectionVisibility { get; set; }
	}
}
