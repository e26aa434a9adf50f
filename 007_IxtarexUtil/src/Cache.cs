/*
 * Wraps a key-to-value function so that each key is computed once and later calls read the stored
 * result. Memoize and MemoizeConcurrent return closures that each own a private dictionary.
 * DictCache stores values in a dictionary type chosen by its subclass and builds missing entries
 * from a delegate given per call or to the constructor. Cache fixes that type to Dictionary.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	public static class Cache
	{
		public static Func<K, V> Memoize<K,V>(this Func<K, V> f)
		{
			Dictionary<K, V> cache = new Dictionary<K, V>();
			return (K k) =>
			{
				V value;
				if (!cache.TryGetValue(k, out value))
				{
					value = f(k);
					cache[k] = value;
				}
				return value;
			};
		}

		/// <summary>
		/// Lookup and store are separate steps, so concurrent calls for the same missing key can
		/// each run f, and the last write is the one kept.
		/// </summary>
		public static Func<K, V> MemoizeConcurrent<K,V>(this Func<K, V> f)
		{
			ConcurrentDictionary<K, V> cache = new ConcurrentDictionary<K, V>();
			return (K k) =>
			{
				V value;
				if (!cache.TryGetValue(k, out value))
				{
					value = f(k);
					cache[k] = value;
				}
				return value;
			};
		}
	}

	public abstract class DictCache<K, V, D> : IEnumerable<V> where D : IDictionary<K, V>, new()
	{
		private Func<K, V> create;
		private D data = new D();

		public DictCache(Func<K, V> create = null)
		{
			this.create = create;
		}

		/// <param name="key">The key to get the object</param>
		/// <param name="create">Provides a delegate to create the object if it doesn't exist</param>
		/// <returns>The object corresponding to the given key</returns>
		public V Get(K key, Func<K, V> create = null)
		{
			V value;
			if (!this.data.TryGetValue(key, out value))
			{
				// The per-call delegate takes precedence over the constructor's; if both are null,
				// invoking null throws NullReferenceException.
				value = (create ?? this.create)(key);
				this.data[key] = value;
			}
			return value;
		}

		public V this[K key]
		{
			get
			{
				return this.Get(key);
			}
		}

		public void Remove(K key)
		{
			this.data.Remove(key);
		}

		public void Clear()
		{
			this.data.Clear();
		}

		/// <summary>
		/// Enumeration yields only the cached values, without their keys.
		/// </summary>
		IEnumerator<V> IEnumerable<V>.GetEnumerator()
		{
			return this.data.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.data.Values.GetEnumerator();
		}
	}

	public class Cache<K, V> : DictCache<K, V, System.Collections.Generic.Dictionary<K, V>>
	{
		public Cache(Func<K, V> create = null)
			: base(create)
		{

		}
	}
}
