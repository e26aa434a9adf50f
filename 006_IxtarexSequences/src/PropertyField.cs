/*
 * Wraps a property name so a block setting can be told apart by its type. The implicit conversion
 * lets code assign a plain string. Equality and hashing go by the text alone, so two wrappers of
 * the same text are equal, and a null Value hashes to 0.
 */
namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block setting that names a property by text.
	/// </summary>
	public class PropertyField
	{
		public PropertyField(string value)
		{
			Value = value;
		}

		public string Value { get; private set; }

		public static implicit operator PropertyField(string value)
		{
			return new PropertyField(value);
		}

		public override bool Equals(object obj)
		{
			PropertyField other = obj as PropertyField;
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
