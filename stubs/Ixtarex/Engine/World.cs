// Stand-in for the engine runtime: a world, which keeps its objects and components and runs
// their lifecycle frame by frame.
namespace Ixtarex.Engine
{
	public class World
	{
		public virtual void Update()
		{
		}
	}
}
