using UserInterface.Components;

namespace UserInterface.Menus.Shop.Controls
{
	/// <summary>
	/// The shop's subscription confirmation popup.
	/// </summary>
	public class ShopSubscriptionConfirmPopUp : PopUpMenu
	{
		public ShopSubscriptionConfirmPopUp()
		{
			Name = "menu_shopSubscriptionConfirmPopUp";
		}
	}
}
