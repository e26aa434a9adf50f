using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Coop;
using UserInterface.Menus.SOLO;
using Xunit;

namespace Tests.UserInterface.Coop
{
	public class CoopScreensTests
	{
		// The co-op screen opened while the player's profile runs no co-op boss event tells them it has
		// ended, and their answer takes them back to the solo modes.
		[Fact]
		public async Task TheCoopScreenWithoutARunningEventSendsThePlayerBack()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			root.MenuStack.Push(typeof(SoloModes));
			root.MenuStack.Push(typeof(CoopMain));
			Assert.IsType<CoopMain>(root.MenuStack.Top);

			GenericAlert alert = root.GetControl<GenericAlert>();
			Assert.Equal("coop.error_event_expired_body", alert.CurrentGenericAlert.MessageStrID);
			alert.ButtonConfirm.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.IsType<SoloModes>(root.MenuStack.Top);
			root.Stage.RemoveChild(root);
		}
	}
}
