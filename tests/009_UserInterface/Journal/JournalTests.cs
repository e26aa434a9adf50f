using System.Reflection;
using System.Threading.Tasks;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine;
using UserInterface;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Tower;
using UserInterface.Menus.Quest.Controls;
using UserInterface.Controls.Rewards;
using Game;
using UserInterface.Menus.Challenge.Controls;
using Xunit;
using Guilds = Tests.UserInterface.Guild.GuildScreensTests;

namespace Tests.UserInterface.Journal
{
	public class JournalTests
	{
		static T Field<T>(object screen, string name) => (T)screen.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);

		static void Tap(object screen, string name) => Field<InteractiveObject>(screen, name).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		/// <summary>
		/// The player's way into the journal: the hub's roadmap button opens the roadmap, whose journal
		/// navigation's tab (missions, dailies, roadmap, achievements, guide) opens that tab's screen.
		/// </summary>
		internal static async Task<(RootMeta root, object screen)> Journal(World world, JournalTab tab)
		{
			RootMeta root = await Guilds.Hub(world);
			var guidance = (DisplayObjectContainer)root.MenuStack.Top.GetChildByName("mc_guidanceHolder");
			await Guilds.Tap(world, ((SocialHubRoadmapButton)guidance.GetChildByName("btn_roadmap")).RoadmapButton);
			Assert.IsType<Roadmap>(root.MenuStack.Top);
			if (tab != JournalTab.Roadmap)
			{
				var item = (InteractiveObject)Field<ScrollableListBase>(root.GetControl<JournalNavigation>(), "list_tabs").GetItemByDataIndex((int)tab);
				await UiWorld.Pump(world, () => item.CanTouchable() && !global::UserInterface.Components.ButtonBase.IsSpamDisabled, 400);
				using (world.Context.Scope())
					item.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_TAP, true, true));
			}
			return (root, root.MenuStack.Top);
		}

		// The hub's engagement pop-up, pushed with the live-op's image data (the hub pushes it on an analytics engagement's
		// image, which only a debug tweak asks for, and the analytics stand-in answers none): without a shop in its
		// redirection it shows no button (the hidden one takes no tap) and a tap on its image goes where it points; an offer's
		// redirection naming no shop item offers the go button, which leads to the shop instead.
		[Fact]
		public async Task TheEngagementPopUpsImageLeadsToItsRedirectionAndAnUnknownOfferToTheShop()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootMeta>(world);

			var engagement = typeof(EngagementImageData).Assembly.GetType("UserInterface.Menus.ActivityJournal.EngagementPopup");
			root.MenuStack.Push(engagement, new EngagementImageData { Width = 800, Height = 600, Redirection = "goto:menu_tower" });
			var popUp = root.MenuStack.Top;
			Assert.IsType(engagement, popUp);
			Assert.Same(root.LayerPopUps, popUp.Parent);
			Assert.False(Field<DisplayObject>(popUp, "btn_go").Visible);
			Assert.False(Field<DisplayObject>(popUp, "btn_purchase").Visible);
			Tap(popUp, "btn_go");    // hidden: it takes no touch
			Assert.Same(popUp, root.MenuStack.Top);
			Tap(popUp, "mc_background");
			Assert.IsType<Tower>(root.MenuStack.Top);

			root.MenuStack.Push(engagement, new EngagementImageData { Width = 800, Height = 600, Redirection = "goto:iap:no_such_offer_01" });
			var offer = root.MenuStack.Top;
			Assert.True(Field<DisplayObject>(offer, "btn_go").Visible);
			Assert.False(Field<DisplayObject>(offer, "btn_purchase").Visible);
			Tap(offer, "btn_go");
			Assert.StartsWith("UserInterface.Menus.Shop", root.MenuStack.Top.GetType().FullName);
			UiWorld.TakeOff(root);
		}

		// The journal's today screen shows the news tab, and a tab per login calendar the player is
		// registered to: one the design lists but the player is not in gets none.
		[Fact]
		public async Task TheJournalsTodayShowsTheNewsAndNoCalendarThePlayerIsNotIn()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/CalendarRewards.xlsx").AddTable("CalendarList", new[] { "CalendarID", "Type", "Duration" }, new[] { new object[] { "weekly", "Weekly", 7 } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				var root = await Guilds.Hub(world);
				Assert.Equal(1, root.GetBridge<PlayerProfileBridge>().GetCalendarCount(ignoreStatus: true));

				await Guilds.HubTab(world, root, 0);
				var today = Assert.IsType<JournalToday>(root.MenuStack.Top);
				Assert.Equal(1, Field<ScrollableListBase>(today, "list_tabs").ItemCount);
				Assert.True(Field<DisplayObject>(today, "list_news").Visible);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/CalendarRewards.xlsx");
			}
		}

		// The journal's today screen, from the hub's journal tab, closes on its close button and on the device's back key:
		// the hub is on top again, and there the key asks whether to leave the game.
		[Fact]
		public async Task TheJournalsTodayClosesOnItsButtonAndOnTheBackKey()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var root = await Guilds.Hub(world);
			var hub = root.MenuStack.Top;

			await Guilds.HubTab(world, root, 0);
			var today = Assert.IsType<JournalToday>(root.MenuStack.Top);
			await Guilds.Tap(world, Field<InteractiveObject>(today, "btn_close"));
			Assert.Same(hub, root.MenuStack.Top);

			await Guilds.HubTab(world, root, 0);
			Assert.IsType<JournalToday>(root.MenuStack.Top);
			await UiWorld.Pump(world, () => root.GetControl<global::UserInterface.Controls.Throbber.Throbber>()?.Shown != true, 400);    // the back key waits for the hub's throbber
			var keyboard = new Keyboard();
			InputManager.ConnectDevice(keyboard);
			try
			{
				await UiWorld.BackKey(world, keyboard);
				Assert.Same(hub, root.MenuStack.Top);
				await UiWorld.BackKey(world, keyboard);
				Assert.Equal("android.EXIT_CONFIRMATION_AND", root.GetControl<global::UserInterface.Controls.GenericAlert.GenericAlert>().CurrentGenericAlert?.TitleStrID);
			}
			finally
			{
				InputManager.DisconnectDevice(keyboard);
			}
			UiWorld.TakeOff(root);
		}

		// The journal's guide lists the guide's topics and opens on the first one, with its tabs
		// in the guide sheet's order, its first tab's paragraphs shown.
		[Fact]
		public async Task TheJournalsGuideOpensOnItsFirstTopicWithItsTabs()
		{
			using var online = new OnlineServer.Server().Start();
			var guide = new Database("Design/player_guide.xlsx");
			guide.AddTable("GuideTopics", new[] { "Id", "Enabled", "TopicTitleString", "TabList" }, new[] { new object[] { "basics", true, "guide.basics", "b,a" }, new object[] { "pvp", true, "guide.pvp", "a" } });
			guide.AddTable("GuideTabs", new[] { "Id", "TabTitleString", "Paragraphs" }, new[] { new object[] { "a", "guide.a", "guide.a_1,guide.a_2" }, new object[] { "b", "guide.b", "guide.b_1" } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				var (root, shown) = await Journal(world, JournalTab.Guide);
				var screen = Assert.IsType<JournalGuide>(shown);
				Assert.Equal(2, screen.ListTopics.ItemCount);
				Assert.Equal("basics", screen.CurrentTopic.Id);
				Assert.Equal(new[] { "a", "b" }, System.Linq.Enumerable.Select(screen.CurrentTopic.Tabs, x => x.Id));
				Assert.Equal(2, Field<ScrollableListBase>(screen, "list_hints").ItemCount);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/player_guide.xlsx");
			}
		}

		// A guide tab with no paragraphs (an empty cell in the guide sheet) opens with an empty hint
		// list.
		[Fact]
		public async Task TheJournalsGuideOpensOnATabWithoutParagraphs()
		{
			using var online = new OnlineServer.Server().Start();
			var guide = new Database("Design/player_guide.xlsx");
			guide.AddTable("GuideTopics", new[] { "Id", "Enabled", "TopicTitleString", "TabList" }, new[] { new object[] { "basics", true, "guide.basics", "a" } });
			guide.AddTable("GuideTabs", new[] { "Id", "TabTitleString", "Paragraphs" }, new[] { new object[] { "a", "guide.a", null } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				var (root, shown) = await Journal(world, JournalTab.Guide);
				var screen = Assert.IsType<JournalGuide>(shown);
				Assert.Equal("a", screen.CurrentTab.Id);
				Assert.Equal(0, Field<ScrollableListBase>(screen, "list_hints").ItemCount);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/player_guide.xlsx");
			}
		}

		// The achievements' design sheet as the game reads it: a daily that counts a generic action,
		// the dailies' "complete all", their matchers as typed rows, and the daily's reward.
		static void QuestSheet()
		{
			var design = new Database("Design/Achievements.xlsx");
			design.AddTable("Achievements", new[] { "Id", "RequiredAmount", "NextTaskId" }, new[] { new object[] { "achi_win_01", 5u, "achi_win_02" }, new object[] { "achi_win_02", 10u, "" } });
			design.AddTable("Dailies", new[] { "Id", "StringIdDesc", "RequiredAmount", "Matcher", "Rewards" }, new[]
			{
				new object[] { "daily_friend", "quest.daily_friend", 1u, "#Matchers&daily_friend", "#DailyFriendRewards" },
				new object[] { "daily_all", "quest.daily_all", 1u, "#Matchers&daily_all", null },
			});
			design.AddTable("Matchers", new[] { "__id__", "__type__", "String" }, new[] { new object[] { "daily_friend", "GenericAchievement", "ADD_FRIEND" }, new object[] { "daily_all", "CompleteAllAchievement", null } });
			design.AddTable("DailyFriendRewards", new[] { "Id", "Amount" }, new[] { new object[] { "Soft", 50 } });
			design.AddTable("Challenges", new[] { "Id", "StringIdDesc", "RequiredAmount", "Matcher", "Rewards" }, new[]
			{
				new object[] { "challenge_01", "challenge.friend", 1u, "#ChallengeMatchers&challenge_friend", "#DailyFriendRewards" },
				new object[] { "challenge_02", "challenge.pin", 1u, "#ChallengeMatchers&challenge_pin", "#DailyFriendRewards" },
			});
			design.AddTable("ChallengeMatchers", new[] { "__id__", "__type__", "String" }, new[] { new object[] { "challenge_friend", "GenericAchievement", "ADD_FRIEND" }, new object[] { "challenge_pin", "GenericAchievement", "PIN_FRIEND" } });
		}

		// The daily quests list the player's daily, done once the player adds a friend, apart from
		// the "complete all" row; its claim gives the reward and shows it, and the row is claimed.
		[Fact]
		public async Task TheDailyQuestsListThePlayersDoneDailyAndItsClaimGivesItsReward()
		{
			using var online = new OnlineServer.Server().Start();
			QuestSheet();
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				await UiWorld.Pump(world, () => false, 1);    // the matchers take their quests at the next frame
				profile.InvokeGenericAchievement("ADD_FRIEND");
				Assert.True(profile.AchievementSection.Dailies["daily_friend"].Completed);
				var (root, shown) = await Journal(world, JournalTab.Dailies);
				var dailies = Assert.IsType<DailyQuests>(shown);
				var list = Field<ScrollableListBase>(dailies, "list_quests");
				Assert.Equal(1, list.ItemCount);
				var quest = (QuestItem)list.GetItemByDataIndex(0);
				Assert.Equal("daily_friend", quest.ItemVO.Id);
				Assert.Equal("daily_all", Field<QuestItem>(dailies, "item_completeAll").ItemVO.Id);
				int soft = profile.GetCurrencyAmount("Soft");
				await Guilds.Tap(world, Field<InteractiveObject>(quest, "btn_claim"));
				await UiWorld.Pump(world, () => root.MenuStack.Top is Rewards);
				Assert.Equal(soft + 50, profile.GetCurrencyAmount("Soft"));
				Assert.True(profile.AchievementSection.Dailies["daily_friend"].Claimed);
				quest = (QuestItem)list.GetItemByDataIndex(0);
				Assert.True(quest.ItemVO.IsClaimed);    // read again: claimed, no claim button any more
				Assert.False(Field<DisplayObject>(quest, "btn_claim").Visible);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Achievements.xlsx");
			}
		}

		// The achievements list the first of a chain of achievements only, the next one waiting
		// for its claim; the quest screen (nothing in the game opens it: pushed bare) opens on the dailies' tab and its
		// second tab, tapped, lists them.
		[Fact]
		public async Task TheAchievementsListTheFirstOfAChainAndTheQuestScreensTabsShowEachCategory()
		{
			using var online = new OnlineServer.Server().Start();
			QuestSheet();
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				var (root, shown) = await Journal(world, JournalTab.Achievements);
				var list = Field<ScrollableListBase>(Assert.IsType<Achievements>(shown), "list_quests");
				Assert.Equal(1, list.ItemCount);
				Assert.Equal("achi_win_01", ((QuestItem)list.GetItemByDataIndex(0)).ItemVO.Id);

				root.MenuStack.Push(typeof(global::UserInterface.Menus.Quest.Quest), null);
				var quest = Assert.IsType<global::UserInterface.Menus.Quest.Quest>(root.MenuStack.Top);
				list = Field<ScrollableListBase>(quest, "list_quests");
				Assert.Equal("daily_friend", ((QuestItem)list.GetItemByDataIndex(0)).ItemVO.Id);
				await Finger.Tap(world, quest.ListTabs.GetItemByDataIndex(1));
				Assert.Equal("achi_win_01", ((QuestItem)list.GetItemByDataIndex(0)).ItemVO.Id);
				Assert.False(Field<QuestItem>(quest, "item_completeAll").Visible);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Achievements.xlsx");
			}
		}

		// The challenges screen shows a card per design challenge with the player's progress: the
		// one done (by adding a friend) to claim, whose claim gives its reward, the next one ready.
		[Fact]
		public async Task TheChallengesShowTheDoneOneToClaimAndTheNextReady()
		{
			using var online = new OnlineServer.Server().Start();
			QuestSheet();
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				await UiWorld.Pump(world, () => false, 1);
				profile.InvokeGenericAchievement("ADD_FRIEND");
				var root = await Guilds.Hub(world);

				await Guilds.Tap(world, root.MenuStack.Top.GetChildByName("btn_mission"));
				var list = Field<ScrollableListBase>(Assert.IsType<global::UserInterface.Menus.Challenge.Challenge>(root.MenuStack.Top), "list_challenges");
				Assert.Equal(2, list.ItemCount);
				var done = (ChallengeItem)list.GetItemByDataIndex(0);
				var next = (ChallengeItem)list.GetItemByDataIndex(1);
				Assert.True(done.ButtonClaim.Visible);
				Assert.False(done.ButtonStart.Visible);
				Assert.True(next.ButtonStart.Visible);

				int soft = profile.GetCurrencyAmount("Soft");
				await Guilds.Tap(world, done.ButtonClaim);
				await UiWorld.Pump(world, () => done.ItemVO.IsClaimed);
				Assert.Equal(soft + 50, profile.GetCurrencyAmount("Soft"));
				Assert.False(done.ButtonClaim.Visible);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Achievements.xlsx");
			}
		}

		// The roadmap shows a tab per design roadmap and a card per milestone of the selected
		// one; a milestone's card opens its goals' pop-up, with the player's current goal to start.
		[Fact]
		public async Task TheRoadmapShowsTheMilestonesOfItsPhaseAndAMilestoneOpensItsGoals()
		{
			using var online = new OnlineServer.Server().Start();
			var design = new Database("Design/Achievements.xlsx");
			design.AddTable("RoadmapTab", new[] { "Id", "Enabled", "StringIdTitle", "ImgPath", "MilestoneTabs" }, new[] { new object[] { "road_1", true, "roadmap.road_1", "roadmap/road_1.png", "ms_1,ms_2" } });
			design.AddTable("MilestoneTab", new[] { "Id", "StringIdTitle", "ImgPath", "Goals" }, new[] { new object[] { "ms_1", "roadmap.ms_1", "roadmap/ms_1.png", "goal_1" }, new object[] { "ms_2", "roadmap.ms_2", "roadmap/ms_2.png", "goal_1" } });
			design.AddTable("Goals", new[] { "Id", "StringIdDesc", "RequiredAmount" }, new[] { new object[] { "goal_1", "goal.one", 1u } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				Assert.True(profile.AchievementSection.Goals.ContainsKey("goal_1"));    // the design goal is the player's
				var (root, shown) = await Journal(world, JournalTab.Roadmap);
				var roadmap = Assert.IsType<Roadmap>(shown);
				Assert.Equal(1, Field<ScrollableListBase>(roadmap, "list_phases").ItemCount);
				var milestones = Field<ScrollableListBase>(roadmap, "list_milestones");
				Assert.Equal(2, milestones.ItemCount);
				var second = milestones.GetItemByDataIndex(1);
				Assert.Equal("roadmap.ms_2", Field<TextBase>(second, "tf_title").StringID);
				await Guilds.Tap(world, second);
				var goals = Assert.IsType<RoadmapGoalPopUp>(root.MenuStack.Top);
				Assert.Equal("roadmap.ms_2", Field<TextBase>(goals, "tf_title").StringID);
				var goal = (global::UserInterface.Menus.Challenge.Controls.ChallengeItem)Field<ScrollableListBase>(goals, "list_goals").GetItemByDataIndex(0);
				Assert.Equal("goal_1", goal.ItemVO.Id);
				Assert.True(goal.ButtonStart.Visible);    // the player's current goal, not done yet
				await Guilds.Tap(world, Field<InteractiveObject>(goals, "btn_close"));
				Assert.Same(roadmap, root.MenuStack.Top);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Achievements.xlsx");
			}
		}
	}
}
