// Stand-in for the engine runtime's synchronization: the base of the attributes that mark a
// property the server sends to its clients, and when it counts as changed.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class SyncAttribute : Attribute
	{
		public enum DirtyAttributeMode
		{
			Default,
			Normal,
			Always,
			Manual,
			Dirty,
			NotifySet,
			StreamCompare,
			SyncUnreliable,
			UserRequest,
		}

		public SyncAttribute(bool reliable, bool owner = false, int persist = -1, DirtyAttributeMode dirtyMode = DirtyAttributeMode.Default)
		{
			Reliable = reliable;
			Owner = owner;
			Persist = persist;
			DirtyMode = dirtyMode;
		}

		public bool Reliable { get; private set; }

		public bool Owner { get; private set; }

		public int Persist { get; private set; }

		public DirtyAttributeMode DirtyMode { get; private set; }
	}
}
