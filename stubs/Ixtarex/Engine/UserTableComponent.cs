// Stand-in for the engine's design tables: a component of the scene that reads a design database and is synchronized.
namespace Ixtarex.Engine
{
	public class UserTableComponent : TableComponent, ISynchronizable
	{
		public virtual bool SynchronizeForConnection(Connection connection)
		{
			return true;
		}
	}
}
