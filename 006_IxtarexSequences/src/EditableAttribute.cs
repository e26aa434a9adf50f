/*
 * Attribute carrying a read-only flag, false unless true is passed.
 */
using System;

namespace Ixtarex.Sequences
{
	public class EditableAttribute : Attribute
	{
		public EditableAttribute(bool readOnly = false)
		{
			ReadOnly = readOnly;
		}

		public bool ReadOnly { get; private set; }
	}
}
