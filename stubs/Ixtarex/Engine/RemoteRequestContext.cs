// Stand-in for the engine runtime's remoting: the context of a call to a [Remote] method that
// returns a value. The stand-in has no remoting layer: the method always runs where it is called,
// and as the server's side is the same world in this one program, the request's body (the rest of
// the async method that makes the context) runs as the server's side of its target's world.
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class RemoteRequestContext
	{
		public RemoteRequestContext(object target, string method)
		{
			Target = target;
			Method = method;
			// Set in the request's flow: an async method's changes to it do not flow back to its caller.
			if (target is Component component)
				serverSide.Value = component.World;
		}

		// The world whose server's side the current flow runs, in a request's body.
		static readonly AsyncLocal<World> serverSide = new AsyncLocal<World>();

		internal static bool RunsServerSideOf(World world) => world != null && serverSide.Value == world;

		public object Target { get; private set; }

		public string Method { get; private set; }

		public bool ShouldInvoke => false;

		// How long the caller waits for the remote answer, in milliseconds.
		public int TimeoutMS { get; set; }

		// Whether the request may wait in the queue behind others when the link is busy.
		public bool Queueable { get; set; } = true;

		public Task<object> InvokeAsync(params object[] args)
		{
			throw new System.InvalidOperationException("No remote peer for " + Method);
		}
	}
}
