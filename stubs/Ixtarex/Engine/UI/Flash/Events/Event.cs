// Stand-in for the engine's Flash UI runtime: an event with its bubbling and cancel flags.
using System;

namespace Ixtarex.Engine.UI.Flash.Events
{
	public class Event : EventArgs
	{
		public bool Bubbles { get; private set; }
		public bool Cancelable { get; private set; }
		public object Target { get; set; }
		public object CurrentTarget { get; set; }
		public bool IsPropagationStopped { get; protected set; }

		public Event() : this(false, false)
		{
		}

		public Event(bool bubbles, bool cancelable)
		{
			Bubbles = bubbles;
			Cancelable = cancelable;
		}

		public void StopImmediatePropaggation()
		{
			IsPropagationStopped = true;
		}

		public void StopPropagation()
		{
			IsPropagationStopped = true;
		}
	}
}
