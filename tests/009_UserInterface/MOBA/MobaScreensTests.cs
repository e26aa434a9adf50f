using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using UserInterface;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Guild;
using UserInterface.Menus.HUD;
using UserInterface.Menus.Loading;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.MOBA.Controls;
using Xunit;

namespace Tests.UserInterface.MOBA
{
	public class MobaScreensTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		// A press freezes every button a moment (the buttons' spam guard): the next press waits for it.
		static Task Tap(World world, object screen, string button) => Tap(world, Field<InteractiveObject>(screen, button));

		static async Task Tap(World world, InteractiveObject button)
		{
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
			// on the world's frames, as the engine's main loop gives a touch (what it starts goes on there)
			using (world.Context.Scope())
				button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
		}

		static async Task<(World, RootMeta)> Meta(OnlineServer.Server online)
		{
			var (world, profile) = await UiWorld.Create(online);
			return (world, await UiWorld.Root<RootMeta>(world));
		}

		// A player to whom the MOBA is open: the player unlocked the mode and the CRM opens it (its game parameter
		// IsMobaEnabled, in the configuration the server publishes, which the CRM reads as the profile loads).
		static async Task<(World, PlayerProfileComponent)> MobaPlayer(OnlineServer.Server online, string name, params string[] args)
		{
			online.Configs["crm"] = new JObject { ["game"] = new JObject { ["IsMobaEnabled"] = true } };
			var (world, profile) = await UiWorld.Create(online, name, args);
			profile.UnlockMode(LevelType.Moba);
			return (world, profile);
		}

		// The player's way to the MOBA's lobby: the hub's MOBA button, then the modes' MOBA button.
		static async Task<MobaLobby> OpenMobaLobby(World world, RootMeta root)
		{
			await Tap(world, (InteractiveObject)root.MenuStack.Top.GetChildByName("btn_moba"));
			await Tap(world, Assert.IsType<MobaModeSelection>(root.MenuStack.Top), "btn_moba");
			return Assert.IsType<MobaLobby>(root.MenuStack.Top);
		}

