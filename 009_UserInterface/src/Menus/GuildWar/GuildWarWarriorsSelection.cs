using UserInterface.Components;

namespace UserInterface.Menus.GuildWar
{
	/// <summary>
	/// The guild war's warriors selection screen.
	/// </summary>
	public class GuildWarWarriorsSelection : MenuBase
	{
		public GuildWarWarriorsSelection()
		{
			Name = "menu_guildWarWarriorsSelection";
		}
	}
}
