using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class BootTests
	{
		// Once the profile is loaded the boot switches to the profile's level, when it names one
		// and its age gating is done; otherwise to the empty level, a frame later.
		[Theory]
		[InlineData("Levels/meta.level", true, "Levels/meta.level")]
		[InlineData("Levels/meta.level", false, "Levels/empty.level")]
		[InlineData(null, true, "Levels/empty.level")]
		public void TheBootSwitchesToTheProfilesLevelOnceItIsLoaded(string level, bool ageGatingDone, string expected)
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			world.Root.AddGameObject("Boot").AddComponent<BootLoaderComponent>().EmptyLevel = "Levels/empty.level";
			world.Update();
			var profile = world.Root.AddGameObject("Profile").AddComponent<PlayerProfileComponent>();
			profile.LevelToLoad = level;
			profile.MyUserDetails = new UserDetails { IsAgeGatingDone = ageGatingDone };
			world.Context.Run();
			Assert.Null(world.CurrentLevelPath);

			world.RaiseEvent(ProfileComponent.ProfileLoaded, new ProfileComponent.ProfileEventArgs(profile));
			world.Context.Run();
			world.Context.Run();
			Assert.Equal(expected, world.CurrentLevelPath);
		}
	}
}
