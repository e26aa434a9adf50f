namespace Game
{
	/// <summary>
	/// A clan operation, as its failures are reported.
	/// </summary>
	public enum ClanAction
	{
		CLAN_CREATE,
	}
}
