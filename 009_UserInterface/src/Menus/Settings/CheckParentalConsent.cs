using UserInterface.Components;

namespace UserInterface.Menus.Settings
{
	/// <summary>
	/// The popup waiting for a parent's consent.
	/// </summary>
	public class CheckParentalConsent : PopUpMenu
	{
		public CheckParentalConsent()
		{
			Name = "menu_checkParentalConsent";
		}
	}
}
