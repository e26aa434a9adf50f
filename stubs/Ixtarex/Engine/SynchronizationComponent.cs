// Stand-in for the engine runtime's synchronization of components between a server and its
// clients: which side the world is, and the properties marked for the next sync. No state is
// sent: the stand-in keeps what is marked.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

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

		readonly Dictionary<int, GameObject> networkObjects = new Dictionary<int, GameObject>();

		// Gives the component's object a network id that the peers resolve it by.
		public int Register(Component component)
		{
			int id = networkObjects.Count + 1;
			networkObjects[id] = component.GameObject;
			component.GameObject.NetworkId = id;
			return id;
		}

		readonly HashSet<GameObject> unsynchronized = new HashSet<GameObject>();

		// Whether an object's state is sent to the peers.
		public void AllowSynchronization(GameObject gameObject, bool allow)
		{
			if (allow)
				unsynchronized.Remove(gameObject);
			else
				unsynchronized.Add(gameObject);
		}

		public bool IsSynchronizationAllowed(GameObject gameObject) => !unsynchronized.Contains(gameObject);

		public GameObject GetGameObjectByNetworkId(int networkId) => networkObjects.TryGetValue(networkId, out GameObject go) ? go : null;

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

		public SynchronizationMode Mode { get; set; }

		public bool IgnoreSynchronizationTest { get; set; }

		/// <summary>
		/// Whether the synchronization with the server runs (started again from scratch when reset).
		/// </summary>
		public bool Synchronizing { get; private set; }

		public void StartSynchronization(bool reset, Connection connection = null)
		{
			if (reset)
				DirtyProperties.Clear();
			Synchronizing = true;
		}

		/// <summary>
		/// Each client connection's synchronization settings (none: the stand-in sends nothing).
		/// </summary>
		protected Dictionary<Connection, SynchronizationSettings> SyncSettings { get; } = new Dictionary<Connection, SynchronizationSettings>();

		/// <summary>
		/// The synchronization requests still waiting for their answer, by id.
		/// </summary>
		protected Dictionary<int, SynchronizationRequest> Requests { get; } = new Dictionary<int, SynchronizationRequest>();

		protected ComponentGroup synchronizedComponentsGroup;

		public SyncInfo GetSyncInfo(Type type) => new SyncInfo(type);

		/// <summary>
		/// What the synchronization knows of a component kind: whether it carries synchronized
		/// properties (and so needs a network id).
		/// </summary>
		public class SyncInfo
		{
			public SyncInfo(Type type)
			{
				foreach (var property in type.GetProperties())
					if (property.IsDefined(typeof(SyncAttribute), true))
						NeedNetworkId = true;
			}

			public bool NeedNetworkId { get; private set; }
		}

		protected void SynchronizedComponentAdded(Component component, ComponentGroup group)
		{
		}

		protected void SynchronizedComponentRemoved(Component component, ComponentGroup group)
		{
		}

		protected void AddAllComponentPropertiesToDirtyAttributeCache()
		{
		}

		protected void ResetDirtyAttributeCacheForConnection(Connection connection)
		{
		}

		public bool RPCSynchronizationStarted { get; private set; }

		public void StartRPCSynchronization()
		{
			RPCSynchronizationStarted = true;
		}

		/// <summary>
		/// A client's synchronization failed: the error goes to the log.
		/// </summary>
		protected void OnSynchronizationException(Exception e)
		{
			Log.Error(Name, "synchronization failed", e);
			SynchronizationException?.Invoke(e);
		}

		/// <summary>
		/// A client's synchronization failed.
		/// </summary>
		public event Action<Exception> SynchronizationException;

		// The stand-in queues no remote calls: there is none to run before a pause.
		public void ProcessQueuedRPC()
		{
		}

		/// <summary>
		/// A connection's synchronization failed on the server: the error goes to the log.
		/// </summary>
		protected Task OnSynchronizationException(Connection connection, Exception e, CancellationToken ct)
		{
			Log.Error(Name, "synchronization failed", e);
			return Task.CompletedTask;
		}

		/// <summary>
		/// The packets handed over to be sent (no peer: the stand-in keeps them).
		/// </summary>
		public List<NetworkPacket> SentPackets { get; } = new List<NetworkPacket>();

		// To every client.
		public void SendPacket(NetworkPacket packet, TransportProtocol protocol)
		{
			SentPackets.Add(packet);
		}

		public void SendPacket(NetworkPacket packet, IChannel channel)
		{
			SentPackets.Add(packet);
		}

		public void SendPacket(NetworkPacket packet, Connection connection, TransportProtocol protocol)
		{
			SentPackets.Add(packet);
		}

		// A packet of the game's own kind received from a connection.
		public virtual void ProcessCustomMessage(Connection.DataReceivedEventArgs e, NetworkPacket message)
		{
		}
	}
}
