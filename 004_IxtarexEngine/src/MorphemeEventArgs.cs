/*
 * Carries two strings, a track name and an event name, to event handlers.
 */
using System;

namespace Ixtarex.Engine
{
	public class MorphemeEventArgs : EventArgs
	{
		public string TrackName { get; set; }

		public string EventName { get; set; }
	}
}
