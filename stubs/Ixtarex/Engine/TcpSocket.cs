// Stand-in for the engine runtime's network sockets: a TCP socket over System.Net.Sockets. It
// reports its end once, through Disconnected, when it is closed or its peer goes away.
using System;
using System.Net.Sockets;

namespace Ixtarex.Engine
{
	public class TcpSocket : ITcpSocket
	{
		Socket socket;

		public TcpSocket(Socket socket)
		{
			this.socket = socket;
		}

		public Socket Socket
		{
			get { return socket; }
			set { socket = value; }
		}

		public bool HasSocket => socket != null;

		public System.Net.EndPoint RemoteEndPoint => socket?.RemoteEndPoint;

		public bool IsConnected => socket != null && socket.Connected;

		public event EventHandler Disconnected;

		public int Send(byte[] buffer, int offset, int count)
		{
			try
			{
				return socket.Send(buffer, offset, count, SocketFlags.None);
			}
			catch (SocketException)
			{
				Close();
				throw;
			}
		}

		/// <summary>
		/// Reads what is there without waiting; 0 when nothing is. A peer that went away closes it.
		/// </summary>
		public int Receive(byte[] buffer, int offset, int count)
		{
			if (socket == null)
				return 0;
			try
			{
				if (socket.Available == 0)
				{
					if (socket.Poll(0, SelectMode.SelectRead))
						Close();
					return 0;
				}
				return socket.Receive(buffer, offset, count, SocketFlags.None);
			}
			catch (SocketException)
			{
				Close();
				throw;
			}
		}

		/// <summary>
		/// True while the socket can be written to.
		/// </summary>
		public bool PollWrite(int microseconds)
		{
			return socket != null && socket.Poll(microseconds, SelectMode.SelectWrite);
		}

		public void Close()
		{
			Socket closed = socket;
			if (closed == null)
				return;
			socket = null;
			try
			{
				closed.Shutdown(SocketShutdown.Both);
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			closed.Close();
			Disconnected?.Invoke(this, EventArgs.Empty);
		}
	}
}
