using UserInterface.Components;

namespace UserInterface.Menus.Inventory
{
	/// <summary>
	/// The popup telling where a champion is found.
	/// </summary>
	public class ChampionLocation : PopUpMenu
	{
		public ChampionLocation()
		{
			Name = "menu_championLocation";
		}
	}
}
