// Stand-in for the engine runtime's network sockets: how a message travels.
namespace Ixtarex.Engine
{
	public enum TransportProtocol
	{
		Any,
		ReliableOrdered,
		ReliableUnordered,
		Unreliable,
		Tcp,
		TCP = Tcp,
	}
}
