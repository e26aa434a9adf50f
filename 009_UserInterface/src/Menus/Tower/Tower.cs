using UserInterface.Components;

namespace UserInterface.Menus.Tower
{
	/// <summary>
	/// The tower screen.
	/// </summary>
	public class Tower : MenuBase
	{
		public Tower()
		{
			Name = "menu_tower";
		}
	}
}
