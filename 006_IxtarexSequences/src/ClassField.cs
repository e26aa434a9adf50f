/*
 * Wraps a class name so a block setting can be told apart by its type. The implicit conversion
 * lets code assign a plain string. Equality and hashing go by the text alone, so two wrappers of
 * "Foo" are equal, and a null Value hashes to 0.
 */
namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block setting that names a class by text.
	/// </summary>
	public class ClassField
	{
		public ClassField(string value)
		{
			Value = value;
		}

		public string Value { get; private set; }

		public static implicit operator ClassField(string value)
		{
			return new ClassField(value);
		}

		public override bool Equals(object obj)
		{
			ClassField other = obj as ClassField;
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
