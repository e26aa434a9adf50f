using System.Collections.Generic;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface;
using UserInterface.Components;
using Xunit;
using ChatMenu = global::UserInterface.Menus.Chat.Chat;

namespace Tests.UserInterface.Chat
{
	public class ChatTests
	{
		// The chat screen opens on the menus' layer and sends the player's text through the chat
		// bridge to the game's general room as a regular chat line; an empty text sends nothing.
		[Fact]
		public async Task TheChatSendsThePlayersTextToTheGeneralRoom()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			try
			{
				var sent = new List<string>();
				world.Social.GetUserComponent<GameGlobalChatComponent>().ChatMessageSentEvent += (sender, message) => sent.Add(message);
				root.MenuStack.Push(typeof(ChatMenu));
				var chat = Assert.IsType<ChatMenu>(root.MenuStack.Top);
				Assert.Same(root.MenuStack.GetLayer(typeof(ChatMenu)), chat.Parent);
				var input = (Textfield)chat.GetChildByName("tf_input");
				var send = (InteractiveObject)chat.GetChildByName("btn_send");

				send.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				Assert.Empty(sent);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled); // a touch holds the buttons a moment
				input.Text = "hello";
				send.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

				Assert.Equal(new[] { "[RegularChat]hello" }, sent);
				Assert.Equal("", input.Text);
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}
	}
}
