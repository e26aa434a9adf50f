using UserInterface.Components;

namespace UserInterface.Menus.HUD
{
	/// <summary>
	/// The gamepad tutorial popup.
	/// </summary>
	public class TutorialGamepad : PopUpMenu
	{
		public TutorialGamepad()
		{
			Name = "menu_tutorialGamepad";
		}
	}
}
