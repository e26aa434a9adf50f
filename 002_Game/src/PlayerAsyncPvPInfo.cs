namespace Game
{
	/// <summary>
	/// Where a player's asynchronous PvP (arena) record stands in its stored profile.
	/// </summary>
	public static class PlayerAsyncPvPInfo
	{
		public const string DataKeyPlayerArenaScore = "_dhc.ArenaDefense.ArenaScore";
	}
}
