namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// What JoinGuild may be pushed with: the guild name it searches for on focus.
	/// </summary>
	public class JoinGuildParam
	{
		public string GuildNameToSearch { get; set; }
	}
}
