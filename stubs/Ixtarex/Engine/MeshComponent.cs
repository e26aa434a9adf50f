// Stand-in for the renderer: an object's mesh; it keeps its render settings (nothing is drawn).
namespace Ixtarex.Engine
{
	public class MeshComponent : Component
	{
		public RenderUserData UserData { get; } = new RenderUserData();

		public MaterialCollection Materials { get; } = new MaterialCollection();

		public bool CastShadow { get; set; } = true;
	}
}
