using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Tests.Game;
using UserInterface.Bridges.Animation;
using UserInterface.Managers;

namespace Tests.UserInterface
{
	/// <summary>
	/// A client world as the game makes it, with a player's profile loaded from the online server
	/// stand-in, and the level's UI root put on the level's Flash stage as the engine does.
	/// </summary>
	static class UiWorld
	{
		public static async Task<(World world, PlayerProfileComponent profile)> Create(OnlineServer.Server online, string name = "ui", params string[] args)
		{
			// The summons' design sheet (its rows are the design's: none here, unless a test set some first).
			var gachaDesign = Database.GetDatabase("Design/Gacha.xlsx") ?? new Database("Design/Gacha.xlsx");
			if (!gachaDesign.Tables.ContainsKey("Gacha"))
				gachaDesign.AddTable("Gacha", new[] { "Id" }, new object[0][]);
			// The daily login calendars' design sheet, likewise (the journal's today screen reads it).
			var calendarDesign = Database.GetDatabase("Design/CalendarRewards.xlsx") ?? new Database("Design/CalendarRewards.xlsx");
			if (!calendarDesign.Tables.ContainsKey("CalendarList"))
				calendarDesign.AddTable("CalendarList", new[] { "CalendarID", "Type" }, new object[0][]);
			var guideDesign = Database.GetDatabase("Design/player_guide.xlsx") ?? new Database("Design/player_guide.xlsx");
			if (!guideDesign.Tables.ContainsKey("GuideTopics"))
			{
				guideDesign.AddTable("GuideTopics", new[] { "Id", "TabList" }, new object[0][]);
				guideDesign.AddTable("GuideTabs", new[] { "Id" }, new object[0][]);
			}
			// The hints' question marks sheet (no rows: the team selection reads its hints there).
			var questionMarks = Database.GetDatabase("Design/QuestionMarks.xlsx") ?? new Database("Design/QuestionMarks.xlsx");
			if (!questionMarks.Tables.ContainsKey("QuestionMarkStrings"))
				questionMarks.AddTable("QuestionMarkStrings", new[] { "ID" }, new object[0][]);
			// Blank sheets the hub's and social screens read (achievements' goals, fusion recipes, guild ads, notifications).
			foreach (var (file, table) in new[] { ("Design/Achievements.xlsx", "Goals"), ("Design/FusionSummon.xlsx", "FusionCombinations"), ("Design/SocialHUB.xlsx", "AdsGuild"), ("Design/Notification.xlsx", "Notification") })
			{
				var sheet = Database.GetDatabase(file) ?? new Database(file);
				if (!sheet.Tables.ContainsKey(table))
					sheet.AddTable(table, new[] { "Id" }, new object[0][]);
			}
			// The achievements' sheet holds each table the achievements load (no rows, unless a test gave some).
			var achievementsDesign = Database.GetDatabase("Design/Achievements.xlsx");
			foreach (string table in new[] { "Achievements", "Dailies", "Weeklies", "Challenges", "Recruiter", "RoadmapTab", "RoadmapCharacters", "MilestoneTab", "EventBingo" })
				if (!achievementsDesign.Tables.ContainsKey(table))
					achievementsDesign.AddTable(table, new[] { "Id" }, new object[0][]);
			World world = Tests.Game.GameWorld.Create(online, args);
			// The scene's UI object: the HUD's components (the UI's sounds play at it too).
			GameObject ui = world.SceneComponents.AddGameObject("UI");
			ui.AddComponent<HudComponent>();
			ui.AddComponent<HudGamepadComponent>();
			ui.AddComponent<HudHealthBarsComponent>();
			// The scene's managers (the notifications' and the inbox's too) are there before the player logs in: each makes the player's object on the profile's load,
			// which the server side does (one world stands for both sides here); the UI then runs on the client side.
			_ = (world.Social, world.CRM, world.Clan, world.Messaging, world.GetGlobalComponent<GameNotificationComponent>(), world.GetGlobalComponent<InboxComponent>());
			// The scene's matcher reads another player's card from the section the profile saves its card in.
			world.GetGlobalComponent<MatcherComponent>().PlayerProfileSelector = GameApplication.Instance.GameProfileSelector + ".matchers";
			// Its arena search reads the cards too, ten players at a time.
			world.GetGlobalComponent<MatcherComponent>().ArenaMatcherConfig = new MatcherComponent.MatcherConfig { Limit = 10, Selector = GameApplication.Instance.GameProfileSelector + ".matchers" };
			// The game's database is the client's (the hints and question marks load on clients only), on the scene's
			// components as the scene holds it (the UI root reads it there).
			if (world.Global.GetComponent<GameDatabase>() == null)
				world.SceneComponents.AddComponent<GameDatabase>();
			world.IsServer = true;
			world.GetGlobalComponent<GameServerComponent>();
			// The client's sign-in, as the login makes it: the world's authentication holds the player's session.
			world.Authentication.AnonymousCredential = new Credential(CredentialType.anonymous, name);
			world.Authentication.AnonymousPassword = "secret";
			await world.Authentication.OpenAnonymousSession(CancellationToken.None);
			var session = world.Authentication.Session;
			// The profile loads on the world's frames, as the server's handshake loads it in the main loop (the
			// achievements it starts go on there too, not on other threads beside the frames).
			Task<GameObject> loading;
			using (world.Context.Scope())
				loading = world.Profile.LoadPlayerProfile(session, CancellationToken.None);
			await Pump(world, () => loading.IsCompleted, 2000, true);
			var profile = (await loading).GetComponent<PlayerProfileComponent>();
			// What the server's handshake does with a player's profile once it is loaded.
			profile.MyUserDetails = new UserDetails { IsAgeGatingDone = true };
			using (world.Context.Scope())
				await Handshake(profile);
			await Pump(world, () => world.Social.GetUserComponent<GameSocialComponent>() != null
				&& System.Linq.Enumerable.All(world.Global.AllComponents, c => !(c is UserComponentBase u) || u.IsInitialized)
				&& world.GetGlobalComponent<AchievementComponent>().IsInit, 2000, true);
			world.IsServer = false;
			// The menus' level, with its Flash stage, as the game loads it after the login, with its 3D menu rooms
			// (their camera and spawn positions), which the root's animation bridge finds when it is made.
			world.LevelComponents.AddComponent<SWFComponent>();
			await world.LoadLevelFromFile("Scenes/socialhub/socialhub_online.level");
			GameObject rooms = world.Root.AddGameObject("Rooms");
			foreach (string kind in System.Enum.GetNames(typeof(RoomTypes)))
			{
				GameObject room = rooms.AddGameObject(kind);
				room.AddGameObject("CameraHolder").AddComponent<CameraComponent>();
				var component = kind == nameof(RoomTypes.SocialHUB) ? room.AddComponent<SocialHUBRoomComponent>() : room.AddComponent<MainMenuRoomComponent>();
				for (int i = 0; i < 9; i++)
					component.SpawnPositions.Add(room.AddGameObject("SpawnPosition" + i));
			}
			return (world, profile);
		}

