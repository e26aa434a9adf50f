// Stand-in for the engine runtime's remoting: the context of a call to a [Remote] method that
// returns a value. The stand-in has no remoting layer: the method always runs where it is called.
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class RemoteRequestContext
	{
		public RemoteRequestContext(object target, string method)
		{
			Target = target;
			Method = method;
		}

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
