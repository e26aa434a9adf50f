using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	/// <summary>
	/// Sequence helpers missing from System.Linq.
	/// </summary>
	public static class MoreLinq
	{
		/// <summary>
		/// Runs the action on each element, in order.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var item in source)
			    action(item);
		}
	}
}
