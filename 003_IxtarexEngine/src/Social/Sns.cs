namespace Ixtarex.Engine
{
	/// <summary>
	/// A social network the player can sign in with. The upper-case names are the same networks
	/// under the names other callers use.
	/// </summary>
	public enum Sns
	{
		Facebook,
		GooglePlay,
		GooglePlayGames,
		Twitch,
		GameCenter,
		GOOGLE_PLAY = GooglePlay,
		TWITCH = Twitch,
		SNS_GC = GameCenter,
	}
}
