// Stand-in for the engine's network synchronization: a packet (its kind, then its values in a bit stream).
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class NetworkPacket
	{
		NetworkPacket(NetworkPacketType type, BitStream stream)
		{
			PacketType = type;
			BitStream = stream;
		}

		public NetworkPacketType PacketType { get; private set; }

		public BitStream BitStream { get; private set; }

		public static NetworkPacket CreatePacket(World world, NetworkPacketType type)
		{
			var packet = new NetworkPacket(type, new BitStream());
			packet.BitStream.WriteInt((int)type);
			return packet;
		}

		// Reads a received packet: its kind first, the rest stays in the stream.
		public static NetworkPacket CreatePacket(BitStream stream)
		{
			return new NetworkPacket((NetworkPacketType)stream.ReadInt(), stream);
		}
	}
}
