using UserInterface.Components;

namespace UserInterface.Menus.Shop
{
	/// <summary>
	/// The shop screen.
	/// </summary>
	public class ShopView : MenuBase
	{
		public ShopView()
		{
			Name = "menu_shop";
		}
	}
}
