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

		public bool IsPlaying { get; private set; }

		public string VXNState { get; private set; }

		public event Action<SoundEmitter> Disposed;

		public void Play()
		{
			IsPlaying = true;
		}

		public void PlayVXN(string state)
		{
			VXNState = state;
			IsPlaying = true;
		}

		public void SetVXNState(string state)
		{
			VXNState = state;
		}

		public void Stop()
		{
			IsPlaying = false;
		}

		public void Dispose()
		{
			IsPlaying = false;
			Disposed?.Invoke(this);
		}
	}
}
