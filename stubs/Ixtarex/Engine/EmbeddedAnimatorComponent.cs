// Stand-in for the engine's animation: the animator embedded in an imported model (nothing is animated).
namespace Ixtarex.Engine
{
	public class EmbeddedAnimatorComponent : Component, IAnimator
	{
	}
}
