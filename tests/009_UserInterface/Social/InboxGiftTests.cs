using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using UserInterface;
using UserInterface.Components;
using UserInterface.Menus.Inbox.Controls;
using Xunit;
using static Tests.UserInterface.Guild.GuildScreensTests;

namespace Tests.UserInterface.Social
{
	public class InboxGiftTests
	{
		// Customer care sends a player gems as a gift (a message to her inbox whose body names the
		// gift); back in the game, her hub's inbox tab shows it with its claim button: the claim
		// gives the gems once, and the button goes, so a second touch gives nothing more.
		[Fact]
		public async Task AGiftInTheInboxIsClaimedOnceAndItsButtonGoes()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online, "bob");
			await SendGift(online, profile);

			(world, profile) = await UiWorld.Create(online, "bob");
			int gems = profile.GetCurrencyAmount("Hard");
			RootMeta root = await Hub(world);
			await HubTab(world, root, 1);
			var list = (ScrollableListBase)root.MenuStack.Top.GetType().GetField("list_messages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(root.MenuStack.Top);
			Assert.Equal(1, list.ItemCount);
			var claim = (InteractiveObject)((InboxMessageItem)list.GetItemByDataIndex(0)).GetChildByName("btn_claim");
			Assert.True(claim.Visible);
			await Tap(world, claim);
			await UiWorld.Pump(world, () => !((InboxMessageItem)list.GetItemByDataIndex(0)).GetChildByName("btn_claim").Visible, 400);
			Assert.Equal(gems + 50, profile.GetCurrencyAmount("Hard"));
			claim = (InteractiveObject)((InboxMessageItem)list.GetItemByDataIndex(0)).GetChildByName("btn_claim");
			Assert.False(claim.Visible);
			await Tap(world, claim);
			await UiWorld.Pump(world, () => false, 20);
			Assert.Equal(gems + 50, profile.GetCurrencyAmount("Hard"));
			Assert.Equal(1, list.ItemCount);
			UiWorld.TakeOff(root);
		}

		// Customer care writes its message as one text, "{Title--Subtitle--Message}": the player's
		// inbox shows the gift under that title and text, without the outer braces.
		[Fact]
		public async Task ACustomerCareGiftWrittenAsOneBracedTextShowsItsTitleAndTextWithoutBraces()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online, "cid");
			await SendGift(online, profile, "{Sorry--Our apologies--For the trouble}");

			(world, profile) = await UiWorld.Create(online, "cid");
			RootMeta root = await Hub(world);
			await HubTab(world, root, 1);
			var list = (ScrollableListBase)root.MenuStack.Top.GetType().GetField("list_messages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(root.MenuStack.Top);
			Assert.Equal(1, list.ItemCount);
			var item = (InboxMessageItem)list.GetItemByDataIndex(0);
			Assert.Equal("Sorry", ((TextBase)item.GetChildByName("tf_title")).Text);
			Assert.Equal("For the trouble", ((TextBase)item.GetChildByName("tf_body")).Text);
			UiWorld.TakeOff(root);
		}

		// Customer care sends the player 50 gems to her inbox.
		static async Task SendGift(OnlineServer.Server online, global::Game.PlayerProfileComponent profile, string message = "For the trouble")
		{
			var federation = new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost);
			var care = await federation.OpenSession(new Credential(CredentialType.anonymous, "care"), "secret", "device-care", null, null, CancellationToken.None);
			string body = new JObject { ["body"] = new JObject { ["title"] = "Sorry", ["message"] = message }, ["gifts"] = new JArray(new JObject { ["name"] = "Hard", ["value"] = 50 }) }.ToString();
			await care.GetService<MessagingService>().GetMessaging("inbox").PostMessage((string)profile.FedId, "gift", message: new Dictionary<string, string> { ["body"] = body }, token: CancellationToken.None);
		}

		// A gift that reaches the player while her hub is open on its inbox tab is listed there as it
		// arrives (the player's messages are read every few seconds).
		[Fact]
		public async Task AGiftArrivingWhileTheInboxTabIsOpenIsListed()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online, "ann");
			RootMeta root = await Hub(world);
			await HubTab(world, root, 1);
			var list = (ScrollableListBase)root.MenuStack.Top.GetType().GetField("list_messages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(root.MenuStack.Top);
			Assert.Equal(0, list.ItemCount);
			await SendGift(online, profile);
			await UiWorld.Pump(world, () => list.ItemCount == 1, 3000, true);
			Assert.Equal(1, list.ItemCount);
			Assert.True(((InboxMessageItem)list.GetItemByDataIndex(0)).GetChildByName("btn_claim").Visible);
			UiWorld.TakeOff(root);
		}
	}
}
