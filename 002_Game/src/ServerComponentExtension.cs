using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's two kinds of server: the transaction server ("ts") that keeps the players'
	/// profiles, and the game server ("gs") that runs the matches.
	/// </summary>
	public static class ServerComponentExtension
	{
		public static bool IsTS(this ServerComponent server) => server?.ServerType == "ts";

		public static bool IsGS(this ServerComponent server) => server?.ServerType == "gs";
	}
}
