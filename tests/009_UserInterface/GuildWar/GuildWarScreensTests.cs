using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.HUD;
using UserInterface.Menus.MOBA;
using Xunit;

namespace Tests.UserInterface.GuildWar
{
	public class GuildWarScreensTests
	{
		// The guild war's hub opened by a player whom the clan component holds in no guild tells them
		// so, and their answer takes them back to the hub (the metagame root's screen).
		[Fact]
		public async Task TheGuildWarHubSendsAPlayerWithoutAGuildBack()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			root.MenuStack.Push(typeof(SocialHub));
			root.MenuStack.Push(typeof(MobaModeSelection));
			var hub = typeof(RootMeta).Assembly.GetType("UserInterface.Menus.GuildWar.GuildWarHub");
			root.MenuStack.Push(hub);
			Assert.IsType(hub, root.MenuStack.Top);

			GenericAlert alert = root.GetControl<GenericAlert>();
			Assert.Equal("guild.got_kicked_desc", alert.CurrentGenericAlert.MessageStrID);
			alert.ButtonConfirm.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.IsType<SocialHub>(root.MenuStack.Top);
			root.Stage.RemoveChild(root);
		}
	}
}
