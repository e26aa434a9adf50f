using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Controls;
using UserInterface;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Inbox.Controls;
using Xunit;

namespace Tests.UserInterface.Menus
{
	public class InboxScreenTests
	{
		// The inbox pushed from the hub shows a row per message the player's profile keeps, with its
		// title and text; only a message whose rewards can be claimed offers the claim button.
		[Fact]
		public async Task TheInboxShowsARowPerProfileMessageAndAClaimOnlyForClaimableRewards()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			var gift = new InboxMessage { Id = "gift", Title = "Gift", Message = "For you", MessageCategory = InboxMessage.Category.Reward, IsClaimable = true };
			gift.Rewards.Add(new CurrencyReward { Id = "Hard", Amount = 10 });
			profile.AddMessage(gift);
			profile.AddMessage(new InboxMessage { Id = "news", Title = "News", Message = "Hello", MessageCategory = InboxMessage.Category.Message });

			root.MenuStack.Push(typeof(Inbox), null);
			var screen = Assert.IsType<Inbox>(root.MenuStack.Top);
			Assert.Same(root.LayerMenus, screen.Parent);
			var list = (ListView)typeof(Inbox).GetField("list_messages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
			Assert.Equal(2, list.ItemCount);
			var news = (InboxMessageItem)list.GetItemByDataIndex(0);
			var reward = (InboxMessageItem)list.GetItemByDataIndex(1);
			Assert.Equal("News", news.MessageVO.Title);
			Assert.False(news.GetChildByName("btn_claim").Visible);
			Assert.Equal("Gift", reward.MessageVO.Title);
			Assert.True(reward.GetChildByName("btn_claim").Visible);
			root.Stage.RemoveChild(root);
		}
	}
}
