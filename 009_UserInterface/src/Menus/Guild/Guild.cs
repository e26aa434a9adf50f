using UserInterface.Components;

namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// The guild screen.
	/// </summary>
	public class Guild : MenuBase
	{
		public Guild()
		{
			Name = "menu_guild";
		}
	}
}
