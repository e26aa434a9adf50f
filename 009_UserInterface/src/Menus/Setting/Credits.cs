using UserInterface.Components;

namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// The credits screen of the settings.
	/// </summary>
	public class Credits : MenuBase
	{
		public Credits()
		{
			Name = "menu_credits";
		}
	}
}
