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

		// The typed form names the request's argument types; the stand-in runs it here all the same.
		public static RemoteRequestContext RemoteRequest<T1, T2, T3, T4, T5, T6, T7>(this object target, string method)
		{
			return new RemoteRequestContext(target, method);
		}

		// The woven form that hands the method's body over: the stand-in runs it here.
		public static System.Threading.Tasks.Task<T> RemoteRequest<T>(this object target, string method, System.Func<System.Threading.Tasks.Task<T>> body)
		{
			return body();
		}

		// Starts a server job ([JobServer] method) by its name without waiting: the stand-in has no
		// remote side and starts it here.
		public static void RemoteTask(this object target, string method, params object[] args)
		{
			var info = target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			Ixtarex.Util.MoreAsync.FireAndForgetTask((System.Threading.Tasks.Task)info.Invoke(target, args));
		}

		public static RpcCallContext RemoteCall(this object target, [CallerMemberName] string method = null)
		{
			return new RpcCallContext(target, method);
		}
	}
}
