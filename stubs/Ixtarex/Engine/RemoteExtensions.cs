// Stand-in for the engine runtime's remoting: the helpers that the woven code of a [Remote]
// method calls first to know whether it runs here or on the remote side.
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public static class RemoteExtensions
	{
		public static RemoteRequestContext RemoteRequest(this object target, [CallerMemberName] string method = null, string file = null, string member = null, int line = 0)
		{
			return new RemoteRequestContext(target, method);
		}

		public static RpcCallContext RemoteCall(this object target, [CallerMemberName] string method = null)
		{
			return new RpcCallContext(target, method);
		}
	}
}
