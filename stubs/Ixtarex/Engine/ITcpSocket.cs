// Stand-in for the engine runtime's network sockets: a TCP socket a connection runs over.
using System.Net.Sockets;

namespace Ixtarex.Engine
{
	public interface ITcpSocket : ISocket
	{
		Socket Socket { get; set; }

		bool HasSocket { get; }

		System.Net.EndPoint RemoteEndPoint { get; }

		int Send(byte[] buffer, int offset, int count);

		int Receive(byte[] buffer, int offset, int count);
	}
}
