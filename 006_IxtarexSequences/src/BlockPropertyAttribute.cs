/*
 * Marks properties that Block turns into SequenceProperty entries, optionally registered under
 * another name.
 */
using System;

namespace Ixtarex.Sequences
{
	[AttributeUsage(AttributeTargets.Property)]
	public class BlockPropertyAttribute : Attribute
	{
		public BlockPropertyAttribute()
		{
			Name = null;
			AllowConnection = false;
			DefaultConnectionVisibility = false;
		}

		/// <summary>
		/// Unlike the parameterless form, which leaves both flags false, this form defaults
		/// connection visibility to true.
		/// </summary>
		public BlockPropertyAttribute(String name, bool allowConnection = false, bool defaultConnectionVisibility = true)
		{
			Name = name;
			AllowConnection = allowConnection;
			DefaultConnectionVisibility = defaultConnectionVisibility;
		}

		public string Name { get; set; }
		public bool AllowConnection { get; private set; }
		public bool DefaultConnectionVisibility { get; private set; }
	}
}
