using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Coop;
using UserInterface.Menus.SOLO;
using Xunit;

namespace Tests.UserInterface.Coop
{
	public class CoopScreensTests
	{
		// The co-op screen, opened from the hub's solo modes (the mode opened for the player) while the
		// player's profile runs no co-op boss event, tells them it has ended, and their answer takes them
		// back to the solo modes.
		[Fact]
		public async Task TheCoopScreenWithoutARunningEventSendsThePlayerBack()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			profile.UnlockMode(global::Game.LevelType.Coop);
			RootMeta root = await global::Tests.UserInterface.SOLO.SoloScreensTests.FromHub(world, "btn_solo", "btn_coop");
			Assert.IsType<CoopMain>(root.MenuStack.Top);

			GenericAlert alert = root.GetControl<GenericAlert>();
			Assert.Equal("coop.error_event_expired_body", alert.CurrentGenericAlert.MessageStrID);
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);    // a touch holds the buttons a moment
			alert.ButtonConfirm.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.IsType<SoloModes>(root.MenuStack.Top);
			root.Stage.RemoveChild(root);
		}
	}
}
