using UserInterface.Components;

namespace UserInterface.Menus.BossDungeon
{
	/// <summary>
	/// The boss dungeon screen.
	/// </summary>
	public class BossDungeon : MenuBase
	{
		public BossDungeon()
		{
			Name = "menu_bossDungeon";
		}
	}
}
