using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using Xunit;

namespace Tests.UserInterface.Social
{
	public class SocialScreensTests
	{
		static T Field<T>(object menu, string name) => (T)menu.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

		// The social screen of a player whom the social bridge knows no friends of opens on its friends'
		// tab with the empty list's text, and offers no managing of a list with nobody in it.
		[Fact]
		public async Task TheSocialScreenOfAPlayerWithoutFriendsShowsTheEmptyList()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			root.MenuStack.Push(typeof(global::UserInterface.Menus.Social.Social));
			var screen = Assert.IsType<global::UserInterface.Menus.Social.Social>(root.MenuStack.Top);
			await UiWorld.Pump(world, () => false, 5);

			var empty = Field<TextBase>(screen, "tf_emptyList");
			Assert.True(empty.Visible);
			Assert.Equal("menu.social_empty_friends", empty.StringID);
			Assert.False(Field<InteractiveObject>(screen, "btn_manage").MouseEnabled);
			root.Stage.RemoveChild(root);
		}
	}
}
