using System.Net.Sockets;

namespace Ixtarex.Util
{
	public static class SocketExtension
	{
		/// <summary>
		/// Turns TCP keep-alive on or off: the first probe after timeSeconds idle, then one each
		/// intervalSeconds.
		/// </summary>
		public static void SetKeepAliveValues(this Socket socket, bool on, int timeSeconds, int intervalSeconds)
		{
			socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, on);
			if (on)
			{
				socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveTime, timeSeconds);
				socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.TcpKeepAliveInterval, intervalSeconds);
			}
		}
	}
}
