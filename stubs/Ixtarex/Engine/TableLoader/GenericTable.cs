// Stand-in for the engine's table loader: a table's rows keyed by their elements' Id.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Engine.TableLoader
{
	public class GenericTable<K, V> : TableBase, IEnumerable<V> where V : GenericElement<K>
	{
		public Dictionary<K, V> Table { get; }

		public GenericTable() : this(false, null)
		{
		}

		protected GenericTable(bool caseInsensitive, IEqualityComparer<K> comparer) : base(caseInsensitive)
		{
			Table = new Dictionary<K, V>(comparer ?? EqualityComparer<K>.Default);
		}

		public int Count => Table.Count;

		public V this[K key] => Table.TryGetValue(key, out V value) ? value : null;

		public bool HasKey(K key) => Table.ContainsKey(key);

		public bool TryGetValue(K key, out V value) => Table.TryGetValue(key, out value);

		public override void AddElement(object element)
		{
			V value = (V)element;
			Table[value.GetKey()] = value;
		}

		public override Type GetElementType(string typeName) => typeof(V);

		public override int GetElementTypeColumnIndex(Database.Table table) => -1;

		public override void Clear() => Table.Clear();

		public IEnumerator<V> GetEnumerator() => Table.Values.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
