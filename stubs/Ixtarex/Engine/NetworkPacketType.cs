// Stand-in for the engine's network synchronization: the kinds of packets sent between server and clients.
namespace Ixtarex.Engine
{
	public enum NetworkPacketType
	{
		GameState,
		RPC,
		Custom,
		Control,
	}
}
