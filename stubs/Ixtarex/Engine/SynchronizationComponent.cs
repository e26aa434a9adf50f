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

		// A level to load on the clients, by path, and the id it is loaded under.
		public struct LevelInfo
		{
			public LevelInfo(string levelPath)
			{
				LevelPath = levelPath;
				Id = null;
			}

			public string LevelPath { get; set; }

			public string Id { get; set; }
		}

		protected LevelInfo levelPath;

		public LevelInfo LevelPath
		{
			get { return levelPath; }
			set
			{
				levelPath = value;
				OnLevelPathChanged();
			}
		}

		protected virtual void OnLevelPathChanged()
		{
		}

		protected virtual System.Threading.Tasks.Task OnRPCSynchronizationException(Connection connection, System.Exception e, System.Threading.CancellationToken ct)
		{
			return System.Threading.Tasks.Task.CompletedTask;
		}

		// A packet of the game's own kind received from a connection.
		public virtual void ProcessCustomMessage(Connection.DataReceivedEventArgs e, NetworkPacket message)
		{
		}
	}
}
