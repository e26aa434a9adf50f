// Stand-in for the engine runtime: what a world's PlayModeChanged tells (the mode it is in now).
using System;

namespace Ixtarex.Engine
{
	public class PlayModeChangedEventArgs : EventArgs
	{
		public PlayMode PlayMode { get; }

		public PlayModeChangedEventArgs(PlayMode playMode)
		{
			PlayMode = playMode;
		}
	}
}
