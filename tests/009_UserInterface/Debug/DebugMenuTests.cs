using System;
using System.Threading.Tasks;
using UserInterface;
using UserInterface.Menus.Debug.Cheat;
using Xunit;

namespace Tests.UserInterface
{
	public class DebugMenuTests
	{
		// The debug and cheat screens are there only for a developer's profile: a player's root
		// does not know them; a developer's root opens them on its debug layer.
		[Fact]
		public async Task TheCheatScreenIsRegisteredOnlyForADeveloper()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			Assert.False(root.MenuStack.IsRegistered(typeof(Cheat)));
			Assert.Throws<InvalidOperationException>(() => root.MenuStack.Push(typeof(Cheat)));

			// What the engine's profile holds for a developer's account.
			profile.IsDeveloper = true;
			root = await UiWorld.Root<RootMeta>(world);
			var cheat = root.MenuStack.Push(typeof(Cheat));
			Assert.Same(cheat, root.MenuStack.Top);
			Assert.Equal("layer_debug", cheat.Parent.Name);
			root.Stage.RemoveChild(root);
		}
	}
}
