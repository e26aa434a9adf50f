/*
 * List wrapper implementing IList<T> that raises ItemAdded, ItemRemoved or ItemChanged for each
 * mutation, each followed by Changed. Events report the sender given at construction, or the list
 * itself when none is given. Reads, searches, copying and enumeration go straight to the inner
 * list and raise nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Ixtarex.Util;

namespace Ixtarex.Collections
{
	public class EventedList<T> : IList<T>
	{
		List<T> list;
		object sender;

		public EventedList(object sender = null)
		{
			list = new List<T>();
			this.sender = sender ?? this;
		}

		public EventedList(int capacity, object sender = null)
		{
			list = new List<T>(capacity);
			this.sender = sender ?? this;
		}

		public EventedList(IEnumerable<T> collection, object sender = null)
		{
			list = new List<T>(collection);
			this.sender = sender ?? this;
		}

		public int IndexOf (T item)
		{
			return list.IndexOf (item);
		}

		public void Insert (int index, T item)
		{
			list.Insert (index, item);
			OnItemAdded (item);
		}

		public void RemoveAt (int index)
		{
			// Read before removal so the handler receives the removed item.
			T item = list [index];
			list.RemoveAt (index);
			OnItemRemoved (item);
		}

		public T this [int index]
		{
			get { return list [index]; }
			set {
				// Assigning an equal value is ignored and raises no events.
				if (!EqualityComparer<T>.Default.Equals (list [index], value)) {
					list [index] = value;
					OnItemChanged (list [index]);
				}
			}
		}

		public void Add (T item)
		{
			list.Add (item);
			OnItemAdded (item);
		}

		public void Clear ()
		{
			// Removes item by item from a snapshot, so handlers see one ItemRemoved and one
			// Changed per element; an empty list raises nothing.
			foreach (var item in list.ToArray ()) {
				Remove (item);
			}
		}

		public bool Contains (T item)
		{
			return list.Contains (item);
		}

		public void CopyTo (T[] array, int arrayIndex)
		{
			list.CopyTo (array, arrayIndex);
		}

		public int Count
		{
			get { return list.Count; }
		}

		bool ICollection<T>.IsReadOnly
		{
			get { return false; }
		}

		public bool Remove (T item)
		{
			// Only the first equal element is removed, and events fire only if one was found.
			bool removed = list.Remove (item);
			if (removed) {
				OnItemRemoved (item);
			}
			return removed;
		}

		#region IEnumerable implementation
		public IEnumerator<T> GetEnumerator ()
		{
			return list.GetEnumerator ();
		}
		#endregion

		#region IEnumerable implementation
		IEnumerator IEnumerable.GetEnumerator ()
		{
			return list.GetEnumerator ();
		}
		#endregion

		// events
		public event ItemEventHandler<T> ItemAdded;
		public event ItemEventHandler<T> ItemRemoved;
		public event ItemEventHandler<T> ItemChanged;
		public event EventHandler Changed;

		/// <summary>
		/// The specific event fires before Changed, and both fire after the inner list is already
		/// updated.
		/// </summary>
		protected virtual void OnItemAdded(T item)
		{
			if (ItemAdded != null) {
				ItemAdded (sender, new ItemEventArgs<T>(item));
			}
				
			OnChanged ();
		}

		protected virtual void OnItemRemoved(T item)
		{
			if (ItemRemoved != null) {
				ItemRemoved (sender, new ItemEventArgs<T>(item));
			}

			OnChanged ();
		}

		protected virtual void OnItemChanged(T item)
		{
			if (ItemChanged != null) {
				ItemChanged (sender, new ItemEventArgs<T>(item));
			}

			OnChanged ();
		}

		protected virtual void OnChanged()
		{
			if (Changed != null) {
				Changed (sender, EventArgs.Empty);
			}
		}
	}
}
