/*
 * Integration tests that drive the engine's networking in-process: a ServerComponent fed a raw
 * loopback TCP socket, ClientComponent links that connect through the embedded lobby run by
 * LocalAnubisManager, score and game-mode matchmaking, and the lobby's HTTP command endpoint. Each
 * test builds a new GameApplication whose arguments point at an OnlineServer.Server on loopback
 * and at ports from FreePort. It then advances its worlds with Update in loops broken by short
 * delays, because the connections and lobbies make progress only while frames run.
 * LocalAnubisManager's credential lives in static properties, so tests set it after creating their
 * application, and worlds are destroyed in finally blocks.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Engine
{
	public class NetworkTests
	{
		/// <summary>
		/// Each lobby or finder argument takes its own call, so every port passed on the command
		/// line comes from a separate LoopbackPorts.Free lookup.
		/// </summary>
		static int FreePort() => LoopbackPorts.Free();

		/// <summary>
		/// Runs frames of the world and of the client's connection until the task ends.
		/// </summary>
		static async Task<T> Pump<T>(World world, Connection client, Task<T> task)
		{
			// The loop is capped at 500 frames of at least 10 ms each, so a request that never
			// finishes stops the pumping after about five seconds or more.
			for (int i = 0; i < 500 && !task.IsCompleted; i++)
			{
				world.Update();
				client.Update();
				await Task.Delay(10);
			}
			// Awaiting the task also rethrows its exception, so a failed request fails the test
			// here. If the frames run out first, the task is awaited with no further frames.
			return await task;
		}

		[Fact]
		public async Task ServerAcceptsAClientOverLoopbackPausesOnceAndClosesItWhenDestroyed()
		{
			// The application is built only for its side effects and is not kept; this test uses
			// its own World rather than the application's.
			new GameApplication(new string[0]);
			var world = new World { IsServer = true };
			var server = world.Root.AddGameObject("Server").AddComponent<ServerComponent>();
			int pausing = 0;
			server.PausingServer += (sender, connection) => pausing++;

			// Port 0 lets the operating system choose the port. The listener accepts exactly one
			// connection and is then stopped, so the test holds both ends of one real TCP pair:
			// the accepted socket goes to the server, and the connecting socket goes to the client
			// Connection.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var socket = new TcpClient();
			await socket.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
			var accepted = await listener.AcceptSocketAsync();
			listener.Stop();
			world.Update();
			server.AddClient("anonymous:p1", "anonymous:p1", new TcpSocket(accepted));
			// Only the socket is given to the client Connection; its other constructor arguments
			// are null.
			var client = new Connection(null, new TcpSocket(socket.Client), (Session)null, null);

			// Two pause requests are sent, and each is pumped until it completes. The assertions
			// below expect the server to be paused with PausingServer raised once, so pausing an
			// already paused server must not raise the event again.
			await Pump(world, client, client.SendControlRequest(Connection.RequestName.PauseServer, new JObject(), CancellationToken.None));
			await Pump(world, client, client.SendControlRequest(Connection.RequestName.PauseServer, new JObject(), CancellationToken.None));
			Assert.True(server.IsPaused);
			Assert.Equal(1, pausing);
			Assert.Equal(1, server.ConnectedClientCount);

			// Destroying the root tears down the server component. The client is then pumped for a
			// fixed 300 ms; the delay is mapped to an int only to fit Pump's generic signature.
			// After that the client must see its connection closed, and the server must list no
			// connections.
			world.Root.Destroy();
			await Pump(world, client, Task.Delay(300).ContinueWith(_ => 0));
			Assert.Equal(Connection.ConnectionState.Closed, client.State);
			Assert.Empty(server.Connections);
		}

		[Fact]
		public async Task ClientCreatesARoomInTheEmbeddedLobbyAndHandshakesWithTheServerThatHostsIt()
		{
			// The using declaration disposes the online server when the test ends, after the
			// finally block has destroyed both worlds.
			using var online = new OnlineServer.Server().Start();
			new GameApplication(new[]
			{
				"-environmentSwitcherUrl", online.EnvironmentSwitcherUrl, "-clientId", "test-client",
				"-superCredential", "game_server:local", "-superPassword", "secret",
				"-localAnubisHttpLobbyPort", FreePort().ToString(), "-localAnubisFinderPort", FreePort().ToString(),
			});
			// The server runs in its own World added to the application's Worlds, while the client
			// uses the application's default World switched to client mode below.
			var serverWorld = new World { IsServer = true };
			GameApplication.Instance.Worlds.Add(serverWorld);
			var server = serverWorld.Root.AddGameObject("Server").AddComponent<ServerComponent>();
			serverWorld.Authentication.ToString();
			// The manager's credential is the process's, read once from the first application: this one's is set.
			LocalAnubisManager.SuperCredential = "game_server:local";
			LocalAnubisManager.SuperPassword = "secret";
			var world = GameApplication.Instance.World;
			world.IsServer = false;
			var client = world.Root.AddGameObject("Client").AddComponent<ClientComponent>();
			var link = new ClientLink { Id = "game", Owner = client };
			// With an embedded location and the CreateRoom command, the client asks the embedded
			// lobby for a new room of type "test". The assertions expect that room to be hosted by
			// the ServerComponent in serverWorld.
			link.Settings.ServerLocation = ClientComponent.ServerLocation.Embedded;
			link.Settings.AnubisCommand = ClientComponent.AnubisCommand.CreateRoom;
			link.Settings.ServerType = "test";
			client.Links.Add(link);
			try
			{
				var connect = client.Connect(link, CancellationToken.None);
				// Both worlds must advance for the handshake to finish, so each frame updates the
				// server world and then the client world, for up to 1000 frames.
				for (int i = 0; i < 1000 && !connect.IsCompleted; i++)
				{
					serverWorld.Update();
					world.Update();
					await Task.Delay(10);
				}
				var result = await connect;
				// The connect result converts to true on success; the exception text is passed as
				// the failure message so a failed connect shows its cause.
				Assert.True(result, result.Exception?.ToString());
				Assert.Same(link, client.CurrentClientLink);
				Assert.True(client.IsConnected);
				Assert.Equal(1, server.ConnectedClientCount);
				Assert.Equal(link.Room.Id, server.Room.Id);
				// The lifesign the client received with the handshake is expected to carry this
				// flag set to false.
				Assert.False(link.InitialLifesign.Value<bool>("EnableCrashlytics"));
			}
			finally
			{
				// Both worlds are destroyed even when an assertion above fails.
				world.Destroy();
				serverWorld.Destroy();
			}
		}

		[Fact]
		public async Task EmbeddedLobbyStartedByPrepareAnswersLoginRoomsAndHttpCommandsWithAToken()
		{
			using var online = new OnlineServer.Server().Start();
			// The HTTP port is kept in a variable because the test later sends commands to it
			// directly.
			int httpPort = FreePort();
			new GameApplication(new[]
			{
				"-environmentSwitcherUrl", online.EnvironmentSwitcherUrl, "-clientId", "test-client",
				"-superCredential", "game_server:local", "-superPassword", "secret",
				"-localAnubisHttpLobbyPort", httpPort.ToString(), "-localAnubisFinderPort", FreePort().ToString(),
			});
			// The manager's credential is the process's, read once from the first application: this one's is set.
			LocalAnubisManager.SuperCredential = "game_server:local";
			LocalAnubisManager.SuperPassword = "secret";
			var world = GameApplication.Instance.World;
			world.IsServer = false;
			var client = world.Root.AddGameObject("Client").AddComponent<ClientComponent>();
			var link = new ClientLink { Id = "local", Owner = client };
			link.Settings.ServerLocation = ClientComponent.ServerLocation.Embedded;
			try
			{
				// Prepare alone, without connecting, is expected to start LocalAnubisManager and
				// leave the client with an authenticated session.
				await client.Prepare(link, CancellationToken.None);
				Assert.True(LocalAnubisManager.Started);
				var session = client.Authentication.Session;

				var lobby = new Lobby(session);
				// The lobby is reached on LocalAnubisManager.Lobby.Port rather than on the HTTP
				// port. The "LocalAnubis-Room-" prefix on the new room's id shows the room came
				// from the local lobby.
				await lobby.Login("127.0.0.1", LocalAnubisManager.Lobby.Port, new RoomUser(session), CancellationToken.None);
				var created = await lobby.Request(new JObject { ["action"] = "create room", ["server_type"] = "test" }, CancellationToken.None);
				string roomId = created.Value<string>("room_id");
				Assert.StartsWith("LocalAnubis-Room-", roomId);
				lobby.Close();

				// The local matchmaker matches by score: near scores share a room, far ones do not.
				async Task<Room> Automatch(string user, int score)
				{
					// Each player opens its own federation session on the online server under an
					// anonymous credential. It then automatches through the local finder's public
					// host and port, with a score range of 10.
					var player = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
						.OpenSession(new Credential(CredentialType.anonymous, user), "secret", "device-" + user, null, null, CancellationToken.None);
					return await player.GetService<MatchmakerService>().Automatch("test", "dev", new RoomUser(player), score: score, scoreMaxRange: 10,
						host: LocalAnubisManager.Finder.PublicHost, port: LocalAnubisManager.Finder.PublicPort);
				}
				// With a range of 10, a score of 105 is 5 away from 100, so the second player
				// joins the first room and it has two members. A score of 300 is 200 away from
				// both, so that player gets a different room.
				var first = await Automatch("a", 100);
				var near = await Automatch("b", 105);
				var far = await Automatch("c", 300);
				Assert.Equal(first.Id, near.Id);
				Assert.Equal(2, near.MemberCount);
				Assert.NotEqual(first.Id, far.Id);

				// The command is a JSON object escaped into the query string, asking for the room
				// created above.
				var command = Uri.EscapeDataString(new JObject { ["action"] = "get room info", ["room_id"] = roomId }.ToString());
				using var http = new HttpClient();
				// With no Authorization header, the endpoint must answer 401 Unauthorized.
				var anonymous = await http.GetAsync($"http://localhost:{httpPort}/commands?command={command}");
				Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);

				var request = new HttpRequestMessage(HttpMethod.Get, $"http://localhost:{httpPort}/commands?command={command}");
				// The same request carrying a lobby-scoped access token in the GLFedToken scheme
				// succeeds. It returns the room, whose owner is this session's FedId, since this
				// session created it.
				request.Headers.TryAddWithoutValidation("Authorization", "GLFedToken " + await session.GetAccessToken(new[] { "lobby" }));
				var answer = JObject.Parse(await (await http.SendAsync(request)).Content.ReadAsStringAsync());
				Assert.True(answer.Value<bool>("success"));
				Assert.Equal(roomId, answer["room"].Value<string>("id"));
				Assert.Equal((string)session.FedId, new Room(answer["room"]).Owner.FedId.ToString());
			}
			finally
			{
				world.Destroy();
			}
			// Destroying the client world is expected to stop the embedded lobby started by
			// Prepare.
			Assert.False(LocalAnubisManager.Started);
		}

		// A wait for the client's current link that an offline link's connection ends: the link
		// becomes current and the wait answers it (the wait started over for the new link through
		// the shared wait that it was itself, and never ended).
		[Fact]
		public async Task AWaitForTheCurrentLinkEndsWithTheOfflineLinkThatConnects()
		{
			new GameApplication(new string[0]);
			var world = GameApplication.Instance.World;
			world.IsServer = false;
			var client = world.Root.AddGameObject("Client").AddComponent<ClientComponent>();
			world.Update();
			var link = new ClientLink { Id = "offline", Owner = client, Offline = true };
			client.Links.Add(link);
			try
			{
				// The wait starts before any link is current. Connecting the offline link must
				// make that link current and complete the same wait. WaitAsync turns a wait that
				// never ends into a TimeoutException after 10 seconds instead of a hang.
				var waiting = client.GetCurrentClientLinkAsync(CancellationToken.None);
				await client.ConnectToServer(link, CancellationToken.None);
				Assert.Same(link, await waiting.WaitAsync(TimeSpan.FromSeconds(10)));
			}
			finally
			{
				world.Destroy();
			}
		}

		// The embedded lobby cannot start while its web lobby's port is taken; once the port is
		// free, the next connection's preparation starts it (the lobby of the failed start kept
		// its port, so every later start failed).
		[Fact]
		public async Task TheEmbeddedLobbyStartsOnceItsWebLobbysPortIsFree()
		{
			using var online = new OnlineServer.Server().Start();
			int httpPort = FreePort();
			new GameApplication(new[]
			{
				"-environmentSwitcherUrl", online.EnvironmentSwitcherUrl, "-clientId", "test-client",
				"-localAnubisLobbyPort", FreePort().ToString(), "-localAnubisHttpLobbyPort", httpPort.ToString(), "-localAnubisFinderPort", FreePort().ToString(),
			});
			// Here the manager's credential is set only through the static properties, not through
			// the application's arguments.
			LocalAnubisManager.SuperCredential = "game_server:local";
			LocalAnubisManager.SuperPassword = "secret";
			var world = GameApplication.Instance.World;
			world.IsServer = false;
			var client = world.Root.AddGameObject("Client").AddComponent<ClientComponent>();
			var link = new ClientLink { Id = "local", Owner = client };
			link.Settings.ServerLocation = ClientComponent.ServerLocation.Embedded;
			try
			{
				// While the HttpListener holds the HTTP lobby port, Prepare must throw. Disposing
				// the listener at the end of the block frees the port before the second Prepare,
				// which must then start the manager.
				using (var taken = new HttpListener())
				{
					taken.Prefixes.Add($"http://localhost:{httpPort}/");
					taken.Start();
					await Assert.ThrowsAnyAsync<Exception>(() => client.Prepare(link, CancellationToken.None));
				}
				await client.Prepare(link, CancellationToken.None);
				Assert.True(LocalAnubisManager.Started);
			}
			finally
			{
				world.Destroy();
			}
		}

		/// <summary>
		/// With no server connected to search for them, the clients' links ask the embedded lobby
		/// with their request's game arguments: a room of the mode asked for is found or made, and
		/// a player searching another mode gets another room.
		/// </summary>
		[Fact]
		public async Task LinksSearchingWithoutAServerMeetInARoomOfTheModeTheyAskFor()
		{
			using var online = new OnlineServer.Server().Start();
			new GameApplication(new[]
			{
				"-environmentSwitcherUrl", online.EnvironmentSwitcherUrl, "-clientId", "test-client",
				"-localAnubisHttpLobbyPort", FreePort().ToString(), "-localAnubisFinderPort", FreePort().ToString(),
			});
			LocalAnubisManager.SuperCredential = "game_server:local";
			LocalAnubisManager.SuperPassword = "secret";
			// Each player gets a world with its own anonymous credential, so the two links
			// authenticate as different users. Prepare must finish before RoomUser is built from
			// the client's session.
			async Task<ClientLink> Player(World world, string name)
			{
				world.IsServer = false;
				world.Authentication.AnonymousCredential = new Credential(CredentialType.anonymous, name);
				world.Authentication.AnonymousPassword = "secret";
				var client = world.Root.AddGameObject("Client").AddComponent<ClientComponent>();
				var link = new ClientLink { Id = "gameplay", Owner = client };
				link.Settings.ServerLocation = ClientComponent.ServerLocation.Embedded;
				link.Settings.ServerType = "test";
				link.Settings.Automatcher = "dev";
				await client.Prepare(link, CancellationToken.None);
				link.Settings.RoomUser = new RoomUser(client.Authentication.Session);
				return link;
			}
			var world = GameApplication.Instance.World;
			var otherWorld = new World();
			try
			{
				var mine = await Player(world, "a");
				var other = await Player(otherWorld, "b");
				// The first argument is null. The game arguments carry _gameMode, and the room
				// that is found or created must keep that mode as its attribute.
				await mine.Automatch(null, new JObject { ["UserID"] = "gameplay", ["_gameMode"] = "MOBA" }, CancellationToken.None);
				Assert.Equal("MOBA", mine.Room.GetAttributeOrDefault<string>("_gameMode"));

				// A search for another mode must give a different room. Searching again with the
				// first player's mode must put this player in that room, making two members.
				await other.Automatch(null, new JObject { ["UserID"] = "gameplay", ["_gameMode"] = "COOP" }, CancellationToken.None);
				Assert.NotEqual(mine.Room.Id, other.Room.Id);
				await other.Automatch(null, new JObject { ["UserID"] = "gameplay", ["_gameMode"] = "MOBA" }, CancellationToken.None);
				Assert.Equal(mine.Room.Id, other.Room.Id);
				Assert.Equal(2, other.Room.MemberCount);
			}
			finally
			{
				// The extra world is destroyed before the application's world, and both are
				// destroyed even if an assertion fails.
				otherWorld.Destroy();
				world.Destroy();
			}
		}
	}
}
