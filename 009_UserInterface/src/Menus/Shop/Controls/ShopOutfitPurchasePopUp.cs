using UserInterface.Components;

namespace UserInterface.Menus.Shop.Controls
{
	/// <summary>
	/// The shop's outfit purchase popup.
	/// </summary>
	public class ShopOutfitPurchasePopUp : PopUpMenu
	{
		public ShopOutfitPurchasePopUp()
		{
			Name = "menu_shopOutfitPurchasePopUp";
		}
	}
}
