// Stand-in for the engine runtime's in-game web browser, which is not rebuilt: it is never shown;
// it keeps the last address it was asked to open.
namespace Ixtarex.Engine
{
	public class BrowserComponent : Component
	{
		public bool IsInGameBrowserDisplayed { get; set; }

		public string LastUrl { get; private set; }

		public void OpenUrl(string url, bool external)
		{
			LastUrl = url;
		}
	}
}
