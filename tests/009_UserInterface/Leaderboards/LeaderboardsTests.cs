using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.Social;
using UserInterface.Menus.Leaderboards.Controls;
using Xunit;
using static Tests.UserInterface.Guild.GuildScreensTests;

namespace Tests.UserInterface.Leaderboards
{
	public class LeaderboardsTests
	{
		static T Field<T>(object menu, string name) => (T)menu.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

		// The hub's rankings tab opens the game's first leaderboard of the design, ranked as the online
		// server holds its scores, the player's own row marked, a rival's with its name and level; a row's tap shows its player.
		[Fact]
		public async Task TheLeaderboardListsThePlayersScoreAmongTheOthers()
		{
			using var online = new OnlineServer.Server().Start();
			var design = new Database("Design/Leaderboards.xlsx");
			design.AddTable("Leaderboards", new[] { "LeaderboardId", "TabStringId", "TitleStringId" }, new[] { new object[] { "hero_levels", "menu.lb_tab_levels", "menu.lb_title_levels" } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				var other = await new Federation("test-client", online.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost)
					.OpenSession(new Credential(CredentialType.anonymous, "rival"), "secret", "device", null, null, CancellationToken.None);
				// The rival's entry as the game posts it: its player's name and level in the custom data.
				await other.GetService<LeaderboardService>().GetLeaderboard("hero_levels").PostScore(30, "Rival", new CustomProperties { { "_name", "Rival" }, { "_level", "7" } }, ct: CancellationToken.None);
				await profile.Session.GetService<LeaderboardService>().GetLeaderboard("hero_levels").PostScore(12, profile.PlayerName, ct: CancellationToken.None);
				RootMeta root = await Hub(world);
				var rankings = (InteractiveObject)Field<ListBase>(root.MenuStack.Top, "list_tabs").GetItemByDataIndex(3);
				Assert.True(rankings.CanTouchable());
				await Tap(world, rankings);
				var screen = Assert.IsType<global::UserInterface.Menus.Leaderboards.Leaderboards>(root.MenuStack.Top);
				var ranks = Field<ScrollableListBase>(screen, "list_ranks");
				await UiWorld.Pump(world, () => (ranks.GetItemByDataIndex(1) as RankItem)?.ItemVO != null);
				Assert.Equal(2, ranks.ItemCount);
				var mine = (RankItem)ranks.GetItemByDataIndex(1);
				Assert.Equal((2, 12), (mine.ItemVO.Rank, mine.ItemVO.Score));
				Assert.True(mine.IsPlayer);
				var rival = (RankItem)ranks.GetItemByDataIndex(0);
				Assert.False(rival.IsPlayer);
				Assert.Equal(("Rival", 7), (rival.ItemVO.Name, rival.ItemVO.Level));

				// A tap on a row shows that player's profile.
				// (on the world's frames, as the engine's main loop gives a touch: the card's fetch goes on there)
				Assert.True(mine.CanTouchable());
				using (world.Context.Scope())
					mine.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				await UiWorld.Pump(world, () => root.MenuStack.Top is PlayerProfilePopUp);
				Assert.IsType<PlayerProfilePopUp>(root.MenuStack.Top);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Leaderboards.xlsx");
			}
		}

		// The player's own card, from her row of the rankings, edited to a new name: the card shows it, and so does her
		// card when her row is tapped again.
		[Fact]
		public async Task AChangedNameShowsOnThePlayersCard()
		{
			using var online = new OnlineServer.Server().Start();
			var design = new Database("Design/Leaderboards.xlsx");
			design.AddTable("Leaderboards", new[] { "LeaderboardId", "TabStringId", "TitleStringId" }, new[] { new object[] { "hero_levels", "menu.lb_tab_levels", "menu.lb_title_levels" } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				await profile.Session.GetService<LeaderboardService>().GetLeaderboard("hero_levels").PostScore(12, profile.PlayerName, ct: CancellationToken.None);
				RootMeta root = await Hub(world);
				await HubTab(world, root, 3);
				var ranks = Field<ScrollableListBase>(root.MenuStack.Top, "list_ranks");
				await UiWorld.Pump(world, () => (ranks.GetItemByDataIndex(0) as RankItem)?.ItemVO != null);
				async Task<PlayerProfilePopUp> MyCard()
				{
					using (world.Context.Scope())
						((RankItem)ranks.GetItemByDataIndex(0)).DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
					await UiWorld.Pump(world, () => root.MenuStack.Top is PlayerProfilePopUp);
					return Assert.IsType<PlayerProfilePopUp>(root.MenuStack.Top);
				}
				var card = await MyCard();
				Assert.NotEqual("Ranger42", Field<TextBase>(card, "tf_playerName").Text);
				await Tap(world, Field<InteractiveObject>(card, "btn_edit"));
				var rename = Assert.IsType<global::UserInterface.Menus.Shop.ChangeName>(root.MenuStack.Top);
				Field<TextBase>(rename, "tf_input").Text = "Ranger42";
				await Tap(world, Field<InteractiveObject>(rename, "btn_confirm"));
				await UiWorld.Pump(world, () => root.MenuStack.Top == card, 400, true);
				Assert.Same(card, root.MenuStack.Top);
				Assert.Equal("Ranger42", Field<TextBase>(card, "tf_playerName").Text);

				await Tap(world, Field<InteractiveObject>(card, "btn_close"));
				Assert.Equal("Ranger42", Field<TextBase>(await MyCard(), "tf_playerName").Text);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Leaderboards.xlsx");
			}
		}
	}
}
