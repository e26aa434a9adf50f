namespace Ixtarex.Util
{
	/// <summary>
	/// Names with their values, as a query string or a form carries them.
	/// </summary>
	public class NameValueCollection : System.Collections.Specialized.NameValueCollection
	{
		/// <summary>
		/// The value of a name that must be there, converted to T; a missing name throws.
		/// </summary>
		public T GetMandatory<T>(string name)
		{
			string value = this[name];
			if (value == null)
				throw new System.ArgumentException($"Missing parameter {name}", name);
			return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
