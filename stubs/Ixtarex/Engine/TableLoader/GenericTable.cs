// Stand-in for the engine's table loader: a table's rows keyed by their elements' Id.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Engine.TableLoader
{
	public class GenericTable<K, V> : TableBase, IEnumerable<V> where V : GenericElement<K>
	{
		readonly Dictionary<K, V> items;

		public GenericTable() : this(false, null)
		{
		}

		protected GenericTable(bool caseInsensitive, IEqualityComparer<K> comparer) : base(caseInsensitive)
		{
			items = new Dictionary<K, V>(comparer ?? EqualityComparer<K>.Default);
		}

		public int Count => items.Count;

		public V this[K key] => items.TryGetValue(key, out V value) ? value : null;

		public bool TryGetValue(K key, out V value) => items.TryGetValue(key, out value);

		public override void AddElement(object element)
		{
			V value = (V)element;
			items[value.GetKey()] = value;
		}

		public override Type GetElementType(string typeName) => typeof(V);

		public override int GetElementTypeColumnIndex(Database.Table table) => -1;

		public override void Clear() => items.Clear();

		public IEnumerator<V> GetEnumerator() => items.Values.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
