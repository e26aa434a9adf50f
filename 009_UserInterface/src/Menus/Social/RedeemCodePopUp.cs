using UserInterface.Components;

namespace UserInterface.Menus.Social
{
	/// <summary>
	/// The popup for redeeming a code, pushed from the hub.
	/// </summary>
	public class RedeemCodePopUp : PopUpMenu
	{
		public RedeemCodePopUp()
		{
			Name = "menu_redeemCodePopUp";
		}
	}
}
