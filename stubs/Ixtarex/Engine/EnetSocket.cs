// Stand-in for the engine runtime's ENet socket (UDP peers and channels of the native engine).
// The connections of this program run over TCP (TcpSocket), so this keeps only the state its
// owners read and tells when it is disposed.
using System;

namespace Ixtarex.Engine
{
	public class EnetSocket : IDisposable
	{
		public EnetSocket(bool threaded)
		{
			Threaded = threaded;
		}

		public bool Threaded { get; private set; }

		public bool IsClientStarted { get; private set; }

		public uint PeerCount { get; private set; }

		public uint ChannelCount { get; private set; }

		public event Action SocketDisposing;

		// Raised when a peer connects (never here: there are no UDP peers).
		public event EventHandler<int> Connected;

		// The throttle each peer's reliable packets are sent with, by peer.
		public System.Collections.Generic.Dictionary<int, (uint Interval, uint Acceleration, uint Deceleration)> Throttles { get; } = new System.Collections.Generic.Dictionary<int, (uint, uint, uint)>();

		public void ConfigureThrottle(int peerId, uint interval, uint acceleration, uint deceleration)
		{
			Throttles[peerId] = (interval, acceleration, deceleration);
		}

		public void StartClient(uint peerCount, uint channelCount)
		{
			PeerCount = peerCount;
			ChannelCount = channelCount;
			IsClientStarted = true;
		}

		public void Update()
		{
		}

		/// <summary>
		/// Sends what the peers queued; nothing is queued here.
		/// </summary>
		public void FlushHost()
		{
		}

		public void Close()
		{
			IsClientStarted = false;
		}

		public void Dispose()
		{
			SocketDisposing?.Invoke();
		}
	}
}
