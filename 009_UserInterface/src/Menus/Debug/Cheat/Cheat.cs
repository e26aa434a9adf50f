using UserInterface.Components;

namespace UserInterface.Menus.Debug.Cheat
{
	/// <summary>
	/// The cheat screen, registered for developers only.
	/// </summary>
	public class Cheat : MenuBase
	{
		public Cheat()
		{
			Name = "menu_cheat";
		}
	}
}
