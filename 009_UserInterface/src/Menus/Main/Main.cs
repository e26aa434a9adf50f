using UserInterface.Components;

namespace UserInterface.Menus.Main
{
	/// <summary>
	/// The main menu that the hub pushes; its modes are reached from the hub.
	/// </summary>
	public class Main : MenuBase
	{
		public Main()
		{
			Name = "menu_main";
		}
	}
}
