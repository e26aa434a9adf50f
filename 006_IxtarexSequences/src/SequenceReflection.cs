using System;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Finds the types that blocks name by their full name.
	/// </summary>
	public class SequenceReflection
	{
		static readonly SequenceReflection instance = new SequenceReflection();

		public static SequenceReflection Instance { get { return instance; } }

		public Type GetType(string fullName)
		{
			return MoreReflection.GetType(fullName);
		}
	}
}
