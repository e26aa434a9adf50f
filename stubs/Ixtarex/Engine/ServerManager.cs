// Stand-in for the engine runtime's server manager: the game server worlds this process hosts
// (one a room) and the slot each takes. A client that joins a room's game is handed to the server
// of the world that hosts that room, or of the first server world without a room yet, at that
// world's next frame.
using System.Linq;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public static class ServerManager
	{
		/// <summary>
		/// True when the rooms of this process's servers are found through the local lobby.
		/// </summary>
		public static bool LocalServer { get; set; }

		public static void RemoveSlotInfo(World world)
		{
		}

		public static void AddClient(Room room, Credential fedId, Credential credential, ITcpSocket socket)
		{
			var servers = GameApplication.Instance.Worlds.Select(w => w.Server).Where(s => s != null).ToList();
			var server = servers.FirstOrDefault(s => s.Room?.Id == room.Id) ?? servers.FirstOrDefault(s => s.Room == null);
			if (server == null)
			{
				socket.Close();
				return;
			}
			// The server takes the client at its world's next frame, on the world's own thread.
			server.World.Context.Post(_ =>
			{
				if (server.Room == null)
					server.Room = room;
				server.AddClient(fedId, credential, socket);
			}, null);
		}
	}
}
