using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's world helpers that callers name by their class: the world's role, the main
	/// profile, and whether a request runs where the profile is kept.
	/// </summary>
	public static class WorldExtensions
	{
		public static bool IsMultiplayerServer(World world) => world.IsMultiplayerServer();

		public static bool IsServerOrClientOffline(World world) => world.IsServerOrClientOffline();

		public static PlayerProfileComponent TS_GetMainProfile(World world) => world.TS_GetMainProfile();

		// A remote request's body runs on the server, or on the client when it plays offline.
		public static bool TS_IsRemoteExecution() => GameApplication.Instance?.World?.IsServerOrClientOffline() ?? false;
	}
}
