/*
 * Equality, hashing and ToString all use the held text, and assigning a string makes a new
 * instance through the implicit conversion.
 */
namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block setting that names an enum value by text.
	/// </summary>
	public class EnumValueField
	{
		public EnumValueField(string value)
		{
			Value = value;
		}

		public string Value { get; private set; }

		public static implicit operator EnumValueField(string value)
		{
			return new EnumValueField(value);
		}

		public override bool Equals(object obj)
		{
			EnumValueField other = obj as EnumValueField;
			return other != null && other.Value == Value;
		}

		public override int GetHashCode()
		{
			// A null text hashes to 0, so two null-valued fields, which Equals treats as equal,
			// hash alike.
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override string ToString()
		{
			return Value;
		}
	}
}
