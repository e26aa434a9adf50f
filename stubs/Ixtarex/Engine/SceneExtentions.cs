// Stand-in for the engine runtime's scene helpers: whether a world is a server's.
namespace Ixtarex.Engine
{
	public static class SceneExtentions
	{
		public static bool IsServer(this World world) => world.IsServer == true;
	}
}
