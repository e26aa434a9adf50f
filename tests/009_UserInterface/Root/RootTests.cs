using System.Threading.Tasks;
using Ixtarex.Engine;
using UserInterface;
using UserInterface.Bridges.Shop;
using UserInterface.Menus.HUD;
using Xunit;

namespace Tests.UserInterface
{
	public class RootTests
	{
		// The root that the engine puts on the level's stage starts itself once the player's profile
		// is there: it creates its bridges on the profile, registers the screens on their layers
		// and tells its listeners it is ready.
		[Fact]
		public async Task TheRootOnTheStageInitializesItsBridgesAndMenus()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			Assert.Same(root, world.LevelComponents.GetComponent<SWFComponent>().Stage.GetChildByName("root"));
			Assert.Same(profile, root.GetBridge<ShopBridge>().Profile);
			Assert.True(root.MenuStack.IsRegistered(typeof(SocialHub)));
		}
	}
}
