// Stand-in for the engine runtime's remoting: the context of a call to a [Remote] method without
// result. The stand-in has no remoting layer: the method always runs where it is called.
namespace Ixtarex.Engine
{
	public class RpcCallContext
	{
		public RpcCallContext(object target, string method)
		{
			Target = target;
			Method = method;
		}

		public object Target { get; private set; }

		public string Method { get; private set; }

		public bool ShouldInvoke => false;

		/// <summary>
		/// Sends the call to the remote side when it should run there; false when it runs here.
		/// </summary>
		public bool CheckAndInvoke(params object[] args)
		{
			if (!ShouldInvoke)
				return false;
			Invoke(args);
			return true;
		}

		public void Invoke(params object[] args)
		{
			throw new System.InvalidOperationException("No remote peer for " + Method);
		}

		// Sends the call to one peer (a connection's channel).
		public void InvokeFor(object channel, params object[] args)
		{
			throw new System.InvalidOperationException("No remote peer for " + Method);
		}
	}
}
