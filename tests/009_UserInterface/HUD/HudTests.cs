using System.Linq;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.HUD;
using Xunit;
using ChatMenu = global::UserInterface.Menus.Chat.Chat;

namespace Tests.UserInterface.HUD
{
	public class HudTests
	{
		static TouchEventArgs Touch() => new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true);

		// The hub, pushed through the meta root on the menus' level (with its room), opens on the
		// menus' layer with the focus and shows the chat button as the profile unlocks it; the
		// button opens the chat screen over it.
		[Fact]
		public async Task TheHubOpensAndItsChatButtonOpensTheChat()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			world.Root.AddGameObject("SocialHub").AddComponent<SocialHUBRoomComponent>();
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			try
			{
				root.MenuStack.Push(typeof(SocialHub));

				var hub = Assert.IsType<SocialHub>(root.MenuStack.Top);
				Assert.Same(root.MenuStack.GetLayer(typeof(SocialHub)), hub.Parent);
				Assert.Same(hub, root.GetFocusedMenu());
				var chatButton = (InteractiveObject)hub.GetChildByName("btn_chat");
				Assert.Equal(profile.IsChatUnlocked(), chatButton.Visible);
				chatButton.DispatchTouchEnd(Touch());
				Assert.IsType<ChatMenu>(root.MenuStack.Top);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}

		// The in-game root shows the HUD the game pushes (no param) on the menus' layer, with the
		// time the game's HUD component tells; the minimized chat's icon there opens the chat on
		// the root's pop-up stack, over the HUD.
		[Fact]
		public async Task TheInGameHudOpensTheChatOnThePopUpStack()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			RootAction root = await UiWorld.Root<RootAction>(world);
			try
			{
				root.MenuStack.Push(typeof(global::UserInterface.Menus.HUD.HUD), null);

				var hud = Assert.IsType<global::UserInterface.Menus.HUD.HUD>(root.MenuStack.Top);
				Assert.Same(root.MenuStack.GetLayer(hud.GetType()), hud.Parent);
				world.GetGlobalComponent<HudComponent>().ShowTimer(90);
				var timer = (TimerText)((DisplayObjectContainer)hud.GetChildByName("mc_interfaceHolder")).GetChildByName("tf_timer");
				Assert.Equal("1m 30s", timer.Textfield.Text);
				root.GetControl<MinimizedChat>().ChatIconAsset.DispatchTouchEnd(Touch());
				Assert.IsType<ChatMenu>(root.PopUpStack.Top);
				Assert.Same(hud, root.MenuStack.Top);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}
	}
}
