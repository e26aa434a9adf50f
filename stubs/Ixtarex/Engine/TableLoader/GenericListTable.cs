// Stand-in for the engine's table loader: a data table kept as a list of its rows.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Engine.TableLoader
{
	public class GenericListTable<T> : TableBase, IEnumerable<T> where T : class
	{
		public GenericListTable() : base(false)
		{
		}

		public List<T> Table { get; } = new List<T>();

		public int Count => Table.Count;

		public T this[int index] => Table[index];

		public override void AddElement(object element) => Table.Add((T)element);

		public override Type GetElementType(string typeName) => typeof(T);

		public override int GetElementTypeColumnIndex(Database.Table table) => -1;

		public override void Clear() => Table.Clear();

		public IEnumerator<T> GetEnumerator() => Table.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => Table.GetEnumerator();
	}
}
