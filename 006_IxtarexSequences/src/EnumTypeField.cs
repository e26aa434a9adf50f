/*
 * Wraps text so it compares, hashes and prints as that text, and any string converts implicitly to
 * a new instance.
 */
namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block setting that names an enum type by text.
	/// </summary>
	public class EnumTypeField
	{
		public EnumTypeField(string value)
		{
			Value = value;
		}

		public string Value { get; private set; }

		public static implicit operator EnumTypeField(string value)
		{
			return new EnumTypeField(value);
		}

		public override bool Equals(object obj)
		{
			EnumTypeField other = obj as EnumTypeField;
			// Texts are compared case-sensitively, so "Red" and "red" differ, and two null texts
			// count as equal.
			return other != null && other.Value == Value;
		}

		public override int GetHashCode()
		{
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override string ToString()
		{
			return Value;
		}
	}
}
