using System.Threading.Tasks;
using Ixtarex.Engine;
using UserInterface;
using UserInterface.Bridges.Shop;
using UserInterface.Managers;
using UserInterface.Menus.HUD;
using UserInterface.Menus.Tower;
using Xunit;

namespace Tests.UserInterface
{
	public class RootTests
	{
		// The root that the engine puts on the level's stage starts itself once the player's profile
		// is there: it creates its bridges on the profile, registers the screens on their layers,
		// tells its listeners it is ready and opens the menus on their root screen, the hub.
		[Fact]
		public async Task TheRootOnTheStageInitializesItsBridgesAndMenus()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			Assert.Same(root, world.LevelComponents.GetComponent<SWFComponent>().Stage.GetChildByName("root"));
			Assert.Same(profile, root.GetBridge<ShopBridge>().Profile);
			Assert.Same(root.LayerMenus, Assert.IsType<SocialHub>(root.MenuStack.Top).Parent);
		}

		// A live-ops redirection "goto:<target>" pushes the screen of that target on its layer; a
		// target no screen answers to leaves the stack as it is. Taken off the stage, the root frees
		// the active root's slot for the next one.
		[Fact]
		public async Task AGotoRedirectionPushesItsTargetsScreen()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			var top = root.MenuStack.Top;

			RedirectionManager.Redirect(root, "goto:nowhere");
			Assert.Same(top, root.MenuStack.Top);
			RedirectionManager.Redirect(root, "goto:menu_tower");
			Assert.IsType<Tower>(root.MenuStack.Top);
			Assert.Same(root.LayerMenus, root.MenuStack.Top.Parent);

			root.Stage.RemoveChild(root);
			Assert.Null(RootManager.RootInstance);
		}
	}
}
