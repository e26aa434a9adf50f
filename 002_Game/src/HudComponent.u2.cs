using Ixtarex.Engine;

namespace Game
{
	public partial class HudComponent
	{
		SoundEmitter loadingMusic;

		/// <summary>
		/// Plays the loading screens' music (one at a time: a new one replaces the last).
		/// </summary>
		public void PlayLoadingMusic(string label)
		{
			StopLoadingMusic();
			loadingMusic = World.Audio?.CreateEmitter(label);
			loadingMusic?.Play();
		}

		public void StopLoadingMusic()
		{
			loadingMusic?.Stop();
			loadingMusic?.Dispose();
			loadingMusic = null;
		}

		public void PauseLoadingMusic()
		{
			loadingMusic?.Pause();
		}

		public void ResumeLoadingMusic()
		{
			loadingMusic?.Resume();
		}
	}
}
