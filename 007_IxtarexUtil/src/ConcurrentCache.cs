using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Util
{
	/// <summary>
	/// A Generic and ThreadSafe Cache
	/// </summary>
	public class ConcurrentCache<K, V>
	{
		/// <summary>
		/// Values are wrapped in Lazy so that even when GetOrAdd races, only the stored Lazy ever
		/// runs the factory, once per key.
		/// </summary>
		private ConcurrentDictionary<K, Lazy<V>> dictionary = new ConcurrentDictionary<K, Lazy<V>>();
		private Func<K, Lazy<V>> factory;

		/// <summary>
		/// Creates a new Concurrent Cache with default K's EqualityComparer
		/// </summary>
		public ConcurrentCache()
		{
			// With no factory, GetOrAdd(K) on a missing key throws; use the overload taking a
			// delegate.
			this.factory = null;
		}

		/// <summary>
		/// Creates a new Concurrent Cache with default K's EqualityComparer
		/// </summary>
		/// <param name="factory">K -> V</param>
		public ConcurrentCache(Func<K, V> factory)
		{
			this.factory = k => new Lazy<V>(() => factory(k));
		}

		/// <summary>
		/// Create a new Concurrent Cache with a specified EqualityComparer
		/// </summary>
		/// <param name="factory">K -> V</param>
		/// <param name="equalityComparer">EqualityComparer used to compare keys.</param>
		public ConcurrentCache(Func<K, V> factory, IEqualityComparer<K> equalityComparer)
		{
			// Replaces the dictionary created by the field initializer so the comparer applies.
			this.dictionary = new ConcurrentDictionary<K, Lazy<V>>(equalityComparer);
			if (factory != null)
			{
				this.factory = k => new Lazy<V>(() => factory(k));
			}
		}

		/// <param name="k">the key</param>
		/// <returns>Value matching the given key</returns>
		public V GetOrAdd(K k)
		{
			return this.dictionary.GetOrAdd(k, this.factory).Value;
		}

		/// <param name="k">the key</param>
		/// <returns>Value matching the given key</returns>
		public V GetOrAdd(K k, Func<K, V> f)
		{
			return this.dictionary.GetOrAdd(k, LazyFactory(f, k)).Value;
		}

		public IEnumerable<K> Keys
		{
			get { return this.dictionary.Keys; }
		}

		public IEnumerable<V> Values
		{
			// Reading Values forces every pending value to be created.
			get { return this.dictionary.Values.Select(v => v.Value); }
		}

		public void Clean(Func<V, bool> clean)
		{
			foreach (var v in this.dictionary.ToList())
			{
				// Forces creation of each value so the predicate can inspect it.
				V value = v.Value.Value;
				if (clean(value))
				{
					((ICollection<KeyValuePair<K, Lazy<V>>>)this.dictionary).Remove(v);
				}
			}
		}

		public void Clear()
		{
			this.dictionary.Clear();
		}

		public int Count
		{
			get
			{
				return this.dictionary.Count;
			}
		}

		private Lazy<V> LazyFactory(Func<K, V> f, K k)
		{
			return new Lazy<V>(() => f(k));
		}
	}
}
