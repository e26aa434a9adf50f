// Stand-in for the engine runtime's synchronization: a component that decides whether it syncs to a connection.
namespace Ixtarex.Engine
{
	public interface ISynchronizable
	{
		bool SynchronizeForConnection(Connection connection);
	}
}
