using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Xunit;

namespace Tests.Game
{
	public class BootTests
	{
		// The server loads a player's profile as its handshake does; once it is loaded the boot
		// switches to the profile's level, when it names one and its age gating is done, otherwise to
		// the empty level, and the player's social object is made; no component's frame throws
		// meanwhile (that closes the server's connections).
		[Theory]
		[InlineData("Levels/meta.level", true, "Levels/meta.level")]
		[InlineData("Levels/meta.level", false, "Levels/empty.level")]
		[InlineData(null, true, "Levels/empty.level")]
		public async Task TheBootSwitchesToTheProfilesLevelOnceItIsLoaded(string level, bool ageGatingDone, string expected)
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			world.IsServer = true;
			world.ExceptionOccured += (sender, e) => Assert.Fail(e.Exception.ToString());
			world.GetGlobalComponent<GameServerComponent>();
			SocialManager social = world.Social;
			world.Root.AddGameObject("Boot").AddComponent<BootLoaderComponent>().EmptyLevel = "Levels/empty.level";
			world.Update();
			var session = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
				.OpenSession(new Credential(CredentialType.anonymous, "boot"), "secret", "device", null, null, CancellationToken.None);

			var profile = (await world.Profile.LoadPlayerProfile(session, CancellationToken.None)).GetComponent<PlayerProfileComponent>();
			profile.EnableProfileSave();
			profile.LevelToLoad = level;
			profile.MyUserDetails = new UserDetails { IsAgeGatingDone = ageGatingDone };
			Assert.Null(world.CurrentLevelPath);
			for (int i = 0; i < 100 && world.CurrentLevelPath == null; i++)
			{
				world.Update();
				await Task.Delay(10);
			}
			Assert.True(profile.IsInitialized);
			Assert.Equal(expected, world.CurrentLevelPath);
			Assert.NotNull(social.GetUserComponent<GameSocialComponent>(session.FedId));
		}
	}
}
