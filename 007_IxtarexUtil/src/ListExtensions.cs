using System.Collections.Generic;

namespace Ixtarex.Collections
{
	public static class ListExtensions
	{
		/// <summary>
		/// True for a null list or one with no items.
		/// </summary>
		public static bool IsNullOrEmpty<T>(this List<T> list)
		{
			return list == null || list.Count == 0;
		}
	}
}
