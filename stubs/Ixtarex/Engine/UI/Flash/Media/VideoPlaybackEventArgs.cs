// Stand-in for the engine's Flash UI runtime: what a video tells of its playback.
using System;

namespace Ixtarex.Engine.UI.Flash.Media
{
	public class VideoPlaybackEventArgs : EventArgs
	{
		public enum StatusCode
		{
			PlayStart,
			PlayComplete
		}

		public StatusCode Code { get; }

		public VideoPlaybackEventArgs(StatusCode code)
		{
			Code = code;
		}
	}
}
