/*
 * Checks the inbox screen against a test profile: two messages go into the profile, the hub's
 * inbox tab is opened with the guild tests' helpers, and the screen's private message list is read
 * by reflection to check its rows and which ones show a claim button.
 */
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Controls;
using UserInterface;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Inbox.Controls;
using Xunit;
using static Tests.UserInterface.Guild.GuildScreensTests;

namespace Tests.UserInterface.Menus
{
	public class InboxScreenTests
	{
		// The inbox (the hub's inbox tab) shows a row per message the player's profile keeps, with its
		// title and text; only a message whose rewards can be claimed offers the claim button.
		[Fact]
		public async Task TheInboxShowsARowPerProfileMessageAndAClaimOnlyForClaimableRewards()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var gift = new InboxMessage { Id = "gift", Title = "Gift", Message = "For you", MessageCategory = InboxMessage.Category.Reward, IsClaimable = true };
			gift.Rewards.Add(new CurrencyReward { Id = "Hard", Amount = 10 });
			profile.AddMessage(gift);
			profile.AddMessage(new InboxMessage { Id = "news", Title = "News", Message = "Hello", MessageCategory = InboxMessage.Category.Message });

			RootMeta root = await Hub(world);
			// Tab index 1 is the inbox; the opened screen must sit on top of the menu stack,
			// parented to the menus layer.
			await HubTab(world, root, 1);
			var screen = Assert.IsType<Inbox>(root.MenuStack.Top);
			Assert.Same(root.LayerMenus, screen.Parent);
			var list = (ListView)typeof(Inbox).GetField("list_messages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
			Assert.Equal(2, list.ItemCount);
			// The plain message comes first although it was added second, so the list does not
			// follow insertion order.
			var news = (InboxMessageItem)list.GetItemByDataIndex(0);
			var reward = (InboxMessageItem)list.GetItemByDataIndex(1);
			Assert.Equal("News", news.MessageVO.Title);
			Assert.False(news.GetChildByName("btn_claim").Visible);
			Assert.Equal("Gift", reward.MessageVO.Title);
			Assert.True(reward.GetChildByName("btn_claim").Visible);
			UiWorld.TakeOff(root);
		}
	}
}
