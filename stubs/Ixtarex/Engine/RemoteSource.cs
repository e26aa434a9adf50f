// Stand-in for the engine runtime's remoting: who made a remote call (the caller's session).
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public class RemoteSource
	{
		public Session Session { get; set; }

		public Credential FedId => Session?.FedId ?? default(Credential);

		// The channel the call came on, that an answer goes back on.
		public IChannel Channel { get; set; }
	}
}