		// The champion selection's room, made current through the animation bridge, puts the other
		// menu rooms away and takes the main camera.
		[Fact]
		public async Task TheChampionSelectionsRoomMadeCurrentPutsTheOtherRoomsAway()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, root) = await Meta(online);
			var animation = root.GetBridge<AnimationBridge>();
			animation.SetCurrentRoom(RoomTypes.Gacha);
			var gacha = animation.Room;
			var selection = world.Root.FindObject("Rooms/MobaChampionSelection").GetComponent<MainMenuRoomComponent>();
			var camera = selection.GameObject.FindComponent<CameraComponent>("CameraHolder");
			Assert.False(selection.Active);
			camera.Main = false;

			animation.SetCurrentRoom(RoomTypes.MobaChampionSelection);
			Assert.Same(selection, animation.Room);
			Assert.True(selection.Active);
			Assert.False(gacha.Active);
			Assert.True(camera.Main);
			world.LevelComponents.GetComponent<SWFComponent>().RemoveRoot(root);
		}
		// The hub's MOBA button, then the mode selection's (the MOBA open to the player) open the party lobby, the
		// player in its first slot with its champion; its battle button (confirmed) searches the
		// client's lobby (an embedded one on loopback) for a MOBA match and goes back to the hub
		// while the search goes on. Another player searching the
		// MOBA meets the player in the same room: the room full, the match found screen shows, its
		// ready (with the other's) opens the champion selection; each picks a champion and sees the
		// other's while the selection's time limit runs; once both confirmed, each joins the room's game
		// server (each link ready), the selection's final countdown shows and the loading shows both teams with their champions.
		[Fact]
		public async Task TheMobaButtonOpensThePartyLobbyAndAFoundMatchLeadsToTheChampionSelection()
		{
			using var online = new OnlineServer.Server().Start();
			online.GameConfigs["test"] = new JObject { ["game"] = new JObject { ["server_type"] = "test", ["room_capacity"] = 2, ["room_launch_timeout"] = 60 } };
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element" },
				new[] { new object[] { "mercenary_fire", "mercenary", "Fire" }, new object[] { "cowboy_fire_awk", "cowboy", "Fire" } });
			// Both play in the MOBA.
			new Database("Design/MOBA_Champions.xlsx").AddTable("MOBAHeroes", new[] { "HeroID" }, new[] { new object[] { "mercenary_fire" }, new object[] { "cowboy_fire_awk" } });
			var (world, profile, link) = await LobbyWorld(online);
			// The player has a champion, shown as the player's.
			profile.Heroes.Add(new HeroDef { aWorld = world, HeroID = "mercenary_fire", Instance = 1, Star = 1 });
			profile.UpdateHeroOption();
			var (other, otherClient) = await OtherPlayer(online);
			try
			{
				var root = await UiWorld.Root<RootMeta>(world);
				var lobby = await OpenMobaLobby(world, root);
				var slot = Assert.IsAssignableFrom<GroupLobbyChampionPortraitItem>(Field<MobaPartyPlayerList>(lobby, "list_team").GetItem(0));
				Assert.Equal(root.Profile.FedId, slot.PlayerVo.FedId);
				Assert.Equal("mercenary_fire", slot.ChampionVO.HeroID);
				await Tap(world, lobby, "btn_battle");
				await Tap(world, root.GetControl<GenericAlert>().ButtonConfirm);
				Assert.IsType<SocialHub>(root.MenuStack.Top);    // the search goes on from the hub

				// Once the player is in a room, the other player's client searches the MOBA too.
				await UiWorld.Pump(world, () => link.Room != null, 1000);
				// The lobby's states that the other's screens hear of in the room's updates.
				var othersStates = new List<string>();
				otherClient.GameMatchmaking.OnLobbyInfoUpdated += (sender, update) => othersStates.Add((string)((JObject)update)["lobbyState"]);
				otherClient.NativeStartAutomatch(GameMode.MOBA, Difficulty.Normal, null);
				await Both(world, other, () => root.MenuStack.Top is MobaMatchmaking, 2000);
				var found = Assert.IsType<MobaMatchmaking>(root.MenuStack.Top);
				Assert.Equal(link.Room.Id, otherClient.GameplayServerLink.Room.Id);

				await Tap(world, found, "btn_ready");
				otherClient.NativeMarkAs(UserLobbyState.Ready);
				await Both(world, other, () => root.MenuStack.Top is MobaChampionSelection
					&& otherClient.GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.MatchLoading, 2000);
				var selection = Assert.IsType<MobaChampionSelection>(root.MenuStack.Top);
				// The selection's time limit counts down what is left of the room's time to launch.
				var timeLimit = Field<TimerText>(selection, "tf_timeLimit");
				await Both(world, other, () => timeLimit.Visible, 1000);
				Assert.True(timeLimit.IsPlaying);
				Assert.InRange(timeLimit.Timer.Seconds, 1, 60);

				// Each picks a champion and sees the other's pick: the player taps its champion, the other picks its own.
				var champions = Field<ScrollableListBase>(selection, "list_champions");
				await Both(world, other, () => champions.GetItemByDataIndex(0) != null);
				await Tap(world, (InteractiveObject)champions.GetItemByDataIndex(0));
				otherClient.NativeSetMobaChampion(-1, "cowboy_fire_awk");
				var bridge = root.GetBridge<MultiplayerBridge>();
				await Both(world, other, () => bridge.PlayersOpponent?.FirstOrDefault()?.SelectedChampionVo != null
					&& otherClient.GameMatchmaking.LobbyPlayers.Any(x => !string.IsNullOrEmpty(x.SelectedHeroId) && x.PlayerCredential == profile.FedId), 2000);
				Assert.Equal("cowboy_fire_awk", Assert.Single(bridge.PlayersOpponent).SelectedChampionVo.HeroID);
				Assert.Equal("mercenary_fire", otherClient.GameMatchmaking.LobbyPlayers.Single(x => x.PlayerCredential == profile.FedId).SelectedHeroId);

				// Both confirm: each client launches the match and joins the game server of the room, to which the lobby's
				// controller hands the room's players (the player's world stands for the server's side too).
				await Tap(world, selection, "btn_ready");
				otherClient.NativeMarkAs(UserLobbyState.ChampionSelected);
				Assert.Equal(UserLobbyState.ChampionSelected, world.GetGlobalComponent<GameMatchmakingComponent>().MyLobbyState);
				var countdown = Field<TextBase>(selection, "tf_countdown");
				await Both(world, other, () => link.IsReady && otherClient.GameplayServerLink.IsReady && !string.IsNullOrEmpty(countdown.Text), 2000);
				Assert.True(link.IsReady && otherClient.GameplayServerLink.IsReady);
				Assert.InRange(int.Parse(countdown.Text), 0, 60);
				Assert.Contains("ChampionSelection", othersStates);
				Assert.Equal("Launching", othersStates.Last());
				Assert.False(timeLimit.Visible);
				Assert.Equal(GameMatchmakingComponent.MultiplayerLobbyState.Launching, world.GetGlobalComponent<GameMatchmakingComponent>().CurrentLobbyState);
				Assert.Equal(GameMatchmakingComponent.MultiplayerLobbyState.Launching, otherClient.GameMatchmaking.CurrentLobbyState);
				Assert.Equal(link.Room.Id, world.Server.Room.Id);
				Assert.Equal(2, world.Server.ConnectedClientCount);

				// The loading root that the engine's switch to the game server's level puts in the menus' place shows both teams.
				world.TemporaryCache.SetData("UI_IsFirstLoading", false);
				var swf = world.LevelComponents.GetComponent<SWFComponent>();
				swf.RemoveRoot(root);
				var loading = new RootLoading();
				swf.SetRoot(loading);
				await UiWorld.Pump(world, () => loading.MenuStack?.Top != null);
				var screen = Assert.IsType<MobaLoadingScreen>(loading.MenuStack.Top);
				var team = Field<ListBase>(screen, "list_team");
				Assert.Equal(1, team.ItemCount);
				Assert.Equal("champions.name_mercenary_fire", Field<TextBase>(team.GetItemByDataIndex(0), "tf_championName").StringID);
				var foe = Field<ListBase>(screen, "list_opponent");
				Assert.Equal(1, foe.ItemCount);
				Assert.Equal("champions.name_cowboy_fire_awk", Field<TextBase>(foe.GetItemByDataIndex(0), "tf_championName").StringID);
				swf.RemoveRoot(loading);
			}
			finally
			{
				other.Destroy();
				world.Destroy();
				new Database("Design/Champions.xlsx");
				new Database("Design/MOBA_Champions.xlsx");
			}
		}

		// A found match's popup blocks the back key; its close button, on screen, lets the player
		// leave: the popup closes, back on the hub, and the search's state is cleared.
		[Fact]
		public async Task TheMatchFoundPopupsCloseButtonTakesThePlayerBackToTheHub()
		{
			using var online = new OnlineServer.Server().Start();
			online.GameConfigs["test"] = new JObject { ["game"] = new JObject { ["server_type"] = "test", ["room_capacity"] = 2, ["room_launch_timeout"] = 60 } };
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element" }, new[] { new object[] { "mercenary_fire", "mercenary", "Fire" } });
			var (world, profile, link) = await LobbyWorld(online);
			profile.Heroes.Add(new HeroDef { aWorld = world, HeroID = "mercenary_fire", Instance = 1, Star = 1 });
			profile.UpdateHeroOption();
			var (other, otherClient) = await OtherPlayer(online);
			try
			{
				var root = await UiWorld.Root<RootMeta>(world);
				var lobby = await OpenMobaLobby(world, root);
				await Tap(world, lobby, "btn_battle");
				await Tap(world, root.GetControl<GenericAlert>().ButtonConfirm);
				await UiWorld.Pump(world, () => link.Room != null, 1000);
				otherClient.NativeStartAutomatch(GameMode.MOBA, Difficulty.Normal, null);
				await Both(world, other, () => root.MenuStack.Top is MobaMatchmaking, 2000);
				var found = Assert.IsType<MobaMatchmaking>(root.MenuStack.Top);

				var close = Field<InteractiveObject>(found, "btn_close");
				Assert.True(close.CanTouchable());
				await Tap(world, close);
				Assert.IsType<SocialHub>(root.MenuStack.Top);
				Assert.Equal(MobaStates.None, root.GetBridge<MultiplayerBridge>().CurrentMobaState);
				world.LevelComponents.GetComponent<SWFComponent>().RemoveRoot(root);
			}
			finally
			{
				other.Destroy();
				world.Destroy();
				new Database("Design/Champions.xlsx");
			}
		}

		// The guild wars' ad shows the champion it advertises (its portrait and name from the
		// champion's design row); its button takes the player to the guild search.
		[Fact]
		public async Task TheGuildWarsAdShowsItsChampionAndItsButtonOpensTheGuildSearch()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element" }, new[] { new object[] { "cowboy_fire_awk", "cowboy", "Fire" } });
			try
			{
				var (world, root) = await Meta(online);
				root.MenuStack.Push(typeof(BaitAdsPopUp));
				var popUp = Assert.IsType<BaitAdsPopUp>(root.MenuStack.Top);
				Assert.Same(root.LayerPopUps, popUp.Parent);
				var portrait = Field<RewardPortrait>(Field<object>(popUp, "mc_baitAds"), "mc_portrait");
				Assert.Equal("cowboy_fire_awk", portrait.RewardVO.ChampionVO.HeroID);
				Assert.Equal("champions.name_cowboy_fire", portrait.AmountTextField.StringID);

				await Tap(world, popUp, "btn_redirection");
				Assert.IsType<JoinGuild>(root.MenuStack.Top);
				world.LevelComponents.GetComponent<SWFComponent>().RemoveRoot(root);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
			}
		}

		// The lobby's custom match button searches the client's lobby (an embedded one on
		// loopback) for a custom MOBA match; the custom lobby that the search ends in opens over
		// the lobby with the player as its host (add bots and battle shown); its add bot buttons
		// put a bot in each team of the lobby's room.
		[Fact]
		public async Task TheCustomMatchButtonLeadsToTheCustomLobbyWhoseAddBotsFillEachTeam()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element" }, new[] { new object[] { "mercenary_fire", "mercenary", "Fire" } });
			var (world, profile, link) = await LobbyWorld(online);
			try
			{
				var root = await UiWorld.Root<RootMeta>(world);
				var client = world.GetGlobalComponent<GameClientComponent>();
				var lobby = await OpenMobaLobby(world, root);
				await Tap(world, lobby, "btn_custom");
				Assert.Equal(LobbyType.MobaCustom, client.CurrentLobbyType);

				await UiWorld.Pump(world, () => root.MenuStack.Top is MobaCustomLobby, 2000);
				var custom = Assert.IsType<MobaCustomLobby>(root.MenuStack.Top);
				Assert.Same(root.LayerMenus, custom.Parent);
				Assert.Same(lobby, root.MenuStack.GetMenuByType(typeof(MobaLobby)));
				Assert.True(Field<DisplayObject>(custom, "btn_battle").Visible);
				Assert.True(Field<DisplayObject>(custom, "btn_addBotTeamB").Visible);

				// The lobby's news of its room show each bot in the team it was added to: the host's blue team, then the red one.
				var blue = Field<MobaCustomPartyPlayerList>(custom, "list_teamBlue");
				var red = Field<MobaCustomPartyPlayerList>(custom, "list_teamRed");
				await Tap(world, custom, "btn_addBotTeamA");
				await UiWorld.Pump(world, () => Shown(blue).Length > 1, 1000);
				Assert.Equal(2, Shown(blue).Length);
				Assert.Empty(Shown(red));
				await Tap(world, custom, "btn_addBotTeamB");
				await UiWorld.Pump(world, () => Shown(red).Any(), 1000);
				Assert.Equal((string)profile.FedId, Shown(blue)[0]);
				Assert.StartsWith(GameClientComponent.BOT_PREFIX, Shown(blue)[1]);
				Assert.StartsWith(GameClientComponent.BOT_PREFIX, Assert.Single(Shown(red)));
				Assert.False(root.GetControl<Throbber>().KeyStack.ContainsKey("LobbyUpdate"));
				world.LevelComponents.GetComponent<SWFComponent>().RemoveRoot(root);
			}
			finally
			{
				world.Destroy();
				new Database("Design/Champions.xlsx");
			}
		}

		// The players that a team's panel shows.
		static string[] Shown(MobaPartyPlayerList team) => Enumerable.Range(0, team.ItemCount).Select(team.GetItem)
			.OfType<GroupLobbyChampionPortraitItem>().Where(x => x.PlayerVo != null).Select(x => x.PlayerVo.FedId).ToArray();

		static int FreePort() => LoopbackPorts.Free();

		// A client world whose gameplay link goes to an embedded lobby on loopback, prepared as the
		// client does before its rooms (the caller destroys the world: that stops the lobby).
		static async Task<(World, PlayerProfileComponent, ClientLink)> LobbyWorld(OnlineServer.Server online)
		{
			var (world, profile) = await MobaPlayer(online, "ui", "-localAnubisHttpLobbyPort", FreePort().ToString(), "-localAnubisFinderPort", FreePort().ToString());
			// The embedded lobby signs in with the game server's credential (the process's: set here), the player's world as the player.
			LocalAnubisManager.SuperCredential = "game_server:local";
			LocalAnubisManager.SuperPassword = "secret";
			var client = world.GetGlobalComponent<GameClientComponent>();
			var link = client.GameplayServerLink;
			link.Settings.ServerLocation = ClientComponent.ServerLocation.Embedded;
			link.Settings.ServerType = "test";
			link.Settings.Automatcher = "dev";
			// The client's current link (its transaction server's in the game, whose connection the search asks first:
			// none here, so the lobby's matchmaker answers).
			client.CurrentServerId = link.Id;
			await client.Prepare(link, CancellationToken.None);
			return (world, profile, link);
		}

		// Runs the frames of both players' worlds until the condition holds.
		static Task Both(World world, World other, System.Func<bool> until, int frames = 200) => UiWorld.Pump(world, () =>
		{
			other.Update();
			return until();
		}, frames);

		// Another player, whose client searches the same embedded lobby (a client world of its own, signed in, with its
		// profile loaded, the game's matchmaking and a client with its gameplay server's link, prepared as the client does
		// before its rooms).
		static async Task<(World, GameClientComponent)> OtherPlayer(OnlineServer.Server online)
		{
			var other = new World { IsServer = false };
			other.Authentication.AnonymousCredential = new Credential(CredentialType.anonymous, "other");
			other.Authentication.AnonymousPassword = "secret";
			await other.Authentication.OpenAnonymousSession(CancellationToken.None);
			other.Global.AddComponent<GameMatchmakingComponent>();
			var client = other.GetGlobalComponent<GameClientComponent>();
			var link = new ClientLink { Id = "gameplay", Owner = client };
			link.Settings.ServerLocation = ClientComponent.ServerLocation.Embedded;
			link.Settings.ServerType = "test";
			link.Settings.Automatcher = "dev";
			client.GameplayServerId = "gameplay";
			client.ConnectLink(link);
			client.CurrentServerId = link.Id;
			other.Update();
			Task<GameObject> loading;
			using (other.Context.Scope())
				loading = other.Profile.LoadPlayerProfile(other.Authentication.Session, CancellationToken.None);
			for (int i = 0; i < 2000 && !loading.IsCompleted; i++)
			{
				using (other.Context.Scope())
					other.Update();
				await Task.Delay(5);
			}
			await loading;
			await client.Prepare(link, CancellationToken.None);
			return (other, client);
		}

		// A developer's private matches lobby lists the rooms of the client's lobby (an embedded
		// one on loopback); its create makes the player's room and opens it, listing the player;
		// the room's leave goes back to the lobby and leaves the room.
		[Fact]
		public async Task ThePrivateMatchLobbyListsTheLobbysRoomsAndItsCreateOpensThePlayersRoom()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile, link) = await LobbyWorld(online);
			try
			{
				var other = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
					.OpenSession(new Credential(CredentialType.anonymous, "other"), "secret", "device-other", null, null, CancellationToken.None);
				string othersRoom = (await other.GetService<HttpLobby>().CreateRoom("test", new Dictionary<string, object>(), null, null, CancellationToken.None,
					LocalAnubisManager.PublicHost, LocalAnubisManager.HttpLobby.PublicPort, true)).Value<string>("room_id");

				profile.IsDeveloper = true;
				var root = await UiWorld.Root<RootMeta>(world);
				using (world.Context.Scope())
					root.MenuStack.Push(typeof(FakeMobaLobby));
				var lobby = Assert.IsType<FakeMobaLobby>(root.MenuStack.Top);
				Assert.Same(root.LayerMenus, lobby.Parent);
				var rooms = Field<ScrollableListBase>(lobby, "list_rooms");
				await UiWorld.Pump(world, () => rooms.ItemCount > 0 && rooms.GetAllDisplayItems().OfType<FakeMobaRoomItem>().Any(i => i.RoomVo != null), 2000);
				Assert.Equal(othersRoom, Assert.IsType<FakeMobaRoomItem>(Assert.Single(rooms.GetAllDisplayItems())).RoomVo.RoomId);

				await Tap(world, lobby, "btn_create");
				await UiWorld.Pump(world, () => root.MenuStack.Top is FakeMobaRoom);
				var room = Assert.IsType<FakeMobaRoom>(root.MenuStack.Top);
				await UiWorld.Pump(world, () => link.Room != null && Field<MobaRoomVO>(room, "_roomVo") != null
					&& Field<ScrollableListBase>(room, "list_players") is { ItemCount: > 0 } shown && shown.GetAllDisplayItems().Length > 0, 2000);
				var players = Field<ScrollableListBase>(room, "list_players");
				Assert.Equal(link.Room.Id, Field<MobaRoomVO>(room, "_roomVo").RoomId);
				Assert.Single(players.GetAllDisplayItems());

				await Tap(world, room, "btn_leave");
				Assert.Same(lobby, root.MenuStack.Top);
				await UiWorld.Pump(world, () => link.Settings.RoomId == null);
				Assert.Null(link.Settings.RoomId);
				UiWorld.TakeOff(root);
			}
			finally
			{
				world.Destroy();
			}
		}
	}
}
