using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using UserInterface;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Social.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Social;
using UserInterface.Menus.Inbox.Controls;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Leaderboards.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Social.Controls;
using Xunit;
using static Tests.UserInterface.Guild.GuildScreensTests;
using SocialMenu = global::UserInterface.Menus.Social.Social;

namespace Tests.UserInterface.Social
{
	public class SocialScreensTests
	{
		static T Field<T>(object menu, string name) => (T)menu.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

		// The social screen (the hub's friends tab) of a player whom the social bridge knows no friends
		// of opens on its friends' tab with the empty list's text, and offers no managing of a list
		// with nobody in it.
		[Fact]
		public async Task TheSocialScreenOfAPlayerWithoutFriendsShowsTheEmptyList()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await Hub(world);
			await HubTab(world, root, 2);
			var screen = Assert.IsType<SocialMenu>(root.MenuStack.Top);
			await UiWorld.Pump(world, () => false, 5);

			var empty = Field<TextBase>(screen, "tf_emptyList");
			Assert.True(empty.Visible);
			Assert.Equal("menu.social_empty_friends", empty.StringID);
			Assert.False(Field<InteractiveObject>(screen, "btn_manage").MouseEnabled);
			UiWorld.TakeOff(root);
		}
	
		/// <summary>
		/// A player logs in (her score on the design's board, the rankings tab's first), renames
		/// herself on her own card, opened from her row of the hub's rankings tab.
		/// </summary>
		static async Task<(World, PlayerProfileComponent, RootMeta)> LogIn(OnlineServer.Server online, string account, string name)
		{
			var (world, profile) = await UiWorld.Create(online, account);
			await profile.Session.GetService<LeaderboardService>().GetLeaderboard("hero_levels").PostScore(1, profile.PlayerName, ct: CancellationToken.None);
			RootMeta root = await Hub(world);
			if (name == null)
				return (world, profile, root);
			await HubTab(world, root, 3);
			var ranks = Field<ScrollableListBase>(root.MenuStack.Top, "list_ranks");
			await UiWorld.Pump(world, () => ranks.ItemCount > 0 && (ranks.GetItemByDataIndex(ranks.ItemCount - 1) as RankItem)?.ItemVO != null);
			for (int i = 0; i < ranks.ItemCount; i++)
				if (((RankItem)ranks.GetItemByDataIndex(i)).IsPlayer)
					using (world.Context.Scope())
						((RankItem)ranks.GetItemByDataIndex(i)).DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			await UiWorld.Pump(world, () => root.MenuStack.Top is PlayerProfilePopUp);
			await Tap(world, Field<InteractiveObject>(root.MenuStack.Top, "btn_edit"));
			var rename = Assert.IsType<ChangeName>(root.MenuStack.Top);
			Field<TextBase>(rename, "tf_input").Text = name;
			await Tap(world, Field<InteractiveObject>(rename, "btn_confirm"));
			await UiWorld.Pump(world, () => profile.PlayerName == name, 400, true);
			Assert.Equal(name, profile.PlayerName);
			// The card closed, the freemium bar's home goes back to the hub.
			await Tap(world, Field<InteractiveObject>(root.MenuStack.Top, "btn_close"));
			await Tap(world, Field<InteractiveObject>(root.GetControl<global::UserInterface.Controls.FreemiumBar.FreemiumBar>(), "btn_home"));
			Assert.IsType<global::UserInterface.Menus.HUD.SocialHub>(root.MenuStack.Top);
			return (world, profile, root);
		}

		/// <summary>
		/// The player leaves: her connection closed, the server makes the profile's safety save
		/// (which saves only what the transactions since the last save changed).
		/// </summary>
		internal static async Task Leave(World world, PlayerProfileComponent profile, RootMeta root)
		{
			UiWorld.TakeOff(root);
			Task save;
			using (world.Context.Scope())
				save = profile.SafetySaveProfileAsync(CancellationToken.None);
			await UiWorld.Pump(world, () => save.IsCompleted, 400, true);
			await save;
		}

