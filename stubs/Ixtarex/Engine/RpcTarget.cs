// Stand-in for the engine runtime's remoting: the side a remote method runs on.
namespace Ixtarex.Engine
{
	public enum RpcTarget
	{
		Server,
	}
}
