using UserInterface.Components;

namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// The age gate's birthday entry popup.
	/// </summary>
	public class AgeGatingEnterBirthday : PopUpMenu
	{
		public AgeGatingEnterBirthday()
		{
			Name = "menu_ageGatingEnterBirthday";
		}
	}
}
