// Stand-in for the engine's UI runtime: a timer that raises Tick once its interval has passed,
// on the frames that Tween.UpdateAll advances.
using System;

namespace Ixtarex.Engine.UI.Animation
{
	public class Timer
	{
		private Tween _tween;

		public int Interval { get; private set; }
		public bool IsRunning => _tween != null && !_tween.IsKilled;

		public event EventHandler Tick;

		public Timer(int interval)
		{
			Interval = interval;
		}

		public void Start()
		{
			if (IsRunning)
				return;
			_tween = Tween.DelayedCall(Interval, OnElapsed);
		}

		public void Stop()
		{
			_tween?.Kill();
			_tween = null;
		}

		public void Restart()
		{
			Stop();
			Start();
		}

		private void OnElapsed(object param)
		{
			_tween = null;
			Tick?.Invoke(this, EventArgs.Empty);
		}
	}
}
