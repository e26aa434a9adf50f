using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The client's connection lock and its remote calls to the server that no other piece holds.
	/// </summary>
	public partial class GameClientComponent
	{
		// The links' connects run one at a time.
		private readonly SemaphoreSlim connectionMutex = new SemaphoreSlim(1, 1);

		/// <summary>
		/// Calls a method of this component on the server, with no answer awaited.
		/// </summary>
		private Task SendRPCAndForget(string method, params object[] args)
		{
			NetworkPacket packet = NetworkPacket.CreatePacket(World, NetworkPacketType.Control);
			packet.BitStream.Write(new RPC(method, this, args));
			World.Synchronization.SendPacket(packet, TransportProtocol.TCP);
			return Task.CompletedTask;
		}
	}
}
