// Stand-in for the engine's design database: what changes a database copy's cells.
namespace Ixtarex.Engine
{
	public interface IDatabaseChanger
	{
	}
}
