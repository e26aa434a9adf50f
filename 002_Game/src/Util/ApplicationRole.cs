using Ixtarex.Engine;

namespace Game.Util
{
	/// <summary>
	/// The role of the program running a world: multiplayer server, multiplayer client or offline
	/// client, read from the world each time it is asked.
	/// </summary>
	public class ApplicationRole
	{
		readonly World world;

		public ApplicationRole(World world)
		{
			this.world = world;
		}

		public bool IsMultiplayerServer => world.IsMultiplayerServer();

		public bool IsClientMultiplayer => world.IsClientMultiplayer();

		public bool IsClientOffline => world.IsClientOffline();

		public bool IsServerOrClientOffline => world.IsServerOrClientOffline();

		public bool IsServerOrClientMultiplayer => world.IsServerOrClientMultiplayer();

		public bool IsSimulateMultiplayer => world.IsSimulateMultiplayer();
	}
}
