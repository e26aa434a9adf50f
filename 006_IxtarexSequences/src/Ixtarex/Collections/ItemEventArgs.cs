/*
 * Generic event data carrying the single item that a collection event concerns.
 */
using System;

namespace Ixtarex.Collections
{
	public class ItemEventArgs<T> : EventArgs
	{
		public ItemEventArgs(T item)
		{
			Item = item;
		}

		public T Item { get; private set; }
	}
}
