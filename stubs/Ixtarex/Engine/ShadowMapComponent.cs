// Stand-in for the renderer: the shadow map of a scene (nothing is drawn); the global switch is kept.
namespace Ixtarex.Engine
{
	public class ShadowMapComponent : Component
	{
		public static bool EnableShadowMap { get; set; } = true;
	}
}
