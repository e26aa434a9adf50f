using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Guild;
using UserInterface.Menus.Guild.Controls;
using UserInterface.Menus.HUD;
using Xunit;

namespace Tests.UserInterface.Guild
{
	public class GuildScreensTests
	{
		static T Field<T>(object menu, string name) => (T)menu.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

		static void Tap(InteractiveObject button) => button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		/// <summary>
		/// A player's touch as the engine's main loop gives it: once the buttons take touches again,
		/// on the world's frames (what the touch starts goes on there).
		/// </summary>
		internal static async Task Tap(World world, object target)
		{
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled, 400);
			using (world.Context.Scope())
				((InteractiveObject)target).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
		}

		/// <summary>
		/// The metagame's root, which opens on its hub.
		/// </summary>
		internal static Task<RootMeta> Hub(World world) => UiWorld.Root<RootMeta>(world);

		// The hub's tab (news, inbox, friends, rankings, guild).
		internal static Task HubTab(World world, RootMeta root, int tab) => Tap(world, Field<ListBase>(root.MenuStack.GetMenuByType(typeof(SocialHub)), "list_tabs").GetItemByDataIndex(tab));

		internal static bool IsGuildInfo(object menu) => menu?.GetType().Name == "GuildInfo";

		/// <summary>
		/// The clan sheet's rows that the guild screens read: the guild's size, ranks (leaders and
		/// officers edit the guild and register it for the guild war), the check-in steps of a guild of 30, and two levels of stats
		/// (the second adds a stat type).
		/// </summary>
		internal static Database ClanDesign()
		{
			var clan = new Database("Design/Clan.xlsx");
			clan.AddTable("ClanGeneralInfo", new[] { "Index", "Members.Max", "Kick.CooldownHours" }, new[] { new object[] { "Default", 30, 24 } });
			clan.AddTable("ClanMembersRight", new[] { "Index", "Rank", "Amount.Max", "Right.EditClan", "Right.GuildwarRegistration" }, new[] { new object[] { 1, "Leader", 1, "YES", "YES" }, new object[] { 2, "Officer", 5, "YES", "YES" }, new object[] { 3, "Member", 30, "NO", "NO" } });
			clan.AddTable("ClanCheckIn", new[] { "ClanSize", "CheckInTable" }, new[] { new object[] { 30, "ClanCheckIn30" } });
			clan.AddTable("ClanCheckIn30", new[] { "Step", "Rewards" }, new[] { new object[] { 1, "" }, new object[] { 5, "" }, new object[] { 10, "" }, new object[] { 20, "" } });
			clan.AddTable("GuildStats", new[] { "Level", "LevelIncreaseCost", "StatsListId" }, new[] { new object[] { 1, 100, "GuildStats1" }, new object[] { 2, 200, "GuildStats2" } });
			clan.AddTable("GuildStats1", new[] { "Type", "Flat", "Percent" }, new[] { new object[] { "Attack", 5f, 0f } });
			clan.AddTable("GuildStats2", new[] { "Type", "Flat", "Percent" }, new[] { new object[] { "Defense", 0f, 5f } });
			return clan;
		}

		/// <summary>
		/// Creates a guild from the hub's guild tab as a player without one does, and answers the
		/// guild's screen that the creation opens.
		/// </summary>
		internal static async Task<MenuBase> CreateGuild(World world, RootMeta root, string name)
		{
			await HubTab(world, root, 4);
			await Tap(world, Field<InteractiveObject>(Assert.IsType<global::UserInterface.Menus.Guild.Guild>(root.MenuStack.Top), "btn_create"));
			var creation = Assert.IsType<CreateGuild>(root.MenuStack.Top);
			Field<TextBase>(creation, "tf_name").Text = name;
			await Tap(world, Field<InteractiveObject>(creation, "btn_create"));
			await UiWorld.Pump(world, () => IsGuildInfo(root.MenuStack.Top), 400);
			Assert.True(IsGuildInfo(root.MenuStack.Top), "the created guild's screen");
			return (MenuBase)root.MenuStack.Top;
		}

