// Stand-in for the engine's UI visual effects: the animator of an effect, playing a named clip.
// Nothing is animated here, so no clip raises its events.
namespace Ixtarex.Engine.UI.VFX
{
	public class AnimatorComponent
	{
		public delegate void AnimatorEventHandler(object sender, AnimatorEventArgs e);

		public string CurrentClipName { get; set; }
		public bool Loop { get; set; }

		public event AnimatorEventHandler EventHandlers;
	}
}
