// Stand-in for the engine's animation: the animator embedded in an imported model (nothing is animated); it raises the events it is given.
using System;
using Ixtarex.Engine.UI.VFX;

namespace Ixtarex.Engine
{
	public class EmbeddedAnimatorComponent : Component, IAnimator
	{
		public event EventHandler<AnimatorEventArgs> EventHandlers;

		public void RaiseEvent(string name) => EventHandlers?.Invoke(this, new AnimatorEventArgs(name));
	}
}
