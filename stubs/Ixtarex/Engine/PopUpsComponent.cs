// Stand-in for the engine runtime: a user's popups component (popups the CRM schedules); here it
// keeps nothing of its own.
namespace Ixtarex.Engine
{
	public class PopUpsComponent : UserComponentBase
	{
		/// <summary>Closes the popup it shows, if any (true); it shows none here.</summary>
		public bool ClosePopup() => false;
	}
}
