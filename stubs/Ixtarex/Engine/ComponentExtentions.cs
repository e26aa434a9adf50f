// Stand-in for the engine runtime's remoting: the call-site form of RemoteCall that the woven
// code of a [Remote] method uses (no remote peer: the method runs where it is called), and a
// component's detached tasks.
namespace Ixtarex.Engine
{
	public static class ComponentExtentions
	{
		// Lets a task of the component run on its own (a failure goes to the log).
		public static void FireAndForgetTask(this Component component, System.Threading.Tasks.Task task)
		{
			Ixtarex.Util.MoreAsync.FireAndForgetTask(task);
		}

		public static RpcCallContext RemoteCall(this Component component, bool direct, [System.Runtime.CompilerServices.CallerMemberName] string method = null)
		{
			return new RpcCallContext(component, method);
		}

		public static RpcCallContext RemoteCall(this Component component, bool direct, string method, string file, string member, int line)
		{
			return new RpcCallContext(component, method);
		}

		public static RemoteRequestContext RemoteRequest(this Component component, string method, string file, string member, int line)
		{
			return RemoteExtensions.RemoteRequest(component, method, file, member, line);
		}

		// The lambda form of the same check: true when the call (the lambda's method with its
		// arguments) went to the remote side, false when it runs here.
		public static bool CheckAndCall(this Component component, System.Action call, [System.Runtime.CompilerServices.CallerMemberName] string method = null)
		{
			return component.RemoteCall(true, method).CheckAndInvoke();
		}

		// Whether the component's world is the server's.
		public static bool IsServer(this Component component) => component.World.IsServer();
	}
}
