// Stand-in for the engine's animation: something that plays the clips of an object's animations.
namespace Ixtarex.Engine
{
	public interface IAnimator
	{
		int CurrentClip { get; set; }

		bool Loop { get; set; }

		int GetClipIndex(string name);

		// The events of its clips (by name, such as a clip's end).
		event System.EventHandler<Ixtarex.Engine.UI.VFX.AnimatorEventArgs> EventHandlers;

		// Whether one of its animations has a track of the kind (morph targets, ...).
		bool HasAnimationTrackOfType(glitch.collada.SChannel.Type type);
	}
}
