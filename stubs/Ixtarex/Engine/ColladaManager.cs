// Stand-in for the engine's model loader: the model databases it keeps loaded (none here: no model is read).
namespace Ixtarex.Engine
{
	public static class ColladaManager
	{
		public static void ReleaseAllDatabases(bool force)
		{
		}
	}
}
