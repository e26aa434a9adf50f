using UserInterface.Components;

namespace UserInterface.Menus.Inventory
{
	/// <summary>
	/// The popup of a champion's rating, pushed by ChampionInventory.
	/// </summary>
	public class ChampionRating : PopUpMenu
	{
		public ChampionRating()
		{
			Name = "menu_championRating";
		}
	}
}
