// Stand-in for the engine's Flash UI runtime: a video shown in the display list. There is no video
// decoder here: a file set to play ends at the next frame, which the video tells as played.
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Flash.Media
{
	public class Video : DisplayObject
	{
		private string file;

		public event EventHandler<VideoPlaybackEventArgs> PlaybackChanged;

		public Video(int width, int height)
		{
			Width = width;
			Height = height;
		}

		/// <summary>The file to play; setting it starts it.</summary>
		public string File
		{
			get { return file; }
			set
			{
				file = value;
				NeedsAdvance = value != null;
			}
		}

		public override void Advance(ref TimeSpan dt)
		{
			base.Advance(ref dt);
			NeedsAdvance = false;
			PlaybackChanged?.Invoke(this, new VideoPlaybackEventArgs(VideoPlaybackEventArgs.StatusCode.PlayComplete));
		}
	}
}
