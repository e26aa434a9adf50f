/*
 * Event data carrying the Connection that a connection event concerns.
 */
using System;

namespace Ixtarex.Sequences
{
	public class ConnectionEventArgs : EventArgs
	{
		public ConnectionEventArgs(Connection connection)
		{
			Connection = connection;
		}

		public Connection Connection { get; private set; }
	}
}
