// Stand-in for the engine runtime's synchronization of components between a server and its
// clients: which side the world is, and the properties marked for the next sync. No state is
// sent: the stand-in keeps what is marked.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class SynchronizationComponent : Component
	{
		public bool IsServer => World.IsServer == true;

		public bool IsClient => World.IsServer == false;

		public bool Paused { get; set; }

		public int SynchronizationRequests { get; private set; }

		public HashSet<(Component, string)> DirtyProperties { get; } = new HashSet<(Component, string)>();

		public void SetComponentPropertyDirty(Component component, string propertyName)
		{
			DirtyProperties.Add((component, propertyName));
		}

		public void RequestSynchronization()
		{
			SynchronizationRequests++;
		}
	}
}
