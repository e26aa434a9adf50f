using System.Collections.Generic;

namespace Ixtarex.Collections
{
	/// <summary>
	/// A set kept in order by its comparer.
	/// </summary>
	public class SortedSet<T> : System.Collections.Generic.SortedSet<T>
	{
		public SortedSet()
		{
		}

		public SortedSet(IComparer<T> comparer) : base(comparer)
		{
		}
	}
}
