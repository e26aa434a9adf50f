// Stand-in for the engine's audio: a playing sound at a position (nothing is heard); it keeps its state.
using System;

namespace Ixtarex.Engine
{
	public class SoundEmitter : IDisposable
	{
		public SoundEmitter(string label, Vector3 position)
		{
			Label = label;
			Position = position;
		}

		public string Label { get; private set; }

		public Vector3 Position { get; set; }

		bool playing;

		bool paused;

		bool disposed;

		public bool IsPlaying() => playing && !paused;

		// Until it is disposed.
		public bool IsValid() => !disposed;

		public string VXNState { get; private set; }

		public event Action<SoundEmitter> Disposed;

		public void Play()
		{
			playing = true;
			paused = false;
		}

		// The fade (seconds) is the engine's; the stand-in pauses and resumes at once.
		public void Pause(float fade = 0)
		{
			paused = true;
		}

		public void Resume(float fade = 0)
		{
			paused = false;
		}

		public void PlayVXN(string state)
		{
			VXNState = state;
			playing = true;
		}

		public void SetVXNState(string state)
		{
			VXNState = state;
		}

		public void Stop()
		{
			playing = false;
		}

		public void Dispose()
		{
			playing = false;
			disposed = true;
			Disposed?.Invoke(this);
		}
	}
}
