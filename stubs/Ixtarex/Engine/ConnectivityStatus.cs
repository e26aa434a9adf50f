// Stand-in for the engine runtime's tracking service: how a connection went.
namespace Ixtarex.Engine
{
	public enum ConnectivityStatus
	{
		Success,
		Fail,
		Failure = Fail,
		Attempt,
	}
}
