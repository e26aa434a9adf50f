// Stand-in for the engine's cinematics: a component that plays named clips (nothing is animated).
namespace Ixtarex.Engine
{
	public class CinematicComponent : Component
	{
		public Cinematic Cinematic { get; } = new Cinematic();

		public string CurrentClip { get; private set; }

		public bool IsPlaying { get; private set; }

		public void Play(string clip)
		{
			CurrentClip = clip;
			IsPlaying = true;
		}

		public void Stop()
		{
			IsPlaying = false;
		}
	}
}