		// The handshake answers the client's connection on the server's side (a request's context marks its flow): what the
		// profile's init starts there (the game modes' start, the messaging) goes on as the server's.
		static async Task Handshake(PlayerProfileComponent profile)
		{
			_ = new RemoteRequestContext(profile, nameof(profile.OnInit));
			profile.AutoSave = true;    // the game server's handshake turns the profile's auto-save on before its init
			profile.OnInit();
			await Task.CompletedTask;
		}

		public static async Task<T> Root<T>(World world) where T : RootManager, new()
		{
			// One root at a time, as the engine swaps a level's root: one that an earlier test left on
			// its stage goes first (a new root waits for the current one).
			TakeOff(RootManager.RootInstance);
			var root = new T();
			bool initialized = false;
			root.RootInitialized += (sender, e) => initialized = true;
			// The root starts on the world's frame context, as in the engine's main loop: its awaits
			// go on at the world's frames, not on other threads beside the test's pumping.
			using (world.Context.Scope())
				(world.LevelComponents.GetComponent<SWFComponent>() ?? world.LevelComponents.AddComponent<SWFComponent>()).SetRoot(root);
			await Pump(world, () => initialized, 3000);
			Xunit.Assert.True(initialized, "RootInitialized; not ready: " + string.Join(", ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(
				world.Global.AllComponents, c => c is UserComponentBase u && !u.IsInitialized), c => c.GetType().Name)));
			return root;
		}

		/// <summary>
		/// Takes a root off its stage, as the engine does when its level goes, and frees the one
		/// root's slot even where the root's own teardown stops early (a new root waits for it).
		/// </summary>
		public static void TakeOff(RootManager root)
		{
			try
			{
				root?.Stage?.Component.RemoveRoot(root);
			}
			catch (System.NullReferenceException)
			{
				// a root whose start an earlier test cut short has no teardown to run (its test failed already)
			}
			finally
			{
				typeof(RootManager).GetField("_rootInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			}
		}

		/// <summary>
		/// Runs frames until the condition holds; on the world's context, the components that a frame starts (the
		/// profile's user components, the achievements' init on its load) go on at its frames, as on the engine's main
		/// loop, not on pool threads racing each other.
		/// </summary>
		public static async Task Pump(World world, System.Func<bool> until, int frames = 200, bool onWorldContext = false)
		{
			for (int i = 0; i < frames && !until(); i++)
			{
				// A frame of the main loop: the application's context (the game's polling loops go on there), then its world.
				if (GameApplication.Instance?.World == world)
					GameApplication.Instance.Context.Run();
				using (onWorldContext ? world.Context.Scope() : null)
					world.Update();
				await Task.Delay(5);
			}
		}

		/// <summary>The device's back key as the host reports it from a connected keyboard: down, then up at a later frame.</summary>
		public static async Task BackKey(World world, Keyboard keyboard)
		{
			using (world.Context.Scope())
				keyboard.SetKey(Keyboard.Key.KEY_BACK, true);
			await Pump(world, () => false, 1);
			using (world.Context.Scope())
				keyboard.SetKey(Keyboard.Key.KEY_BACK, false);
		}
	}
}
