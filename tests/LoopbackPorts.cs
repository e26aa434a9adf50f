using System;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
	/// <summary>
	/// A free loopback port for a server that a test names by its port (the embedded lobby's): taken
	/// below the system's ephemeral range, so that no socket the system numbers itself (a listener on
	/// port 0, a client's connection) takes it between the probe and the server's start.
	/// </summary>
	static class LoopbackPorts
	{
		static readonly Random random = new Random();

		public static int Free()
		{
			while (true)
			{
				int port = random.Next(20000, 32000);
				var probe = new TcpListener(IPAddress.Loopback, port);
				try
				{
					probe.Start();
					return port;
				}
				catch (SocketException)
				{
					// in use: another one
				}
				finally
				{
					probe.Stop();
				}
			}
		}
	}
}
