// Stand-in for the engine's animation: something that plays animations on an object.
namespace Ixtarex.Engine
{
	public interface IAnimator
	{
		// Whether one of its animations has a track of the kind (morph targets, ...).
		bool HasAnimationTrackOfType(glitch.collada.SChannel.Type type);
	}
}
