/*
 * Carries a single integer message ID to event handlers.
 */
using System;

namespace Ixtarex.Engine
{
	public class MorphemeMessageBroadcastedEventArgs : EventArgs
	{
		public int MessageID { get; set; }
	}
}
