// Stand-in for the engine's UI animation runtime: a token that stops the tweens started with it.
using System;

namespace Ixtarex.Engine.UI.Animation
{
	public class TweenCancellationToken
	{
		public bool HasBeenInvoked { get; private set; }

		public event Action Invoked;

		/// <summary>The same moment, told with the token as sender.</summary>
		public event EventHandler CancellationEvent;

		public void Invoke()
		{
			if (HasBeenInvoked)
				return;
			HasBeenInvoked = true;
			Invoked?.Invoke();
			CancellationEvent?.Invoke(this, EventArgs.Empty);
		}
	}
}
