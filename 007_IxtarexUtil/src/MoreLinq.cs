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
		/// Adds the item when the condition holds.
		/// </summary>
		public static void AddIf<T>(this ICollection<T> list, bool condition, T item)
		{
			if (condition)
				list.Add(item);
		}

		/// <summary>
		/// An element taken at random (the default value of an empty sequence).
		/// </summary>
		public static T RandomElement<T>(this IEnumerable<T> source)
		{
			var list = source as IList<T> ?? new List<T>(source);
			return list.Count == 0 ? default(T) : list[random.Next(list.Count)];
		}

		static readonly Random random = new Random();

		/// <summary>
		/// Runs the action on each element, in order.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var item in source)
			    action(item);
		}

		/// <summary>
		/// The index of the first element that matches, or -1.
		/// </summary>
		public static int FindIndex<T>(this IEnumerable<T> source, Func<T, bool> predicate)
		{
			int index = 0;
			foreach (var item in source)
			{
				if (predicate(item))
					return index;
				index++;
			}
			return -1;
		}

		/// <summary>
		/// The first element with the greatest key, or the default when there is none.
		/// </summary>
		public static T MaxByOrDefault<T, K>(this IEnumerable<T> source, Func<T, K> selector)
		{
			T best = default(T);
			K bestKey = default(K);
			bool any = false;
			foreach (var item in source)
			{
				K key = selector(item);
				if (!any || Comparer<K>.Default.Compare(key, bestKey) > 0)
				{
					best = item;
					bestKey = key;
					any = true;
				}
			}
			return best;
		}

		/// <summary>
		/// The index of the first element equal to the value, or -1.
		/// </summary>
		public static int IndexOf<T>(this IEnumerable<T> source, T value)
		{
			return source.FindIndex(x => EqualityComparer<T>.Default.Equals(x, value));
		}

		/// <summary>
		/// A sequence of the one item.
		/// </summary>
		public static IEnumerable<T> Yield<T>(this T item)
		{
			yield return item;
		}
	}
}
