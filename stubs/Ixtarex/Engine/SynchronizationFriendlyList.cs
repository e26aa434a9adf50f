// Stand-in for the engine's list that the synchronization can send whole and that tells of its changes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtarex.Engine
{
	public class SynchronizationFriendlyList<T> : ObservableCollection<T>
	{
		public SynchronizationFriendlyList()
		{
		}

		public SynchronizationFriendlyList(IEnumerable<T> items) : base(items)
		{
		}

		public int FindIndex(Predicate<T> match)
		{
			for (int i = 0; i < Count; i++)
			{
				if (match(this[i]))
					return i;
			}
			return -1;
		}
	}
}
