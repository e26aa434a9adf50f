// Stand-in for the engine runtime's remoting: who made a remote call (the caller's session).
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public class RemoteSource
	{
		public Session Session { get; set; }

		public Credential FedId => Session?.FedId ?? default(Credential);
	}
}
