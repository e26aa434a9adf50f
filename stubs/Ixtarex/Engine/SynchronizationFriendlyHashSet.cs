// Stand-in for the engine's set that the synchronization can send whole and that tells of its changes.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Ixtarex.Engine
{
	public class SynchronizationFriendlyHashSet<T> : IEnumerable<T>, INotifyCollectionChanged
	{
		readonly HashSet<T> items = new HashSet<T>();

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public int Count => items.Count;

		public bool Contains(T item) => items.Contains(item);

		public bool Add(T item)
		{
			if (!items.Add(item))
				return false;
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<T> { item }));
			return true;
		}

		public bool Remove(T item)
		{
			if (!items.Remove(item))
				return false;
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<T> { item }));
			return true;
		}

		public void Clear()
		{
			items.Clear();
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
