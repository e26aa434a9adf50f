using Ixtarex.Engine.UI.Controls;
using UserInterface.Menus.ActivityJournal.Controls;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// The journal's roadmap tab, pushed with a RoadmapParam naming the phase and milestone it
	/// opens on.
	/// </summary>
	public class Roadmap : JournalMenu
	{
		public Roadmap()
		{
			Name = "menu_roadmap";
			Tab = JournalTab.Roadmap;
		}
	}
}
