using UserInterface.Components;

namespace UserInterface.Menus.SOLO
{
	/// <summary>
	/// The SOLO modes screen that the adventure, boss dungeon and tower go back to.
	/// </summary>
	public class SoloModes : MenuBase
	{
		public SoloModes()
		{
			Name = "menu_soloModes";
		}
	}
}
