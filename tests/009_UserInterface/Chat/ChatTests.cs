using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface;
using UserInterface.Components;
using UserInterface.Menus.Chat.Controls;
using Xunit;
using static Tests.UserInterface.Guild.GuildScreensTests;
using ChatMenu = global::UserInterface.Menus.Chat.Chat;

namespace Tests.UserInterface.Chat
{
	public class ChatTests
	{
		// The chat screen (from the hub's chat button) opens on the menus' layer and sends the
		// player's text through the chat bridge to the game's general room as a regular chat line;
		// an empty text sends nothing.
		[Fact]
		public async Task TheChatSendsThePlayersTextToTheGeneralRoom()
		{
			using var online = new OnlineServer.Server().Start();
			try
			{
				var (world, root, chat) = await Chat(online, "ui");
				var sent = new List<string>();
				world.Social.GetUserComponent<GameGlobalChatComponent>().ChatMessageSentEvent += (sender, message) => sent.Add(message);
				Assert.Same(root.MenuStack.GetLayer(typeof(ChatMenu)), chat.Parent);
				var input = (Textfield)chat.GetChildByName("tf_input");

				await Say(world, chat, "");
				Assert.Empty(sent);
				await Say(world, chat, "hello");
				Assert.Equal(new[] { "[RegularChat]hello" }, sent);
				Assert.Equal("", input.Text);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Meta.xlsx");
			}
		}

		/// <summary>
		/// A player who cleared the first scenario's arena mission (as the server records a clear)
		/// and is at level 4 of the design's player levels before her menus open (as a returning
		/// player's profile loads): her chat is open, and the hub's chat button opens the chat screen.
		/// </summary>
		static async Task<(World, RootMeta, ChatMenu)> Chat(OnlineServer.Server online, string name)
		{
			new Database("Design/Meta.xlsx").AddTable("PlayerLevels", new[] { "Level", "Exp" }, Enumerable.Range(1, 4).Select(l => new object[] { l, 10 * (l - 1) }).ToArray());
			var (world, profile) = await UiWorld.Create(online, name);
			Task clear = profile.SetMissionFinished(LevelType.Mission, "1", "14", Difficulty.Normal, System.Threading.CancellationToken.None);
			await UiWorld.Pump(world, () => clear.IsCompleted, 500, true);
			await clear;
			profile.XP = 30;
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			await Tap(world, root.MenuStack.Top.GetChildByName("btn_chat"));
			return (world, root, Assert.IsType<ChatMenu>(root.MenuStack.Top));
		}

		static async Task Say(World world, ChatMenu chat, string text)
		{
			((Textfield)chat.GetChildByName("tf_input")).Text = text;
			await Tap(world, chat.GetChildByName("btn_send"));
		}

		static async Task<string[]> Lines(World world, ChatMenu chat, int count)
		{
			await UiWorld.Pump(world, () => chat.ChatItems.ItemCount >= count, 400, true);
			return Enumerable.Range(0, chat.ChatItems.ItemCount).Select(i => ((ChatItem)chat.ChatItems.GetItemByDataIndex(i)).ItemVO?.OriginalMessage).ToArray();
		}

		// Two players in the general room: each one's line shows on both chat screens, in order.
		[Fact]
		public async Task TwoPlayersInTheGeneralRoomSeeEachOthersLines()
		{
			using var online = new OnlineServer.Server().Start();
			try
			{
				var (alice, root, chat) = await Chat(online, "alice");
				await Say(alice, chat, "hello");
				Assert.Equal(new[] { "hello" }, await Lines(alice, chat, 1));
				UiWorld.TakeOff(root);

				var (bob, bobRoot, bobChat) = await Chat(online, "bob");
				Assert.Equal(new[] { "hello" }, await Lines(bob, bobChat, 1));
				await Say(bob, bobChat, "hi");
				Assert.Equal(new[] { "hello", "hi" }, await Lines(bob, bobChat, 2));
				UiWorld.TakeOff(bobRoot);

				root = await Hub(alice);
				await Tap(alice, root.MenuStack.Top.GetChildByName("btn_chat"));
				chat = Assert.IsType<ChatMenu>(root.MenuStack.Top);
				Assert.Equal(new[] { "hello", "hi" }, await Lines(alice, chat, 2));
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Meta.xlsx");
			}
		}
	}
}
