// Stand-in for the engine runtime's scene helpers: whether a world is a server's, a client's
// connected to a server, or an offline client's (an offline link simulates the server locally).
namespace Ixtarex.Engine
{
	public static class SceneExtentions
	{
		public static bool IsServer(this World world) => world.IsServer == true;

		public static bool IsMultiplayerServer(this World world) => world.IsServer == true;

		public static bool IsClientMultiplayer(this World world) => world.IsServer != true && world.Client != null && world.Client.IsConnected && !world.Client.Offline;

		public static bool IsClientOffline(this World world) => !world.IsMultiplayerServer() && !world.IsClientMultiplayer();

		public static bool IsServerOrClientOffline(this World world) => world.IsMultiplayerServer() || world.IsClientOffline();

		public static bool IsServerOrClientMultiplayer(this World world) => world.IsMultiplayerServer() || world.IsClientMultiplayer();

		public static bool IsSimulateMultiplayer(this World world) => world.IsServer != true && world.Client != null && world.Client.Offline;

		public static bool Ts_IsServer(this World world) => world.IsServer();

		public static bool Ts_IsServerOrClientOffline(this World world) => world.IsServerOrClientOffline();

		// Whether a profile is the world's main one: its local player's (a server has none).
		public static bool TS_IsMainProfile(this World world, ProfileComponent profile) => profile != null && profile.BelongsToLocalPlayer;
	}
}
