using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Tests.Game;
using UserInterface.Managers;

namespace Tests.UserInterface
{
	/// <summary>
	/// A client world as the game makes it, with a player's profile loaded from the online server
	/// stand-in, and the level's UI root put on the level's Flash stage as the engine does.
	/// </summary>
	static class UiWorld
	{
		public static async Task<(World world, PlayerProfileComponent profile)> Create(OnlineServer.Server online, string name = "ui")
		{
			World world = Tests.Game.GameWorld.Create(online);
			var session = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
				.OpenSession(new Credential(CredentialType.anonymous, name), "secret", "device", null, null, CancellationToken.None);
			var profile = (await world.Profile.LoadPlayerProfile(session, CancellationToken.None)).GetComponent<PlayerProfileComponent>();
			return (world, profile);
		}

		public static async Task<T> Root<T>(World world) where T : RootManager, new()
		{
			var root = new T();
			bool initialized = false;
			root.RootInitialized += (sender, e) => initialized = true;
			world.LevelComponents.AddComponent<SWFComponent>().SetRoot(root);
			await Pump(world, () => initialized);
			return root;
		}

		public static async Task Pump(World world, System.Func<bool> until, int frames = 200)
		{
			for (int i = 0; i < frames && !until(); i++)
			{
				world.Update();
				await Task.Delay(5);
			}
		}
	}
}
