using UserInterface.Components;

namespace UserInterface.Menus.Shop.Controls
{
	/// <summary>
	/// The shop's cascading offer popup.
	/// </summary>
	public class ShopCascadingOfferPopUp : PopUpMenu
	{
		public ShopCascadingOfferPopUp()
		{
			Name = "menu_shopCascadingOfferPopUp";
		}
	}
}
