// Stand-in for the engine's cinematics: a component that plays named clips (nothing is animated).
namespace Ixtarex.Engine
{
	public class CinematicComponent : Component
	{
		public Cinematic Cinematic { get; } = new Cinematic();

		public string CurrentClip { get; private set; }

		public bool Loop { get; set; }

		// The speed of the play (1 is the authored speed).
		public float TimeRatio { get; set; } = 1f;

		public event System.EventHandler CinematicStop;

		public bool IsPlaying { get; private set; }

		public void Play(string clip)
		{
			CurrentClip = clip;
			IsPlaying = true;
		}

		public void Stop()
		{
			if (!IsPlaying)
				return;
			IsPlaying = false;
			CinematicStop?.Invoke(this, System.EventArgs.Empty);
		}
	}
}
