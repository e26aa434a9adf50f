// Stand-in for the engine runtime's synchronization: a property the server sends reliably.
namespace Ixtarex.Engine
{
	public class SyncReliableAttribute : SyncAttribute
	{
		public SyncReliableAttribute(bool owner = false, int persist = -1, DirtyAttributeMode dirtyMode = DirtyAttributeMode.Default)
			: base(true, owner, persist, dirtyMode)
		{
		}

		public SyncReliableAttribute(DirtyAttributeMode dirtyMode)
			: base(true, false, -1, dirtyMode)
		{
		}
	}
}
