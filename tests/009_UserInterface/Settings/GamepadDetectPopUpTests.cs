using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Menus.Setting.Controls;
using Xunit;

namespace Tests.UserInterface
{
	public class GamepadDetectPopUpTests
	{
		// A gamepad plugged in asks whether to play with it (its pop-up); a second one plugged in
		// asks nothing more; once they are unplugged, the next one asks again.
		[Fact]
		public async Task PluggingAGamepadShowsItsPopUpOnce()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			try
			{
				InputManager.GamepadConnection(0, true);
				var popUp = Assert.IsType<GamepadDetectPopUp>(root.MenuStack.Top);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);
				((InteractiveObject)((DisplayObjectContainer)popUp.GetChildByName("mc_content")).GetChildByName("btn_cancel")).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				Assert.Null(root.MenuStack.GetMenuByType<GamepadDetectPopUp>());

				InputManager.GamepadConnection(1, true);
				Assert.Null(root.MenuStack.GetMenuByType<GamepadDetectPopUp>());

				InputManager.GamepadConnection(1, false);
				InputManager.GamepadConnection(0, false);
				InputManager.GamepadConnection(0, true);
				Assert.IsType<GamepadDetectPopUp>(root.MenuStack.Top);
			}
			finally
			{
				InputManager.GamepadConnection(0, false);
				UiWorld.TakeOff(root);
			}
		}
	}
}
