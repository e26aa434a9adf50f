// Stand-in for the engine runtime: a user's popups component (popups the CRM schedules); here it
// keeps nothing of its own. Its events tell a pop-up's id when it shows, closes or redirects.
namespace Ixtarex.Engine
{
	public class PopUpsComponent : UserComponentBase
	{
		public event System.EventHandler<string> PopupShown;

		public event System.EventHandler<string> PopupClosed;

		public event System.EventHandler<string> PopupRedirection;

		/// <summary>Closes the popup it shows, if any (true); it shows none here.</summary>
		public bool ClosePopup() => false;
	}
}
