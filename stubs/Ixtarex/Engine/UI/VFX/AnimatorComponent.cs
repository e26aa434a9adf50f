// Stand-in for the engine's UI visual effects: the animator of an effect, playing a named clip.
// No art is loaded, so a clip has no length: setting it plays it, and it ends at the effect's next
// frame on the stage with "clipEnd" (a looping clip ends and starts again at every frame).
namespace Ixtarex.Engine.UI.VFX
{
	public class AnimatorComponent
	{
		public delegate void AnimatorEventHandler(object sender, AnimatorEventArgs e);

		string currentClipName;
		bool playing;

		public string CurrentClipName
		{
			get { return currentClipName; }
			set
			{
				currentClipName = value;
				playing = value != null;
			}
		}

		public bool Loop { get; set; }

		public event AnimatorEventHandler EventHandlers;

		// One frame of the effect: the playing clip reaches its end.
		internal void Advance()
		{
			if (!playing)
				return;
			playing = Loop;
			EventHandlers?.Invoke(this, new AnimatorEventArgs("clipEnd"));
		}
	}
}
