/*
 * Tests the engine's CRM on server worlds against an online server started per test. One test
 * loads point cut actions from a data folder and fires level_up; one merges a game server's
 * settings from defaults and its client id's entry; one has the CRM read the configuration the
 * online server publishes and fires a section point cut. Pump advances the world frame by frame
 * until a condition returns a non-null value, and callers wrap tasks as that value to await them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Engine
{
	public class CrmTests
	{
		/// <summary>
		/// Exposes the manager's protected user object creation, so the test can create a player's
		/// object from a session directly.
		/// </summary>
		class Profiles : ProfileManagerComponent
		{
			public Task<GameObject> Create(Session session) => CreateUserObjectAsync(session, CancellationToken.None);
		}

		/// <summary>
		/// A user component that provides the CRM's standard data, starting from an empty
		/// CrmStandardData.
		/// </summary>
		class Profile : UserComponentBase, ICrmStandardDataProvider
		{
			public CrmStandardData CrmStandardData { get; } = new CrmStandardData();
		}

		/// <summary>
		/// Runs at most 500 frames, 10 ms apart; the first non-null result is returned, and if none
		/// comes, TimeoutException is thrown.
		/// </summary>
		static async Task<T> Pump<T>(World world, Func<T> done) where T : class
		{
			for (int i = 0; i < 500; i++)
			{
				world.Update();
				var result = done();
				if (result != null)
					return result;
				await Task.Delay(10);
			}
			throw new TimeoutException();
		}

		[Fact]
		public async Task PointCutsTriggerTheActionsWhoseConditionsFrequencyPriorityAndLimitsAllow()
		{
			using var online = new OnlineServer.Server().Start();
			new GameApplication(new string[0]);
			var fed = new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost);
			var session = await fed.OpenSession(new Credential(CredentialType.anonymous, "crm"), "secret", "device", null, null, CancellationToken.None);
			var world = new World { IsServer = true };
			world.Root.AddGameObject("Server").AddComponent<ServerComponent>();    // a server's world, with its server
			var profiles = world.Global.AddComponent<Profiles>();
			// The defaults are cleared so that each created user object gets only the Profile
			// component.
			profiles.UserComponentTypes.Clear();
			profiles.UserComponentTypes.Add(typeof(Profile));
			await profiles.Create(session);
			var crm = (await world.CRM.CreateCrm(session, CancellationToken.None)).GetComponent<CRMComponent>();
			crm.DoNotLoadConfig = true;
			var triggered = new List<string>();
			crm.PointcutActionTriggered += (sender, e) => triggered.AddRange(e.Actions.Select(x => x.Action.Id));

			string directory = Directory.GetCurrentDirectory();
			// While the CRM initializes, the current directory is the test data folder, so files
			// it opens by relative path resolve there; finally restores it so that other tests do
			// not resolve paths there.
			Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "data", "003_IxtarexEngine"));
			try
			{
				await Pump(world, () => crm.IsInitialized && crm.CrmConfig != null ? crm : null);
			}
			finally
			{
				Directory.SetCurrentDirectory(directory);
			}

			// Clears the triggered list, fires level_up with the given level and pumps frames
			// until the point cut's task completes.
			async Task<bool> LevelUp(int level)
			{
				triggered.Clear();
				var result = crm.Pointcut("level_up", new Dictionary<string, object> { ["level"] = level }, 1, CancellationToken.None);
				await Pump(world, () => result.IsCompleted ? result : null);
				return await result;
			}

			// Level 5 fires both actions; level 6 fires "high" again but not "once"; level 3 fires
			// none and returns false.
			Assert.True(await LevelUp(5));
			Assert.Equal(new[] { "high", "once" }, triggered);
			Assert.True(await LevelUp(6));
			Assert.Equal(new[] { "high" }, triggered);
			Assert.False(await LevelUp(3));
			Assert.Empty(triggered);
			world.Destroy();
		}

		// A game server's settings: the defaults, then the entry for its application's client id; a
		// client's settings take each list entry from them once.
		[Fact]
		public async Task AClientsSettingsTakeTheServersListsOnce()
		{
			using var online = new OnlineServer.Server().Start();
			// Each list under _ServerConfig has one entry for the defaults and another for the
			// test-client id.
			online.Configs["game"] = Newtonsoft.Json.Linq.JObject.Parse(@"{ ""_ServerConfig"": { ""default"": { ""RegionsAllowed"": [ ""FR"" ] },
				""test-client"": { ""RegionsAllowed"": [ ""US"" ] } } }");
			new GameApplication(new[] { "-environmentSwitcherUrl", online.EnvironmentSwitcherUrl, "-clientId", "test-client",
				"-superCredential", "game_server:local", "-superPassword", "secret" });
			var world = new World { IsServer = true };
			var settings = world.Root.AddGameObject("Server").AddComponent<CRMServerSettingsComponent>();
			// GameParameters stays null until the settings have loaded, which is what the pump
			// waits for.
			await Pump(world, () => settings.GameParameters);

			// Defaults come first, then the client's entry: FR, then US.
			Assert.Equal(new[] { "FR", "US" }, settings.GameParameters["RegionsAllowed"].ToObject<string[]>());
			Assert.Equal(new[] { "FR", "US" }, settings.GetClientConfig("test-client")["RegionsAllowed"].ToObject<string[]>());
			world.Destroy();
		}

		// A player's CRM reads the configuration the server publishes (its game parameters), keeps
		// its limits in the game's new profile, and the point cut that the configuration names fires.
		[Fact]
		public async Task APointCutFiresFromTheServersConfiguration()
		{
			using var online = new OnlineServer.Server().Start();
			// The "game" section supplies the game parameters; the single action "hello" requires
			// an enter_section event whose section equals main_menu.
			online.Configs["crm"] = Newtonsoft.Json.Linq.JObject.Parse(@"{ ""game"": { ""IsMobaEnabled"": true }, ""pointcut_actions"": [ { ""id"": ""hello"", ""type"": ""popup"",
				""conditions"": [ { ""name"": ""enter_section"", ""conditions"": [ { ""key"": ""section"", ""op"": ""=="", ""value"": ""main_menu"" } ] } ] } ] }");
			// The game's server's world (it checks the point cuts each frame): the player's profile loads there, as its
			// handshake loads it, and the player's CRM with it.
			World world = Tests.Game.GameWorld.Create(online);
			world.IsServer = true;
			world.GetGlobalComponent<global::Game.GameServerComponent>();
			// The CRM manager is created before the profile loads, so the player's CRM object can
			// be made alongside the profile.
			_ = world.CRM;
			var session = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
				.OpenSession(new Credential(CredentialType.anonymous, "crm"), "secret", "device", null, null, CancellationToken.None);
			await world.Profile.LoadPlayerProfile(session, CancellationToken.None);
			// Waits until the player's CRM component exists, is initialized and holds the
			// published configuration.
			var crm = await Pump(world, () => world.CRM.GetUserComponent<CRMComponent>() is CRMComponent c && c.IsInitialized && c.CrmConfig != null ? c : null);
			Assert.True(world.GetGlobalComponent<global::Game.GameCrmComponent>().IsMobaEnabled());    // a game parameter from there
			var triggered = new List<string>();
			crm.PointcutActionTriggered += (sender, e) => triggered.AddRange(e.Actions.Select(x => x.Action.Id));

			// Entering main_menu meets the condition of "hello".
			var entered = crm.EnterSection("main_menu", CancellationToken.None);
			await Pump(world, () => entered.IsCompleted ? entered : null);
			// Pump returns once the task completes; awaiting it gives the point cut's result,
			// expected to be true.
			Assert.True(entered.IsCompleted && await entered);
			Assert.Equal(new[] { "hello" }, triggered);
		}
	}
}
