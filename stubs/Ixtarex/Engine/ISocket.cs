// Stand-in for the engine runtime's network sockets: a socket a connection runs over.
using System;

namespace Ixtarex.Engine
{
	public interface ISocket
	{
		bool IsConnected { get; }

		event EventHandler Disconnected;

		void Close();
	}
}
