// Stand-in for the engine's Flash UI runtime: a view of a small 3D scene (its root object) shown in
// the display list; nothing is rendered.
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Flash.Media
{
	public class WorldDisplay : DisplayObjectContainer
	{
		public float CameraScale { get; set; } = 1f;
		public GameObject RootObject { get; private set; } = new GameObject(new World(), "root");

		public void Dispose()
		{
			RootObject = null;
		}
	}
}
