using System;

namespace Ixtarex.Util
{
	/// <summary>
	/// Shows the marked member in an editor only while the named boolean member is true.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true)]
	public class VisibleIfAttribute : Attribute
	{
		public VisibleIfAttribute(string condition)
		{
			Condition = condition;
		}

		public string Condition { get; private set; }
	}
}
