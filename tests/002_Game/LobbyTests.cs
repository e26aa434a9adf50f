using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Game
{
	public class LobbyTests
	{
		static int FreePort() => LoopbackPorts.Free();

		/// <summary>
		/// The game's matchmaking searches the local lobby on loopback; the room it answers with,
		/// and the lobby's later reports of it, become the client's lobby: its room and players
		/// added, changed and removed once. Stopped updates are ignored and a cancel empties it.
		/// </summary>
		[Fact]
		public async Task AutomatchInTheLocalLobbyFillsTheClientsLobbyUntilItIsCancelled()
		{
			using var online = new OnlineServer.Server().Start();
			new GameApplication(new[]
			{
				"-environmentSwitcherUrl", online.EnvironmentSwitcherUrl, "-clientId", "test-client",
				"-superCredential", "game_server:local", "-superPassword", "secret",
				"-localAnubisHttpLobbyPort", FreePort().ToString(), "-localAnubisFinderPort", FreePort().ToString(),
			});
			// The manager's credential is the process's, read once from the first application: this one's is set.
			LocalAnubisManager.SuperCredential = "game_server:local";
			LocalAnubisManager.SuperPassword = "secret";
			var world = GameApplication.Instance.World;
			world.IsServer = false;
			var client = world.Root.AddGameObject("Client").AddComponent<ClientComponent>();
			var link = new ClientLink { Id = "local", Owner = client };
			link.Settings.ServerLocation = ClientComponent.ServerLocation.Embedded;
			var matchmaking = world.Global.AddComponent<GameMatchmakingComponent>();
			try
			{
				await client.Prepare(link, CancellationToken.None);
				Assert.Same(matchmaking, world.GameMatchmaking());
				matchmaking.ServerType = "test";
				matchmaking.Automatcher = "dev";
				matchmaking.Host = LocalAnubisManager.Finder.PublicHost;
				matchmaking.Port = LocalAnubisManager.Finder.PublicPort;
				var states = new List<GameMatchmakingComponent.MultiplayerLobbyState>();
				var added = new List<string>();
				var removed = new List<string>();
				int cancelled = 0;
				matchmaking.LobbyStateChanged += (s, e) => states.Add(e);
				matchmaking.LobbyPlayerAdded += (s, e) => added.Add((string)e.PlayerCredential);
				matchmaking.LobbyPlayerRemoved += (s, e) => removed.Add((string)e);
				matchmaking.MatchmakingCancelled += (s, e) => cancelled++;

				matchmaking.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.SearchingForMatch;
				Room mine = await matchmaking.Automatch(CancellationToken.None);
				matchmaking.DispatchAnubisLobbyUpdatedEvent(mine);
				string me = (string)client.Authentication.Session.FedId;
				Assert.Equal(mine.Id, matchmaking.CurrentLobbyRoomInfo.RoomId);
				Assert.Equal(new[] { me }, added);

				// The client's room search keeps what the lobby found for the invite and group play paths.
				link.Settings.ServerType = "test";
				await client.FindRooms(link, CancellationToken.None);
				Assert.Contains(link.AvailableRooms, x => x.Id == mine.Id);

				var other = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
					.OpenSession(new Credential(CredentialType.anonymous, "b"), "secret", "device-b", null, null, CancellationToken.None);
				Room both = await other.GetService<MatchmakerService>().Automatch("test", "dev", new RoomUser(other),
					host: LocalAnubisManager.Finder.PublicHost, port: LocalAnubisManager.Finder.PublicPort);
				Assert.Equal(mine.Id, both.Id);
				matchmaking.DispatchAnubisLobbyUpdatedEvent(both);
				matchmaking.DispatchAnubisLobbyUpdatedEvent(both);
				Assert.Equal(new[] { me, (string)other.FedId }, added);
				Assert.Equal(2, matchmaking.CurrentLobbyRoomInfo.MemberCount);
				matchmaking.DispatchAnubisLobbyUpdatedEvent(mine);
				Assert.Equal(new[] { (string)other.FedId }, removed);

				matchmaking.StopUpdateLobby();
				matchmaking.DispatchAnubisLobbyUpdatedEvent(both);
				Assert.Equal(1, matchmaking.CurrentLobbyRoomInfo.MemberCount);

				matchmaking.CancelMatchmaking(true);
				Assert.Null(matchmaking.CurrentLobbyRoomInfo);
				Assert.Equal(1, cancelled);
				Assert.Equal(new[] { GameMatchmakingComponent.MultiplayerLobbyState.SearchingForMatch, GameMatchmakingComponent.MultiplayerLobbyState.None }, states);

				// A search of the game's mode finds or opens a room of that mode, which keeps the game's attributes.
				Room coop = await matchmaking.Automatch(new JObject { ["_gameMode"] = "COOP", ["_difficulty"] = "Hard", ["_cooppresetid"] = "boss" }, CancellationToken.None);
				Assert.NotEqual(mine.Id, coop.Id);
				Assert.Equal((GameMode.COOP, Difficulty.Hard, "boss"), (coop.GameMode(), coop.GameModeDifficulty(), coop.GameModeCOOPPreset()));
			}
			finally
			{
				world.Destroy();
			}
		}

		/// <summary>
		/// A search asks the matchmaker for the country that the scene set on the game's matchmaking.
		/// </summary>
		[Fact]
		public async Task AutomatchAsksForTheMatchmakingsCountry()
		{
			using var online = new OnlineServer.Server().Start();
			var world = GameWorld.Create(online);
			world.Authentication.AnonymousCredential = new Credential(CredentialType.anonymous, "a");
			world.Authentication.AnonymousPassword = "secret";
			await world.Authentication.OpenAnonymousSession(CancellationToken.None);
			int port = FreePort();
			using var matchmaker = new HttpListener();
			matchmaker.Prefixes.Add($"http://localhost:{port}/");
			matchmaker.Start();
			var matchmaking = world.GameMatchmaking();
			matchmaking.ServerType = "test";
			matchmaking.Host = "localhost";
			matchmaking.Port = port;
			matchmaking.Country = "FR";
			Task<Room> search = matchmaking.Automatch(CancellationToken.None);
			var context = await matchmaker.GetContextAsync();
			string asked = context.Request.Url.Query + "&" + await new System.IO.StreamReader(context.Request.InputStream).ReadToEndAsync();
			byte[] room = System.Text.Encoding.UTF8.GetBytes("{\"id\":\"r\"}");
			context.Response.ContentType = "application/json";
			await context.Response.OutputStream.WriteAsync(room);
			context.Response.Close();
			Assert.Equal("r", (await search).Id);
			Assert.Contains("country=FR", asked);
			world.Destroy();
		}

		/// <summary>
		/// The champion check of the lobby: no pick is an error, a teammate's champion a duplicate,
		/// the same champion on the other team is allowed.
		/// </summary>
		[Fact]
		public async Task ChampionSelectionRefusesAMissingPickAndATeammatesChampion()
		{
			static JObject Member(string fedId, string team, string hero) =>
				new JObject { ["fed_id"] = fedId, ["teamName"] = team, ["selectedHeroId"] = hero };
			var room = new JObject { ["id"] = "r", ["members"] = new JArray(Member("me", "Player", "hero_a"), Member("foe", "Enemy", "hero_b")) };
			var link = new ClientLink { Room = new Room(room) };
			link.Settings.RoomUser = new RoomUser(new JObject { ["fed_id"] = "me" });
			var matchmaking = new GameMatchmakingComponent();

			Assert.Equal(GameMatchmakingComponent.ChampionSelectionState.Error, await matchmaking.ConfirmChampionSelection(new ClientLink(), CancellationToken.None));
			((JArray)room["members"])[1]["selectedHeroId"] = "hero_a";
			link.Room = new Room(room);
			Assert.Equal(GameMatchmakingComponent.ChampionSelectionState.Valid, await matchmaking.ConfirmChampionSelection(link, CancellationToken.None));
			((JArray)room["members"])[1]["teamName"] = "Player";
			link.Room = new Room(room);
			Assert.Equal(GameMatchmakingComponent.ChampionSelectionState.Duplicate, await matchmaking.ConfirmChampionSelection(link, CancellationToken.None));
		}
	}
}
