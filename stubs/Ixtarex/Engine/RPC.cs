// Stand-in for the engine runtime's remoting: a call of a component's method with its arguments,
// as written into a network packet.
namespace Ixtarex.Engine
{
	public class RPC
	{
		public RPC(string method, Component target, params object[] args)
		{
			Method = method;
			Target = target;
			Args = args;
		}

		public string Method { get; private set; }

		public Component Target { get; private set; }

		public object[] Args { get; private set; }
	}
}
