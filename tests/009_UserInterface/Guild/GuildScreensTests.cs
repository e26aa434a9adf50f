using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Guild;
using Xunit;

namespace Tests.UserInterface.Guild
{
	public class GuildScreensTests
	{
		static T Field<T>(object menu, string name) => (T)menu.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

		static void Tap(InteractiveObject button) => button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		// A guild without a name is refused with an alert before anything is sent to the clan.
		[Fact]
		public async Task AGuildWithoutANameIsRefused()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			root.MenuStack.Push(typeof(CreateGuild));
			var screen = Assert.IsType<CreateGuild>(root.MenuStack.Top);

			Tap(Field<InteractiveObject>(screen, "btn_create"));
			Assert.Equal("guild.create_guild_empty_name", root.GetControl<GenericAlert>().CurrentGenericAlert.MessageStrID);
			Assert.Same(screen, root.MenuStack.Top);

			root.Stage.RemoveChild(root);
		}
	}
}
