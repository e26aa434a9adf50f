// Stand-in for the engine runtime's tracking service: which connection a connectivity event is of.
namespace Ixtarex.Engine
{
	public enum ConnectivityType
	{
		ConnectionToServer,
		Local,
		Mission,
		PvpMatchFoundClient,
		PvpMatchFoundClientTime,
	}
}
