using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Guild;
using Xunit;

namespace Tests.UserInterface.Guild
{
	public class GuildScreensTests
	{
		static T Field<T>(object menu, string name) => (T)menu.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

		static void Tap(InteractiveObject button) => button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		// A guild without a name is refused with an alert before anything is sent to the clan, and a blank
		// name is not searched for.
		[Fact]
		public async Task AGuildWithoutANameIsNeitherCreatedNorSearched()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			root.MenuStack.Push(typeof(CreateGuild));
			var screen = Assert.IsType<CreateGuild>(root.MenuStack.Top);

			Tap(Field<InteractiveObject>(screen, "btn_create"));
			Assert.Equal("guild.create_guild_empty_name", root.GetControl<GenericAlert>().CurrentGenericAlert.MessageStrID);
			Assert.Same(screen, root.MenuStack.Top);

			// The search of the guilds to join is offered only for a name that is not blank.
			root.MenuStack.Push(typeof(JoinGuild));
			var join = Assert.IsType<JoinGuild>(root.MenuStack.Top);
			var search = Field<InteractiveObject>(join, "btn_search");
			Field<TextBase>(join, "tf_input").Text = "  ";
			Assert.False(search.MouseEnabled);
			Field<TextBase>(join, "tf_input").Text = "Wolves";
			Assert.True(search.MouseEnabled);
			root.Stage.RemoveChild(root);
		}
	}
}
