using UserInterface.Components;

namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// The credits screen of the settings: its title on the freemium bar, whose back pops it.
	/// The credits' entries (CreditsType) come from a list that no file of this build has.
	/// </summary>
	public class Credits : MenuBase
	{
		public Credits()
		{
			Name = "menu_credits";
			TitleStrId = "s_credits";
		}
	}
}