		/// <summary>
		/// Joins a guild from the hub's guild tab as a player without one does: the search by part
		/// of its name finds it alone, its join button asks, the confirm opens the guild's screen.
		/// </summary>
		internal static async Task<MenuBase> JoinGuild(World world, RootMeta root, string search, string name)
		{
			await HubTab(world, root, 4);
			await Tap(world, Field<InteractiveObject>(root.MenuStack.Top, "btn_join"));
			var join = Assert.IsType<JoinGuild>(root.MenuStack.Top);
			Field<TextBase>(join, "tf_input").Text = search;
			await Tap(world, Field<InteractiveObject>(join, "btn_search"));
			var guilds = Field<ScrollableListBase>(join, "list_guildItems");
			var info = Field<GuildSearchInfo>(join, "mc_guildInfo");
			await UiWorld.Pump(world, () => info.Data?.Name == name, 400);
			Assert.Equal(1, guilds.ItemCount);
			await Tap(world, info.JoinButton);
			await UiWorld.Pump(world, () => root.GetControl<GenericAlert>().CurrentGenericAlert?.MessageStrID == "guild.join_guild_confirmation", 400);
			await Tap(world, root.GetControl<GenericAlert>().ButtonConfirm);
			Assert.True(IsGuildInfo(root.MenuStack.Top), "the joined guild's screen");
			return (MenuBase)root.MenuStack.Top;
		}

