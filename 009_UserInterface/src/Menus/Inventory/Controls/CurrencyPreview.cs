using UserInterface.Components;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// The preview of a currency reward, pushed with its CurrencyPreviewParams.
	/// </summary>
	public class CurrencyPreview : PopUpMenu
	{
		public CurrencyPreview()
		{
			Name = "menu_currencyPreview";
		}
	}
}
