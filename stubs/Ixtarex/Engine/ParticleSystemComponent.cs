// Stand-in for the renderer: an object's particle system; it keeps its render settings (nothing is
// drawn).
namespace Ixtarex.Engine
{
	public class ParticleSystemComponent : Component
	{
		public RenderUserData UserData { get; } = new RenderUserData();
	}
}