		// A blank name is not searched for: the search of the guilds to join (from the hub's guild
		// tab) is offered only for a name that is not blank.
		[Fact]
		public async Task ABlankGuildNameIsNotSearched()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, _) = await UiWorld.Create(online);
			RootMeta root = await Hub(world);
			await HubTab(world, root, 4);
			await Tap(world, Field<InteractiveObject>(root.MenuStack.Top, "btn_join"));
			var join = Assert.IsType<JoinGuild>(root.MenuStack.Top);
			var search = Field<InteractiveObject>(join, "btn_search");
			Field<TextBase>(join, "tf_input").Text = "  ";
			Assert.False(search.MouseEnabled);
			Field<TextBase>(join, "tf_input").Text = "Wolves";
			Assert.True(search.MouseEnabled);
			UiWorld.TakeOff(root);
		}

		// The guild advert (nothing in the game opens it: pushed bare) shows the hints and the reward
		// of the design's 'AdsGuild' row beside its champion, and its join button opens the guilds to join.
		[Fact]
		public async Task TheGuildAdvertShowsTheDesignsRewardAndOpensTheGuildsToJoin()
		{
			using var online = new OnlineServer.Server().Start();
			var design = Database.GetDatabase("Design/SocialHUB.xlsx") ?? new Database("Design/SocialHUB.xlsx");
			design.AddTable("AdsGuild", new[] { "Description[0]", "Description[1]", "Reward", "Amount" }, new[] { new object[] { "guild.ad_hint_reward", "guild.ad_hint_chat", "Hard", 50 } });
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element" }, new[] { new object[] { "cowboy_fire_awk", "cowboy", "Fire" } });
			try
			{
				var (world, _) = await UiWorld.Create(online);
				RootMeta root = await UiWorld.Root<RootMeta>(world);
				root.MenuStack.Push(typeof(GuildAdsPopUp));
				var ad = Assert.IsType<GuildAdsPopUp>(root.MenuStack.Top);
				Assert.Equal(2, Field<ScrollableListBase>(ad, "list_hints").ItemCount);
				Assert.Equal("50", Field<global::UserInterface.Controls.Rewards.RewardPortrait>(ad, "mc_rewardPortrait").AmountTextField.Text);
				Assert.Equal("champions.name_cowboy_fire", Field<global::UserInterface.Controls.Rewards.RewardPortrait>(ad, "mc_championPortrait").AmountTextField.StringID);

				Tap(Field<InteractiveObject>(ad, "btn_joinGuild"));
				Assert.IsType<JoinGuild>(root.MenuStack.Top);
				root.Stage.RemoveChild(root);
			}
			finally
			{
				design.AddTable("AdsGuild", new[] { "Id" }, new object[0][]);
				new Database("Design/Champions.xlsx");
			}
		}
	
		// A player makes a guild from the hub's guild tab (a blank name refused first); another
		// player finds it from the same tab by part of its name and joins it: both are its members,
		// and its stats (its next level adds a stat type) show.
		[Fact]
		public async Task APlayerFindsAnotherPlayersGuildByItsNameAndJoinsIt()
		{
			using var online = new OnlineServer.Server().Start();
			ClanDesign();
			try
			{
				var (world, _) = await UiWorld.Create(online, "alice");
				RootMeta root = await Hub(world);
				await HubTab(world, root, 4);
				await Tap(world, Field<InteractiveObject>(root.MenuStack.Top, "btn_create"));
				var creation = Assert.IsType<CreateGuild>(root.MenuStack.Top);
				await Tap(world, Field<InteractiveObject>(creation, "btn_create"));
				Assert.Equal("guild.create_guild_empty_name", root.GetControl<GenericAlert>().CurrentGenericAlert.MessageStrID);
				Assert.Same(creation, root.MenuStack.Top);
				UiWorld.TakeOff(root);
				root = await Hub(world);
				await CreateGuild(world, root, "Wolves");
				UiWorld.TakeOff(root);

				(world, _) = await UiWorld.Create(online, "bob");
				root = await Hub(world);
				var guild = await JoinGuild(world, root, "olve", "Wolves");
				await UiWorld.Pump(world, () => false, 10);
				Assert.Equal(2, Field<GuildMembersTab>(guild, "mc_guildMembers").List_members.ItemCount);
				// The next level's stats: the attack it keeps, and the defense it adds, shown as a bonus.
				var upgraded = Field<GuildInfoTabStats>(guild, "mc_statsTab").GuildUpgradedStatList;
				Assert.Equal((false, true), (((GuildStatItem)upgraded.GetItemByDataIndex(0)).HasBonus, ((GuildStatItem)upgraded.GetItemByDataIndex(1)).HasBonus));
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Clan.xlsx");
			}
		}

		// The guild's leader changes its message from its home tab's edit button; once the pop-up
		// saved it, the home tab shows the new message.
		[Fact]
		public async Task TheGuildsNewMessageShowsOnItsHomeTabOnceSaved()
		{
			using var online = new OnlineServer.Server().Start();
			ClanDesign();
			try
			{
				var (world, _) = await UiWorld.Create(online, "leader");
				RootMeta root = await Hub(world);
				var guild = await CreateGuild(world, root, "Ravens");
				var home = Field<GuildInfoTabMain>(guild, "mc_mainTab");
				await Tap(world, home.EditMessageButton);
				var popup = Assert.IsType<ChangeMessagePopup>(root.MenuStack.Top);
				Field<TextBase>(popup, "tf_message").Text = "Hunt at dawn";
				await Tap(world, Field<InteractiveObject>(popup, "btn_confirm"));
				await UiWorld.Pump(world, () => root.MenuStack.Top == guild, 400);
				Assert.Equal("Hunt at dawn", Field<TextBase>(home, "tf_message").Text);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Clan.xlsx");
			}
		}

		// The guild's leader, whose rank has the upgrade right, upgrades from the stats tab with an empty bank: the
		// not-enough-currency pop-up shows the cost, and the guild keeps its level.
		[Fact]
		public async Task AGuildUpgradeWithoutEnoughBankShowsTheNotEnoughCurrencyPopUp()
		{
			using var online = new OnlineServer.Server().Start();
			ClanDesign().AddTable("ClanMembersRight", new[] { "Index", "Rank", "Amount.Max", "Right.EditClan", "Right.UpgradeClanLevel" },
				new[] { new object[] { 1, "Leader", 1, "YES", "YES" }, new object[] { 2, "Officer", 5, "YES", "YES" }, new object[] { 3, "Member", 30, "NO", "NO" } });
			try
			{
				var (world, _) = await UiWorld.Create(online, "leader");
				RootMeta root = await Hub(world);
				var guild = await CreateGuild(world, root, "Hawks");
				await Finger.Tap(world, Field<ScrollableListBase>(guild, "list_tabs").GetItemByDataIndex(2));
				var stats = Field<GuildInfoTabStats>(guild, "mc_statsTab");
				Assert.True(stats.Visible);
				await Tap(world, stats.UpgradeButton);
				await UiWorld.Pump(world, () => root.LayerPopUps.GetChildByName("mc_popUp") != null || root.GetControl<GenericAlert>().CurrentGenericAlert != null, 400);
				Assert.Null(root.GetControl<GenericAlert>().CurrentGenericAlert?.MessageStrID);
				Assert.IsType<global::UserInterface.Controls.CommonMisc.NotEnoughCurrencyPopUp>(root.LayerPopUps.GetChildByName("mc_popUp"));
				Assert.Equal("1", Field<TextBase>(stats, "tf_level").Text);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Clan.xlsx");
			}
		}
	}
}
