using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// One channel of a connection: what is sent on it travels with its protocol.
	/// </summary>
	public interface IChannel
	{
		Connection Connection { get; }

		TransportProtocol Protocol { get; }

		// The socket the connection runs over.
		ISocket Socket { get; }

		int Send(ArraySegment<byte> segment);

		int Send(List<ArraySegment<byte>> segments);
	}
}