		// The friends screen's tab of a category, from the hub's friends tab (the screen opens on
		// the friends' tab, and a selected tab takes no touch).
		static async Task<SocialMenu> SocialTab(World world, RootMeta root, SocialCategory category)
		{
			if (!(root.MenuStack.Top is SocialMenu))
				await HubTab(world, root, 2);
			var social = Assert.IsType<SocialMenu>(root.MenuStack.Top);
			var tabs = Field<System.Collections.Generic.List<SocialCategory>>(social, "_tabs");
			var list = Field<ScrollableListBase>(social, "list_tabs");
			if (list.SelectedIndex != tabs.IndexOf(category))
				await Finger.Tap(world, list.GetItemByDataIndex(tabs.IndexOf(category)));
			Assert.Equal(tabs.IndexOf(category), list.SelectedIndex);
			return social;
		}

		// The design's board of the rankings tab, and its first player level (a player's card
		// tells her level; a friend's list leaves out who has none).
		static void SocialDesign()
		{
			new Database("Design/Leaderboards.xlsx").AddTable("Leaderboards", new[] { "LeaderboardId", "TabStringId", "TitleStringId" }, new[] { new object[] { "hero_levels", "menu.lb_tab_levels", "menu.lb_title_levels" } });
			new Database("Design/Meta.xlsx").AddTable("PlayerLevels", new[] { "Level", "Exp" }, new[] { new object[] { 1, 0 } });
		}

		static void BlankDesign()
		{
			new Database("Design/Leaderboards.xlsx");
			new Database("Design/Meta.xlsx");
		}

		// The card that the other player's row of the hub's rankings tab opens.
		static async Task<PlayerProfilePopUp> OthersCard(World world, RootMeta root)
		{
			await HubTab(world, root, 3);
			var ranks = Field<ScrollableListBase>(root.MenuStack.Top, "list_ranks");
			await UiWorld.Pump(world, () => ranks.ItemCount == 2 && (ranks.GetItemByDataIndex(1) as RankItem)?.ItemVO != null);
			var row = (RankItem)(((RankItem)ranks.GetItemByDataIndex(0)).IsPlayer ? ranks.GetItemByDataIndex(1) : ranks.GetItemByDataIndex(0));
			await Finger.Tap(world, row);
			await UiWorld.Pump(world, () => root.MenuStack.Top is PlayerProfilePopUp || root.GetControl<GenericAlert>().CurrentGenericAlert != null, 400);
			Assert.Null(root.GetControl<GenericAlert>().CurrentGenericAlert?.MessageStrID);
			return Assert.IsType<PlayerProfilePopUp>(root.MenuStack.Top);
		}

		// A player who renamed herself on her card and founded a guild, then left, is on another
		// player's rankings tab (both posted scores on the design's board): his tap on her row opens
		// her card, with her new name and her guild.
		[Fact]
		public async Task ARankingsRowOpensThatPlayersCard()
		{
			using var online = new OnlineServer.Server().Start();
			SocialDesign();
			ClanDesign();
			try
			{
				var (world, profile, root) = await LogIn(online, "fay", "Fayette");
				await CreateGuild(world, root, "Lions");
				await Leave(world, profile, root);

				(world, profile, root) = await LogIn(online, "gus", null);
				var card = await OthersCard(world, root);
				Assert.Equal(("Fayette", "Lions"), (Field<TextBase>(card, "tf_playerName").Text, Field<TextBase>(card, "tf_guildName").Text));
				UiWorld.TakeOff(root);
			}
			finally
			{
				BlankDesign();
				new Database("Design/Clan.xlsx");
			}
		}

