using UserInterface.Components;

namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// The guild creation screen that GuildInfo pushes.
	/// </summary>
	public class CreateGuild : MenuBase
	{
		public CreateGuild()
		{
			Name = "menu_createGuild";
		}
	}
}
