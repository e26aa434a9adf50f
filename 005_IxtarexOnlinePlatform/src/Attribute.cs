namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The names of the lobby room's and its members' attributes that the game reads and writes.
	/// </summary>
	public static class Attribute
	{
		public const string BOTS = "bots";
		public const string LOBBYSTATE = "lobbyState";
		public const string SELECTEDHEROID = "selectedHeroId";
		public const string SELECTEDTRAITPLAYER = "selectedTraitPlayer";
	}
}