		// A returning player finds her game: she claimed a champion and soft currency that customer care sent to her
		// inbox and renamed herself on her card, then left; on her next start the hub's champions button lists the
		// champion, the currency is hers and her rankings row opens her card under her new name.
		[Fact]
		public async Task AReturningPlayerFindsHerNameChampionAndCurrency()
		{
			using var online = new OnlineServer.Server().Start();
			SocialDesign();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "Strength[0].tag", "Strength[0].quality" }, new[] { new object[] { "mercenary_fire", "mercenary", "Fire", "MustHave", 2 } })
				.Database.AddTable("ChampionStrengths", new[] { "Strengths" }, new object[0][]);
			try
			{
				// Her first start makes her account, to which customer care sends the gift.
				var (world, profile) = await UiWorld.Create(online, "rho");
				var care = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
					.OpenSession(new Credential(CredentialType.anonymous, "care"), "secret", "device-care", null, null, CancellationToken.None);
				string gift = new JObject { ["gifts"] = new JArray(new JObject { ["name"] = "mercenary_fire", ["value"] = 1 }, new JObject { ["name"] = "Soft", ["value"] = 150 }) }.ToString();
				await care.GetService<MessagingService>().GetMessaging("inbox").PostMessage((string)profile.FedId, "gift", message: new Dictionary<string, string> { ["body"] = gift }, token: CancellationToken.None);

				RootMeta root;
				(world, profile, root) = await LogIn(online, "rho", "Rhona");
				// The engine's prefabs are not in this build: the champions' stats are reckoned without its base character.
				world.GetGameDatabase().BaseCharacterTemplate = null;
				await HubTab(world, root, 1);
				var messages = Field<ScrollableListBase>(root.MenuStack.Top, "list_messages");
				await UiWorld.Pump(world, () => messages.ItemCount == 1, 400);
				await Tap(world, ((InboxMessageItem)messages.GetItemByDataIndex(0)).GetChildByName("btn_claim"));
				await UiWorld.Pump(world, () => profile.Heroes.Count == 1, 400);
				await Leave(world, profile, root);

				(world, profile, root) = await LogIn(online, "rho", null);
				Assert.Equal(150, profile.GetCurrencyAmount("Soft"));
				await Tap(world, root.MenuStack.Top.GetChildByName("btn_champions"));
				var inventory = Assert.IsType<ChampionInventory>(root.MenuStack.Top);
				Assert.Equal(1, Field<ScrollableListBase>(inventory, "list_champions").ItemCount);
				await Tap(world, Field<InteractiveObject>(root.GetControl<global::UserInterface.Controls.FreemiumBar.FreemiumBar>(), "btn_home"));
				await HubTab(world, root, 3);
				var ranks = Field<ScrollableListBase>(root.MenuStack.Top, "list_ranks");
				await UiWorld.Pump(world, () => ranks.ItemCount == 1 && (ranks.GetItemByDataIndex(0) as RankItem)?.ItemVO != null);
				await Finger.Tap(world, ranks.GetItemByDataIndex(0));
				await UiWorld.Pump(world, () => root.MenuStack.Top is PlayerProfilePopUp, 400);
				Assert.Equal("Rhona", Field<TextBase>(root.MenuStack.Top, "tf_playerName").Text);
				UiWorld.TakeOff(root);
			}
			finally
			{
				BlankDesign();
				new Database("Design/Champions.xlsx");
			}
		}

		// A new player who changed nothing (her score on the design's board) has a card for others after her first
		// start: on another player's rankings tab, her row opens it under her name.
		[Fact]
		public async Task ANewPlayerWhoChangedNothingHasAStoredCard()
		{
			using var online = new OnlineServer.Server().Start();
			SocialDesign();
			try
			{
				var (world, profile) = await UiWorld.Create(online, "nia");
				await profile.Session.GetService<LeaderboardService>().GetLeaderboard("hero_levels").PostScore(1, profile.PlayerName, ct: CancellationToken.None);
				await Leave(world, profile, null);

				var (_, other, root) = await LogIn(online, "gus", null);
				Assert.Equal(profile.PlayerName, Field<TextBase>(await OthersCard(other.World, root), "tf_playerName").Text);
				UiWorld.TakeOff(root);
			}
			finally
			{
				BlankDesign();
			}
		}

		// A player who renamed herself on her card, then left (her profile saved), is found by her
		// new name from another player's friends screen, who asks her to be friends; back in the
		// game, she finds the request on her pending tab and accepts it: each is on the other's
		// friends' tab, where a friend's portrait opens his card.
		[Fact]
		public async Task TwoPlayersFindEachOtherByNameAndBecomeFriends()
		{
			using var online = new OnlineServer.Server().Start();
			SocialDesign();
			try
			{
				var (world, profile, root) = await LogIn(online, "bob", "Robert");
				await Leave(world, profile, root);

				(world, profile, root) = await LogIn(online, "alice", "Alicia");
				var social = await SocialTab(world, root, SocialCategory.AddFriend);
				Field<TextBase>(social, "tf_input").Text = "robert";
				await Tap(world, Field<InteractiveObject>(social, "btn_search"));
				var list = Field<ScrollableListBase>(social, "list_socialItems");
				await UiWorld.Pump(world, () => list.ItemCount == 1 && (list.GetItemByDataIndex(0) as SocialItem)?.ItemVO?.Name == "Robert", 400);
				await Tap(world, ((SocialItem)list.GetItemByDataIndex(0)).AssetAddBtn);
				await UiWorld.Pump(world, () => root.GetControl<GenericAlert>().CurrentGenericAlert?.MessageStrID == "menu.social_friend_request_sent_body", 400);
				await Tap(world, root.GetControl<GenericAlert>().ButtonConfirm);
				await Leave(world, profile, root);

				(world, profile, root) = await LogIn(online, "bob", null);
				social = await SocialTab(world, root, SocialCategory.RequestPending);
				list = Field<ScrollableListBase>(social, "list_socialItems");
				await UiWorld.Pump(world, () => list.ItemCount == 1 && (list.GetItemByDataIndex(0) as SocialItem)?.ItemVO?.Name == "Alicia", 400);
				await Tap(world, ((SocialItem)list.GetItemByDataIndex(0)).AssetAddBtn);
				social = await SocialTab(world, root, SocialCategory.Friend);
				// Her row there is a friend's now, not her request's.
				await UiWorld.Pump(world, () => list.ItemCount == 1 && (list.GetItemByDataIndex(0) as SocialItem)?.ItemVO is FriendVO, 400, true);
				Assert.Equal("Alicia", Assert.IsType<FriendVO>(((SocialItem)list.GetItemByDataIndex(0)).ItemVO).Name);
				await Leave(world, profile, root);

				(world, profile, root) = await LogIn(online, "alice", null);
				social = await SocialTab(world, root, SocialCategory.Friend);
				list = Field<ScrollableListBase>(social, "list_socialItems");
				await UiWorld.Pump(world, () => list.ItemCount == 1 && (list.GetItemByDataIndex(0) as SocialItem)?.ItemVO?.Name == "Robert", 400);
				Assert.Equal("Robert", ((SocialItem)list.GetItemByDataIndex(0)).ItemVO?.Name);

				// His portrait opens his card.
				await Tap(world, Field<InteractiveObject>(list.GetItemByDataIndex(0), "mc_portrait"));
				await UiWorld.Pump(world, () => root.MenuStack.Top is PlayerProfilePopUp || root.GetControl<GenericAlert>().CurrentGenericAlert != null, 400);
				var card = Assert.IsType<PlayerProfilePopUp>(root.MenuStack.Top);
				Assert.Equal("Robert", Field<TextBase>(card, "tf_playerName").Text);
				UiWorld.TakeOff(root);
			}
			finally
			{
				BlankDesign();
			}
		}
	}
}
