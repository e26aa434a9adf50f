// Stand-in for the engine's Flash UI runtime: a sprite built from an authored symbol, with a
// timeline. No art is loaded: the timeline has one frame.
namespace Ixtarex.Engine.UI.Flash.Display
{
	public class MovieClip : Sprite
	{
		public string SymbolName { get; private set; }
		public int CurrentFrame { get; private set; } = 1;
		public int TotalFrames => 1;
		public bool IsPlaying { get; private set; }

		public MovieClip()
		{
		}

		public MovieClip(string symbolName)
		{
			SymbolName = symbolName;
		}

		public void Play() { IsPlaying = true; }
		public void Stop() { IsPlaying = false; }
		public void GotoAndStop(int frame) { CurrentFrame = 1; IsPlaying = false; }
		public void GotoAndPlay(int frame) { CurrentFrame = 1; IsPlaying = true; }

		// The host's second-screen hooks: it calls them when the extra screen it mirrors to
		// changes, connects or disconnects, and on its periodic checks of what the mirror shows.
		public virtual void OnExtraScreenChanged(int extraScreenID) { }
		public virtual void OnSecondScreenConnectDisconnect() { }
		public virtual void CharacterNullChecker(int extraScreenID) { }
		public virtual void UpdateBRChecker(int extraScreenID) { }
	}
}
