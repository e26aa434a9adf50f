// Stand-in for the engine's UI animation runtime: a token that stops the tweens started with it.
using System;

namespace Ixtarex.Engine.UI.Animation
{
	public class TweenCancellationToken
	{
		public bool HasBeenInvoked { get; private set; }

		public event Action Invoked;

		public void Invoke()
		{
			if (HasBeenInvoked)
				return;
			HasBeenInvoked = true;
			Invoked?.Invoke();
		}
	}
}
