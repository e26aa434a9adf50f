/*
 * A server's list of connections with helpers: counts those that are neither Closed nor
 * Disconnected, and finds the first connection with a given federated id, or null.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A server's connections, one a client.
	/// </summary>
	public class Connections : List<Connection>
	{
		public int OpenedConnectionCount => this.Count(x => x.State != Connection.ConnectionState.Closed && x.State != Connection.ConnectionState.Disconnected);

		public bool Empty() => Count == 0;

		public Connection ByFedId(Credential fedId) => this.FirstOrDefault(x => x.FedId == fedId);
	}
}
