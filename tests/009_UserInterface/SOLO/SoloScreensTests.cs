using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.Gameplay;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.BossDungeon.Controls;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.SOLO.Adventure.Controls;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Menus.TeamSelection;
using UserInterface.Menus.SOLO;
using Xunit;

namespace Tests.UserInterface.SOLO
{
	public class SoloScreensTests
	{
		static T Field<T>(object menu, string name) => (T)menu.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);

		static void Tap(InteractiveObject button) => button.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));

		// The adventure's first mission (its team of three at the normal difficulty), as the game's design gives it.
		static void FirstMission(World world)
		{
			var level = new LevelData { LevelType = LevelType.Mission, Scenario = "1", Mission = "1" };
			level.Difficulties.Add(new LevelDifficultyData { Level = Difficulty.Normal, Capacity = 3, EnergyId = "Energy", EnergyQty = 5 });
			world.GetGlobalComponent<MissionComponent>().Levels[LevelType.Mission] = new List<LevelData> { level };
			GameplayBridge.Difficulty = Difficulty.Normal;
			GameplayBridge.ScenarioID = GameplayBridge.MissionID = "unassigned";
		}

		static async Task TapWhenReady(World world, InteractiveObject button)
		{
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);    // a touch holds the buttons a moment
			Tap(button);
		}

		/// <summary>
		/// The hub on the menus' level (with its room), which the root opens, then the player's taps on the named
		/// buttons, each on the screen the one before opened.
		/// </summary>
		internal static async Task<RootMeta> FromHub(World world, params string[] buttons)
		{
			world.Root.AddGameObject("SocialHub").AddComponent<SocialHUBRoomComponent>();
			RootMeta root = await UiWorld.Root<RootMeta>(world);
			foreach (string button in buttons)
				await TapWhenReady(world, (InteractiveObject)root.MenuStack.Top.GetChildByName(button));
			return root;
		}

		// The engine's prefabs are not in this build (the champions' stats character); the texts that the
		// anti-bot check's question reads, as the game's string tables give them.
		internal static void CaptchaTexts(World world)
		{
			world.GetGameDatabase().BaseCharacterTemplate = null;
			world.Localization.LoadTable("events", new Newtonsoft.Json.Linq.JObject { ["captcha_body"] = "Pick each {element} champion of an {parity} level", ["captcha_even"] = "even", ["captcha_odd"] = "odd" });
			world.Localization.LoadTable("menu", new Newtonsoft.Json.Linq.JObject { ["common_element_fire"] = "Fire", ["common_element_water"] = "Water" });
		}

		// The anti-bot check a battle asks for: the player reads its question, picks the champions it asks
		// for and submits.
		internal static async Task AnswerCaptcha(World world, RootManager root)
		{
			var captcha = Assert.IsType<CaptchaPopUp>(root.MenuStack.Top);
			await UiWorld.Pump(world, () => Field<Sprite>(captcha, "mc_content").Visible, 200, true);
			string question = Field<TextBase>(captcha, "tf_question").Text;
			Assert.Matches("^Pick each (Fire|Water) champion of an (even|odd) level$", question);
			var portraits = Field<ScrollableListBase>(captcha, "list_champions");
			for (int i = 0; i < portraits.ItemCount; i++)
			{
				var portrait = (ChampionPortraitItem)portraits.GetItemByDataIndex(i);
				int level = int.Parse(Field<TextBase>(portrait, "tf_level").Text);
				if (question.Contains(portrait.Element.ToString()) && question.Contains(level % 2 == 0 ? "even" : "odd"))
					await Finger.Tap(world, portrait);
			}
			await TapWhenReady(world, Field<InteractiveObject>(captcha, "btn_submit"));
		}

		// A new player, from the hub's buttons: the adventure map's node of the first mission opens its
		// pop-up, which closes off the map, and its battle opens the team selection with the player's
		// champions beside the team's three slots, no battle offered until one is chosen. Its help (the
		// CRM's continuous play on) shows the auto replay's tab with the hints the question marks' sheet
		// gives it. A team of two champions with leader traits (the leader button passes the lead to the
		// second), and its battle, which asks first for a partial team and then for the anti-bot check
		// (the champions its question names, picked, start the battle). The mission's fight, won, spends
		// its energy, clears it and leaves the HUD for the victory with the level's time.
		[Fact]
		public async Task ANewPlayersFirstMissionFromTheHubStartsWithALeaderAndItsWonFightShowsTheVictoryWithItsTime()
		{
			using var online = new OnlineServer.Server().Start();
			online.Configs["crm"] = new Newtonsoft.Json.Linq.JObject { ["game"] = new Newtonsoft.Json.Linq.JObject { ["IsContinuosPlayActive"] = true } };
			new Database("Design/QuestionMarks.xlsx").AddTable("QuestionMarkStrings", new[] { "ID", "TitleID", "DescID" }, new[] { new object[] { "auto_replay", "hint.auto_title", "hint.auto_1,hint.auto_2" } });
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "Group", "LeaderTraitStat", "LeaderTraitPercentageBoost", "CanBeAcquired", "CanBeWonInGacha" },
				new[] { new object[] { "mercenary_fire", "mercenary", "Fire", "Mercenary", "Attack", 10, true, true }, new object[] { "mercenary_water", "mercenary", "Water", "Mercenary", "Health", 10, true, true } });
			new Database("Design/Skills_Data.xlsx").AddTable("Skills", new[] { "SkillID" }, new object[0][]);
			new Database("Design/Missions.xlsx").AddTable("Mission", new[] { "Scenario", "Mission", "Level", "Capacity", "EnergyId", "EnergyQty", "LevelFile" },
				new[] { new object[] { "1", "1", "Normal", "3", "Energy", "5", "Levels/mission_1_1.level" }, new object[] { "1", "2", "Normal", "3", "Energy", "5", "Levels/mission_1_2.level" } });
			var meta = new Database("Design/Meta.xlsx");
			meta.AddTable("Energies", new[] { "Id", "RefillInterval" }, new[] { new object[] { "Energy", 300 } });
			meta.AddTable("PlayerLevels", new[] { "Level", "Exp", "Energy" }, new[] { new object[] { 1, 0, 30 } });
			RootAction action = null;
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				CaptchaTexts(world);
				// Two champions in the player's collection (the design's stats templates are not here to reckon
				// their stats), and a gift of energy, as the server gives it.
				profile.Heroes.Add(new HeroDef { aWorld = world, HeroID = "mercenary_fire", Instance = 1, Star = 1 });
				profile.Heroes.Add(new HeroDef { aWorld = world, HeroID = "mercenary_water", Instance = 2, Star = 1 });
				profile.AddEnergy("Energy", 12, global::Game.Tracking.SpendAction.TRACKING_TODO, global::Game.Tracking.IncomeSource.TRACKING_TODO, LevelType.Mission, null, null);
				RootMeta root = await FromHub(world, "btn_solo", "btn_adventure");
				var map = Assert.IsType<Adventure>(root.MenuStack.Top);
				var node = (AdventureMapNode)((DisplayObjectContainer)map.GetChildByName("mc_map")).GetChildAt(0);
				Assert.Equal("1", node.MissionVO.Mission);
				System.Exception error = null;
				world.ExceptionOccured += (s, e) => error = error ?? e.Exception;
				await TapWhenReady(world, node);
				var pop = Field<AdventureMissionPopUp>(map, "mc_missionPopUp");
				await TapWhenReady(world, (InteractiveObject)pop.Content.GetChildByName("btn_close"));
				await UiWorld.Pump(world, () => pop.Parent == null, 300);
				Assert.Null(error);
				Assert.Null(pop.Parent);
				await TapWhenReady(world, node);
				await TapWhenReady(world, Field<AdventureMissionPopUp>(map, "mc_missionPopUp").BattleButton);
				var team = Assert.IsType<TeamSelection>(root.MenuStack.Top);
				var champions = Field<DragDropScrollList>(team, "list_champions");
				Assert.Equal((2, 3), (champions.ItemCount, Field<TeamLoadoutList>(team, "list_team").ItemCount));
				var battle = Field<InteractiveObject>(team, "btn_battle");
				Assert.False(battle.MouseEnabled);
				Tap(battle);    // no champion chosen: the battle takes no touch
				Assert.Same(team, root.MenuStack.Top);

				await TapWhenReady(world, Field<InteractiveObject>(team, "btn_help"));
				var help = Assert.IsType<global::UserInterface.Menus.Help.Help>(root.MenuStack.Top);
				var content = (DisplayObjectContainer)help.GetChildByName("mc_content");
				var tabs = (ScrollableListBase)content.GetChildByName("list_tabs");
				Assert.Equal(2, tabs.ItemCount);
				await Finger.Tap(world, tabs.GetItemByDataIndex(1));
				var hints = (ScrollableListBase)((DisplayObjectContainer)((DisplayObjectContainer)content.GetChildByName("mc_pageContainer")).GetChildAt(0)).GetChildByName("list_hints");
				Assert.True(hints.Visible);
				Assert.Equal(2, hints.ItemCount);
				await TapWhenReady(world, (InteractiveObject)content.GetChildByName("btn_close"));
				Assert.Same(team, root.MenuStack.Top);
				for (int i = 0; i < 2; i++)
					await Finger.Tap(world, champions.GetItemByDataIndex(i));
				await TapWhenReady(world, Field<InteractiveObject>(team, "btn_leader"));
				await TapWhenReady(world, Field<InteractiveObject>(team, "btn_battle"));
				var alert = root.GetControl<GenericAlert>();
				Assert.Equal("menu.teamselection_warning_partial_loadout", alert.CurrentGenericAlert.MessageStrID);
				await TapWhenReady(world, alert.ButtonConfirm);
				await AnswerCaptcha(world, root);
				await UiWorld.Pump(world, () => profile.PreMissionState != null, 200, true);
				Assert.Equal(("1", "1"), (profile.PreMissionState.Scenario, profile.PreMissionState.Mission));
				Assert.Equal("Levels/mission_1_1.level", world.CurrentLevelPath);    // the start switched to the mission's level
				var loadout = profile.GetLoadout(profile.MakeLoadoutName(LevelType.Mission, "1", "1"));
				Assert.Equal(1, loadout.LeaderTraitIdx);
				Assert.Equal(2, System.Linq.Enumerable.Count(loadout.TeamIds, id => id >= 0));

				// The mission's level: the in-game root, which opens on its HUD, and its fight.
				UiWorld.TakeOff(root);
				action = await UiWorld.Root<RootAction>(world);
				var (hero, goblin) = global::Tests.UserInterface.HUD.FightLevel.Create(world);
				var ui = world.LevelComponents.GetComponent<SWFComponent>();
				ui.Update(System.TimeSpan.FromSeconds(75));
				global::Tests.UserInterface.HUD.FightLevel.Kill(goblin);
				ui.Update(System.TimeSpan.FromSeconds(5));    // the fight's end, then the victory's animation
				ui.Update(System.TimeSpan.FromSeconds(5));

				Assert.Equal(7, profile.GetEnergyAmount("Energy"));
				Assert.True(profile.IsMissionCompleted(LevelType.Mission, "1", "1", Difficulty.Normal));
				var victory = Assert.IsType<global::UserInterface.Menus.ActionResult.Victory>(action.MenuStack.Top);
				Assert.Equal("1m 20s", Field<TextBase>(victory, "tf_endTime").Text);    // the HUD's clock, until it left: the fight's 75 s and the end's 5 s
			}
			finally
			{
				UiWorld.TakeOff(action);
				new Database("Design/Champions.xlsx");
				new Database("Design/Skills_Data.xlsx");
				new Database("Design/Missions.xlsx");
				new Database("Design/Meta.xlsx");
				new Database("Design/QuestionMarks.xlsx");
			}
		}

		// A player whose champions fill the inventory (the design's limit of one) while the CRM lets the special
		// shop's inventory upgrade rise: the first mission's battle, from the hub's controls, answers with the
		// inventory-full alert, whose shop button opens the shop on its special tab (the second of the CRM's tabs).
		[Fact]
		public async Task AFullChampionInventorysAlertOpensTheShopOnItsSpecialTab()
		{
			using var online = new OnlineServer.Server().Start();
			online.Configs["crm"] = Newtonsoft.Json.Linq.JObject.Parse("{\"game\":{\"GetUpgradeMaxLevel\":{\"SpecialShopInventory\":1}},\"offline_store\":{\"items\":["
				+ "{\"EntryId\":\"p1\",\"Name\":\"pvp_pack\",\"Tab\":\"menu.shop_tab_pvp\",\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":10}]}]},"
				+ "{\"EntryId\":\"s1\",\"Name\":\"slots_pack\",\"Tab\":\"menu.shop_tab_special\",\"BillingMethods\":[{\"ItemPrices\":[{\"Currency\":\"Hard\",\"Price\":10}]}]}]}}");
			new Database("Design/Gear.xlsx").AddTable("InventoryLimits", new[] { "Name", "Value" }, new[] { new object[] { "Hero", 1 } });
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "Group", "CanBeAcquired", "CanBeWonInGacha" }, new[] { new object[] { "mercenary_fire", "mercenary", "Fire", "Mercenary", true, true } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				CaptchaTexts(world);
				FirstMission(world);
				profile.Heroes.Add(new HeroDef { aWorld = world, HeroID = "mercenary_fire", Instance = 1, Star = 1 });
				RootMeta root = await FromHub(world, "btn_solo", "btn_adventure");
				var map = Assert.IsType<Adventure>(root.MenuStack.Top);
				await TapWhenReady(world, (AdventureMapNode)((DisplayObjectContainer)map.GetChildByName("mc_map")).GetChildAt(0));
				await TapWhenReady(world, Field<AdventureMissionPopUp>(map, "mc_missionPopUp").BattleButton);
				var team = Assert.IsType<TeamSelection>(root.MenuStack.Top);
				await Finger.Tap(world, Field<DragDropScrollList>(team, "list_champions").GetItemByDataIndex(0));
				await TapWhenReady(world, Field<InteractiveObject>(team, "btn_battle"));
				var alert = root.GetControl<GenericAlert>();
				await TapWhenReady(world, alert.ButtonConfirm);    // the partial team's warning
				await AnswerCaptcha(world, root);
				await UiWorld.Pump(world, () => alert.CurrentGenericAlert?.TitleStrID == "menu.error_inventory_full_champion_title", 200, true);
				Assert.Equal("menu.error_inventory_full_champion_slots_available_body", alert.CurrentGenericAlert?.MessageStrID);
				Assert.Null(profile.PreMissionState);

				await TapWhenReady(world, alert.ButtonConfirm);
				var shop = Assert.IsType<global::UserInterface.Menus.Shop.ShopView>(root.MenuStack.Top);
				Assert.Equal(1, shop.ListTabs.SelectedIndex);
				var offer = (global::UserInterface.Menus.Shop.Controls.ShopItemView)((ScrollableListBase)shop.GetChildByName("list_items")).GetItemByDataIndex(0);
				Assert.Equal("s1", offer.ItemVO.ID);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Gear.xlsx");
				new Database("Design/Champions.xlsx");
			}
		}

		// A player whose saved team for the first mission holds her champion: the mission's battle opens the team
		// selection with it in its first slot and picked in her list; a touch on that slot takes it off the team
		// and unpicks it.
		[Fact]
		public async Task ASavedTeamsChampionTouchedInItsSlotLeavesTheTeam()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "Group", "CanBeAcquired", "CanBeWonInGacha" }, new[] { new object[] { "mercenary_fire", "mercenary", "Fire", "Mercenary", true, true } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				FirstMission(world);
				profile.Heroes.Add(new HeroDef { aWorld = world, HeroID = "mercenary_fire", Instance = 1, Star = 1 });
				profile.LoadoutInfos[profile.MakeLoadoutName(LevelType.Mission, "1", "1")] = new PlayerProfileComponent.Loadout { TeamIds = new List<int> { 1 }, LeaderTraitIdx = -1 };
				RootMeta root = await FromHub(world, "btn_solo", "btn_adventure");
				var map = Assert.IsType<Adventure>(root.MenuStack.Top);
				await TapWhenReady(world, (AdventureMapNode)((DisplayObjectContainer)map.GetChildByName("mc_map")).GetChildAt(0));
				await TapWhenReady(world, Field<AdventureMissionPopUp>(map, "mc_missionPopUp").BattleButton);
				var team = Assert.IsType<TeamSelection>(root.MenuStack.Top);
				var slots = Field<TeamLoadoutList>(team, "list_team");
				var champions = Field<DragDropScrollList>(team, "list_champions");
				Assert.Equal(1, slots.Champions[0]?.UniqueID);
				Assert.Equal(new[] { 0 }, champions.SelectedIndexes);

				await Finger.Tap(world, slots.GetItemByDataIndex(0));
				Assert.Null(slots.Champions[0]);
				Assert.Empty(champions.SelectedIndexes);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
			}
		}

		// A boss stage (the first mission, its enemy team one champion with a leader trait): its battle, from the adventure opened
		// from the hub, opens the team selection, where a hold on the boss's portrait opens its simple preview, which lists its
		// leader skill.
		[Fact]
		public async Task TheBossPortraitsHoldShowsItsPreviewWithItsSkills()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element", "Group", "LeaderTraitStat", "LeaderTraitPercentageBoost" },
				new[] { new object[] { "mercenary_fire", "mercenary", "Fire", "Mercenary", "Attack", 10 } });
			new Database("Design/Skills_Data.xlsx").AddTable("Skills", new[] { "SkillID" }, new object[0][]);
			try
			{
				var (world, _) = await UiWorld.Create(online);
				world.GetGameDatabase().BaseCharacterTemplate = null;    // the engine's prefabs are not in this build (the champions' stats character)
				FirstMission(world);
				world.GetGlobalComponent<MissionComponent>().Levels[LevelType.Mission][0].Difficulties[0].Loadouts.Add(new LevelLoadoutData { aWorld = world, ChampionId = "mercenary_fire" });
				RootMeta root = await FromHub(world, "btn_solo", "btn_adventure");
				var map = Assert.IsType<Adventure>(root.MenuStack.Top);
				await TapWhenReady(world, (AdventureMapNode)((DisplayObjectContainer)map.GetChildByName("mc_map")).GetChildAt(0));
				await TapWhenReady(world, Field<AdventureMissionPopUp>(map, "mc_missionPopUp").BattleButton);
				var boss = (InteractiveObject)Field<TeamLoadoutList>(Assert.IsType<TeamSelection>(root.MenuStack.Top), "list_opponents").GetItemByDataIndex(0);
				await UiWorld.Pump(world, () => boss.CanTouchable(), 400);
				using (world.Context.Scope())
					boss.DispatchTouchHold(new TouchEventArgs(TouchEventArgs.TouchType.Hold, true, true));

				var skills = Field<ListBase>(Assert.IsType<global::UserInterface.Menus.Inventory.SimpleChampionPreview>(root.MenuStack.Top), "list_skills");
				Assert.Equal(1, skills.ItemCount);
				Assert.Equal("leader_Attack", ((global::UserInterface.Menus.Inventory.Controls.ChampionInventorySkillItem)skills.GetItemByDataIndex(0)).SkillVO.SkillID);
				UiWorld.TakeOff(root);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
				new Database("Design/Skills_Data.xlsx");
			}
		}

		// A mission's story, as the narrative sheet gives it (invented table name: the mission bridge's
		// "Dialog_" with the level type, scenario, mission and trigger): the mission pop-up's battle (in the
		// adventure opened from the hub's solo modes) opens the dialog before the team selection; it shows
		// its speaker and line, a touch shows the next one, and after the last the team selection follows.
		[Fact]
		public async Task TheMissionsStartDialogShowsItsLinesOneATouchThenTheTeamSelection()
		{
			using var online = new OnlineServer.Server().Start();
			var narrative = new Database("Design/Narrative.xlsx");
			narrative.AddTable("CharacterData", new[] { "CharacterName", "NameStringID", "ImagePath" }, new[] { new object[] { "sage", "story.sage_name", "Menus/dialog/sage.png" } });
			narrative.AddTable("Dialog_Mission_1_1_StartMission", new[] { "Character", "PortraitAlign", "DescStringID" },
				new[] { new object[] { "sage", "Left", "story.m1_line1" }, new object[] { "sage", "Right", "story.m1_line2" } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				FirstMission(world);
				RootMeta root = await FromHub(world, "btn_solo", "btn_adventure");
				var map = Assert.IsType<Adventure>(root.MenuStack.Top);
				await TapWhenReady(world, (AdventureMapNode)((DisplayObjectContainer)map.GetChildByName("mc_map")).GetChildAt(0));
				await TapWhenReady(world, Field<AdventureMissionPopUp>(map, "mc_missionPopUp").BattleButton);

				var dialog = Assert.IsType<Dialog>(root.MenuStack.Top);
				Assert.Equal(("story.sage_name", "story.m1_line1"), (Field<TextBase>(dialog, "tf_name").StringID, Field<TextBase>(dialog, "tf_line").StringID));
				dialog.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				Assert.Equal("story.m1_line2", Field<TextBase>(dialog, "tf_line").StringID);
				Assert.Equal(DialogAlign.Right, Field<DialogCharacter>(dialog, "mc_character").VO.Align);
				dialog.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				Assert.IsType<TeamSelection>(root.MenuStack.Top);
				Assert.Same(map, root.MenuStack.GetMenuByType(typeof(Adventure)));
				root.Stage.RemoveChild(root);
			}
			finally
			{
				new Database("Design/Narrative.xlsx");
			}
		}

		// A won mission with an end story: at its fight's end the HUD leaves for the dialog in place of
		// the victory, the story is marked seen, and after its line the victory follows with the
		// level's time.
		[Fact]
		public async Task AWonMissionsEndDialogGoesOnToTheVictory()
		{
			using var online = new OnlineServer.Server().Start();
			var narrative = new Database("Design/Narrative.xlsx");
			narrative.AddTable("CharacterData", new[] { "CharacterName" }, new object[0][]);
			narrative.AddTable("Dialog_Mission_1_1_EndMission", new[] { "Character", "DescStringID" }, new[] { new object[] { "sage", "story.m1_end" } });
			var (world, profile) = await UiWorld.Create(online);
			RootAction root = null;
			(GameplayBridge.LevelType, GameplayBridge.ScenarioID, GameplayBridge.MissionID) = (LevelType.Mission, "1", "1");
			try
			{
				root = await UiWorld.Root<RootAction>(world);    // the mission's root, on its HUD
				var (hero, goblin) = global::Tests.UserInterface.HUD.FightLevel.Create(world);
				var ui = world.LevelComponents.GetComponent<SWFComponent>();
				ui.Update(System.TimeSpan.FromSeconds(75));    // the fight
				global::Tests.UserInterface.HUD.FightLevel.Kill(goblin);
				ui.Update(System.TimeSpan.FromSeconds(5));	// the result's delay

				var dialog = Assert.IsType<Dialog>(root.MenuStack.Top);
				Assert.Equal("story.m1_end", Field<TextBase>(dialog, "tf_line").StringID);
				Assert.False(root.GetBridge<global::UserInterface.Bridges.Mission.MissionBridge>().HasNewDialog("unassigned", "unassigned"));
				dialog.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				var victory = Assert.IsType<global::UserInterface.Menus.ActionResult.Victory>(root.MenuStack.Top);
				Assert.Equal("1m 15s", Field<TextBase>(victory, "tf_endTime").Text);
			}
			finally
			{
				(GameplayBridge.LevelType, GameplayBridge.ScenarioID, GameplayBridge.MissionID) = (default(LevelType), "unassigned", "unassigned");
				UiWorld.TakeOff(root);
				new Database("Design/Narrative.xlsx");
			}
		}

		// The boss dungeon, from the hub's solo modes, lists a row per mission of the dungeons open today (the
		// design's 'Dungeon' levels); a locked mission's battle starts nothing, the unlocked one's opens the
		// team selection.
		[Fact]
		public async Task TheBossDungeonListsTodaysDungeonAndItsUnlockedBattleGoesToTheTeamSelection()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Missions.xlsx").AddTable("Dungeon", new[] { "Scenario", "Mission", "Level", "Capacity", "EnergyId", "EnergyQty" },
				new[] { new object[] { "Boss_Dragon", "1", "Normal", "3", "Energy", "8" }, new object[] { "Boss_Dragon", "2", "Normal", "3", "Energy", "9" } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				GameplayBridge.Difficulty = Difficulty.Normal;
				// The dungeons opened for the player as the server opens a mode: the first dungeon's first mission unlocked.
				profile.UnlockMode(LevelType.Dungeon);
				RootMeta root = await FromHub(world, "btn_solo", "btn_dungeon");

				var screen = Assert.IsType<global::UserInterface.Menus.BossDungeon.BossDungeon>(root.MenuStack.Top);
				var list = Field<ScrollableListBase>(screen, "list_missions");
				Assert.Equal(2, list.ItemCount);
				var first = (DungeonMissionItem)list.GetItemByDataIndex(0);
				Assert.Equal(("1", 8), (first.ScenarioVO.ScenarioID, first.MissionVO.Difficulties[0].EnergyQty));
				await TapWhenReady(world, Field<InteractiveObject>(list.GetItemByDataIndex(1), "btn_battle"));
				Assert.Same(screen, root.MenuStack.Top);
				await TapWhenReady(world, Field<InteractiveObject>(first, "btn_battle"));
				Assert.IsType<TeamSelection>(root.MenuStack.Top);
				Assert.Equal((LevelType.Dungeon, "1", RootManager.MenuGameMode.DungeonBoss), (GameplayBridge.LevelType, GameplayBridge.MissionID, root.ActiveGameMode));
				root.Stage.RemoveChild(root);
			}
			finally
			{
				new Database("Design/Missions.xlsx");
			}
		}

		// A cleared adventure mission's rush with the CRM's speed stones on, from the mission pop-up (in the
		// adventure opened from the hub's solo modes): confirmed with enough stones, it loads no level but ends
		// the mission as won at once, spends its stones, closes its throbber and shows its rewards.
		[Fact]
		public async Task AClearedMissionsRushWithSpeedStonesEndsItWonAndShowsItsRewards()
		{
			using var online = new OnlineServer.Server().Start();
			online.Configs["crm"] = new Newtonsoft.Json.Linq.JObject { ["game"] = new Newtonsoft.Json.Linq.JObject { ["AreSpeedStonesActive"] = true } };
			var (world, profile) = await UiWorld.Create(online);
			var level = new LevelData { LevelType = LevelType.Mission, Scenario = "1", Mission = "1", IsRepeatable = true };
			var gold = new LootTable("Gold") { LootTableDataList = { new LootTableData { Id = "Soft", Rate = 1, MinAmount = 300, MaxAmount = 300 } } };
			level.Difficulties.Add(new LevelDifficultyData { Level = Difficulty.Normal, Capacity = 3, EnergyId = "Energy", EnergyQty = 0, SpeedStonesQty = 2, LootTables = { gold } });
			world.GetGlobalComponent<MissionComponent>().Levels[LevelType.Mission] = new List<LevelData> { level };
			GameplayBridge.Difficulty = Difficulty.Normal;
			profile.Scenarios[LevelType.Mission.ToString()].ClearMission(0, Difficulty.Normal, 0, System.DateTime.MinValue);
			profile.Heroes.Add(new HeroDef { aWorld = world, HeroID = "mercenary_fire", Instance = 1, Star = 1 });
			profile.AddCurrency("SpeedStone", 3, global::Game.Tracking.IncomeSource.ADVENTURE);
			int soft = profile.GetCurrencyAmount("Soft");
			RootMeta root = await FromHub(world, "btn_solo", "btn_adventure");
			try
			{
				var map = Assert.IsType<Adventure>(root.MenuStack.Top);
				await TapWhenReady(world, (AdventureMapNode)((DisplayObjectContainer)map.GetChildByName("mc_map")).GetChildAt(0));
				await TapWhenReady(world, Field<InteractiveObject>(Field<AdventureMissionPopUp>(map, "mc_missionPopUp"), "btn_rush"));
				var popUp = Assert.IsType<RushConfirmationPopUp>(root.MenuStack.Top);
				await TapWhenReady(world, Field<InteractiveObject>(popUp, "btn_confirm"));
				await UiWorld.Pump(world, () => root.MenuStack.Top is global::UserInterface.Controls.Rewards.Rewards, 1000, true);

				var rewards = Assert.IsType<global::UserInterface.Controls.Rewards.Rewards>(root.MenuStack.Top);
				Assert.True(rewards._useSpeedStones);
				var list = Field<ListBase>(rewards, "list_rewardItems");
				Assert.Equal(1, list.ItemCount);
				var shown = ((global::UserInterface.Controls.Rewards.RewardPortrait)list.GetItemByDataIndex(0)).RewardVO;
				Assert.Equal(("Soft", 300), (shown.Id, shown.Amount));
				Assert.Equal((1, soft + 300), (profile.GetCurrencyAmount("SpeedStone"), profile.GetCurrencyAmount("Soft")));
				Assert.True(profile.PreMissionState.Cleared);
				Assert.Null(profile.LevelToLoad);
				Assert.False(root.GetControl<global::UserInterface.Controls.Throbber.Throbber>().KeyStack.ContainsKey("RushMission"));
			}
			finally
			{
				UiWorld.TakeOff(root);
			}
		}

		// A cleared dungeon mission's rush (in speed stones), in the dungeon opened from the hub's solo modes, is offered only while the CRM's game
		// parameters turn speed stones on: without them the row shows no rush. With them, the rush
		// asks first with its cost, and without speed stones it is refused: the player is told, no
		// mission starts and the dungeon stays.
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public async Task AClearedDungeonMissionsRushShowsWithTheCrmsSpeedStonesAsksFirstAndWithoutStonesIsRefused(bool speedStones)
		{
			using var online = new OnlineServer.Server().Start();
			if (speedStones)
				online.Configs["crm"] = new Newtonsoft.Json.Linq.JObject { ["game"] = new Newtonsoft.Json.Linq.JObject { ["AreSpeedStonesActive"] = true } };
			new Database("Design/Missions.xlsx").AddTable("Dungeon", new[] { "Scenario", "Mission", "Level", "Capacity", "EnergyId", "EnergyQty", "SpeedStonesQty" },
				new[] { new object[] { "Boss_Dragon", "1", "Normal", "3", "Energy", "0", "2" } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				GameplayBridge.Difficulty = Difficulty.Normal;
				profile.UnlockMode(LevelType.Dungeon);
				profile.Scenarios[LevelType.Dungeon.ToString()].ClearMission(0, Difficulty.Normal, 0, System.DateTime.MinValue);
				RootMeta root = await FromHub(world, "btn_solo", "btn_dungeon");
				var screen = Assert.IsType<global::UserInterface.Menus.BossDungeon.BossDungeon>(root.MenuStack.Top);
				var row = (DungeonMissionItem)Field<ScrollableListBase>(screen, "list_missions").GetItemByDataIndex(0);
				var rush = Field<InteractiveObject>(row, "btn_rush");
				Assert.Equal(speedStones, rush.CanTouchable());
				if (!speedStones)
					return;
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
				rush.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_TAP, true, true));    // the rush listens to taps
				var popUp = Assert.IsType<RushConfirmationPopUp>(root.MenuStack.Top);
				Assert.Equal("2", Field<TextBase>(popUp, "tf_cost").Text);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
				Tap(Field<InteractiveObject>(popUp, "btn_confirm"));
				await UiWorld.Pump(world, () => root.GetControl<GenericAlert>().CurrentGenericAlert != null);
				Assert.NotNull(root.GetControl<GenericAlert>().CurrentGenericAlert);
				Assert.Same(screen, root.MenuStack.Top);
				Assert.Null(profile.PreMissionState);
			}
			finally
			{
				UiWorld.TakeOff(RootManager.RootInstance);
				new Database("Design/Missions.xlsx");
			}
		}
	}
}
