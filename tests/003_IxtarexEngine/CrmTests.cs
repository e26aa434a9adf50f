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
		class Profiles : ProfileManagerComponent
		{
			public Task<GameObject> Create(Session session) => CreateUserObjectAsync(session, CancellationToken.None);
		}

		class Profile : UserComponentBase, ICrmStandardDataProvider
		{
			public CrmStandardData CrmStandardData { get; } = new CrmStandardData();
		}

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
			profiles.UserComponentTypes.Clear();
			profiles.UserComponentTypes.Add(typeof(Profile));
			await profiles.Create(session);
			var crm = (await world.CRM.CreateCrm(session, CancellationToken.None)).GetComponent<CRMComponent>();
			crm.DoNotLoadConfig = true;
			var triggered = new List<string>();
			crm.PointcutActionTriggered += (sender, e) => triggered.AddRange(e.Actions.Select(x => x.Action.Id));

			string directory = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "data", "003_IxtarexEngine"));
			try
			{
				await Pump(world, () => crm.IsInitialized && crm.CrmConfig != null ? crm : null);
			}
			finally
			{
				Directory.SetCurrentDirectory(directory);
			}

			async Task<bool> LevelUp(int level)
			{
				triggered.Clear();
				var result = crm.Pointcut("level_up", new Dictionary<string, object> { ["level"] = level }, 1, CancellationToken.None);
				await Pump(world, () => result.IsCompleted ? result : null);
				return await result;
			}

			Assert.True(await LevelUp(5));
			Assert.Equal(new[] { "high", "once" }, triggered);
			Assert.True(await LevelUp(6));
			Assert.Equal(new[] { "high" }, triggered);
			Assert.False(await LevelUp(3));
			Assert.Empty(triggered);
			world.Destroy();
		}

		// A player's CRM reads the configuration the server publishes (its game parameters), keeps
		// its limits in the game's new profile, and the point cut that the configuration names fires.
		[Fact]
		public async Task APointCutFiresFromTheServersConfiguration()
		{
			using var online = new OnlineServer.Server().Start();
			online.Configs["crm"] = Newtonsoft.Json.Linq.JObject.Parse(@"{ ""game"": { ""IsMobaEnabled"": true }, ""pointcut_actions"": [ { ""id"": ""hello"", ""type"": ""popup"",
				""conditions"": [ { ""name"": ""enter_section"", ""conditions"": [ { ""key"": ""section"", ""op"": ""=="", ""value"": ""main_menu"" } ] } ] } ] }");
			var (world, _) = await Tests.UserInterface.UiWorld.Create(online);
			world.IsServer = true;    // the server's side checks the point cuts (one world stands for both here)
			var crm = world.CRM.GetUserComponent<CRMComponent>();
			Assert.True(world.GetGlobalComponent<global::Game.GameCrmComponent>().IsMobaEnabled());    // a game parameter from there
			var triggered = new List<string>();
			crm.PointcutActionTriggered += (sender, e) => triggered.AddRange(e.Actions.Select(x => x.Action.Id));

			var entered = crm.EnterSection("main_menu", CancellationToken.None);
			await Tests.UserInterface.UiWorld.Pump(world, () => entered.IsCompleted);
			Assert.True(entered.IsCompleted && await entered);
			Assert.Equal(new[] { "hello" }, triggered);
		}
	}
}
