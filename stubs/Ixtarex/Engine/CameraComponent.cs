// Stand-in for the renderer: a camera keeps its field of view (nothing is drawn).
namespace Ixtarex.Engine
{
	public class CameraComponent : Component
	{
		public Angle FOV { get; set; }
	}
}
