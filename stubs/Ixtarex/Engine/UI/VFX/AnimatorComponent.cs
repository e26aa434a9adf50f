// Stand-in for the engine's UI visual effects: the animator of an effect, playing a named clip.
// Nothing is animated here; its events are raised by RaiseEvent.
namespace Ixtarex.Engine.UI.VFX
{
	public class AnimatorComponent
	{
		public delegate void AnimatorEventHandler(object sender, AnimatorEventArgs e);

		public string CurrentClipName { get; set; }
		public bool Loop { get; set; }

		public event AnimatorEventHandler EventHandlers;

		public void RaiseEvent(string name)
		{
			EventHandlers?.Invoke(this, new AnimatorEventArgs(name));
		}
	}
}
