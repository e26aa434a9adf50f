using UserInterface.Components;

namespace UserInterface.Menus.Wallet
{
	/// <summary>
	/// The wallet popup of the player's currencies.
	/// </summary>
	public class Wallet : PopUpMenu
	{
		public Wallet()
		{
			Name = "menu_wallet";
		}
	}
}
