using UserInterface.Components;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// The popup of a roadmap goal, pushed with its RoadmapGoalPopUpParam.
	/// </summary>
	public class RoadmapGoalPopUp : PopUpMenu
	{
		public RoadmapGoalPopUp()
		{
			Name = "menu_roadmapGoalPopUp";
		}
	}
}
