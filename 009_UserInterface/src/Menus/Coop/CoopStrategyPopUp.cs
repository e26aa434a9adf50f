using UserInterface.Components;

namespace UserInterface.Menus.Coop
{
	/// <summary>
	/// The co-op strategy popup.
	/// </summary>
	public class CoopStrategyPopUp : PopUpMenu
	{
		public CoopStrategyPopUp()
		{
			Name = "menu_coopStrategyPopUp";
		}
	}
}
