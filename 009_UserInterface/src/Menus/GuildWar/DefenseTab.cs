namespace UserInterface.Menus.GuildWar
{
	/// <summary>
	/// Names the two tabs of the guild war defense view.
	/// </summary>
	public enum DefenseTab
	{
		Defense,
		Log
	}
}
