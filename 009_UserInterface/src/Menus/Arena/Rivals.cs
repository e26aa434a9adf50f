using UserInterface.Components;

namespace UserInterface.Menus.Arena
{
	/// <summary>
	/// The rivals screen.
	/// </summary>
	public class Rivals : MenuBase
	{
		public Rivals()
		{
			Name = "menu_rivals";
		}
	}
}
