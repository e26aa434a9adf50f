using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.Gameplay;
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

		// The adventure map shows a node per mission of its scenario; a node's mission pop-up closes off the
		// map, and its battle opens the team selection for that mission, which lists the player's champions
		// beside the team's slots. With no champion chosen, its battle is not started.
		[Fact]
		public async Task TheAdventuresMissionGoesToATeamSelectionWithThePlayersChampions()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Champions.xlsx").AddTable("Heroes", new[] { "HeroID", "Family", "Element" }, new[] { new object[] { "mercenary_fire", "mercenary", "Fire" } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				// A champion in the player's collection (the design's stats templates are not here to reckon its stats).
				profile.Heroes.Add(new HeroDef { aWorld = world, HeroID = "mercenary_fire", Instance = 1, Star = 1 });
				FirstMission(world);
				RootMeta root = await UiWorld.Root<RootMeta>(world);

				root.MenuStack.Push(typeof(Adventure));
				var map = Assert.IsType<Adventure>(root.MenuStack.Top);
				var node = (AdventureMapNode)((DisplayObjectContainer)map.GetChildByName("mc_map")).GetChildAt(0);
				Assert.Equal("1", node.MissionVO.Mission);
				Tap(node);
				System.Exception error = null;
				world.ExceptionOccured += (s, e) => error = error ?? e.Exception;
				var pop = Field<AdventureMissionPopUp>(map, "mc_missionPopUp");
				await UiWorld.Pump(world, () => false, 10);
				Tap((InteractiveObject)pop.Content.GetChildByName("btn_close"));
				await UiWorld.Pump(world, () => pop.Parent == null, 300);
				Assert.Null(error);
				Assert.Null(pop.Parent);
				Tap(node);
				Tap(Field<AdventureMissionPopUp>(map, "mc_missionPopUp").BattleButton);

				var screen = Assert.IsType<TeamSelection>(root.MenuStack.Top);
				Assert.Equal("1", GameplayBridge.MissionID);
				Assert.Equal(1, Field<DragDropScrollList>(screen, "list_champions").ItemCount);
				Assert.Equal(3, Field<TeamLoadoutList>(screen, "list_team").ItemCount);
				// No champion chosen: the battle is not offered, and a tap on it starts nothing.
				var battle = Field<InteractiveObject>(screen, "btn_battle");
				Assert.False(battle.MouseEnabled);
				Tap(battle);
				Assert.Null(root.GetControl<GenericAlert>().CurrentGenericAlert);
				Assert.Same(screen, root.MenuStack.Top);
				root.Stage.RemoveChild(root);
			}
			finally
			{
				new Database("Design/Champions.xlsx");
			}
		}

		// A mission's story, as the narrative sheet gives it (invented table name: the mission bridge's
		// "Dialog_" with the level type, scenario, mission and trigger): the mission pop-up's battle opens
		// the dialog before the team selection; it shows its speaker and line, a touch shows the next one,
		// and after the last the team selection follows.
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
				RootMeta root = await UiWorld.Root<RootMeta>(world);
				root.MenuStack.Push(typeof(Adventure));
				var map = root.MenuStack.Top;
				var node = (AdventureMapNode)((DisplayObjectContainer)map.GetChildByName("mc_map")).GetChildAt(0);
				Tap(node);
				Tap(Field<AdventureMissionPopUp>(map, "mc_missionPopUp").BattleButton);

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

		// A won mission with an end story: its HUD leaves for the dialog in place of the victory, the
		// story is marked seen, and after its line the victory follows.
		[Fact]
		public async Task AWonMissionsEndDialogGoesOnToTheVictory()
		{
			using var online = new OnlineServer.Server().Start();
			var narrative = new Database("Design/Narrative.xlsx");
			narrative.AddTable("CharacterData", new[] { "CharacterName" }, new object[0][]);
			narrative.AddTable("Dialog_Mission_1_1_EndMission", new[] { "Character", "DescStringID" }, new[] { new object[] { "sage", "story.m1_end" } });
			var (world, profile) = await UiWorld.Create(online);
			var root = await UiWorld.Root<RootAction>(world);
			(GameplayBridge.LevelType, GameplayBridge.ScenarioID, GameplayBridge.MissionID) = (LevelType.Mission, "1", "1");
			try
			{
				root.MenuStack.Push(typeof(global::UserInterface.Menus.HUD.HUD), null);
				world.GetGlobalComponent<HudComponent>().ShowResultScreen(MissionResult.Status.Success, false);
				world.LevelComponents.GetComponent<SWFComponent>().Update(System.TimeSpan.FromSeconds(5));	// the result's delay

				var dialog = Assert.IsType<Dialog>(root.MenuStack.Top);
				Assert.Equal("story.m1_end", Field<TextBase>(dialog, "tf_line").StringID);
				Assert.False(root.GetBridge<global::UserInterface.Bridges.Mission.MissionBridge>().HasNewDialog("unassigned", "unassigned"));
				dialog.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
				Assert.IsType<global::UserInterface.Menus.ActionResult.Victory>(root.MenuStack.Top);
			}
			finally
			{
				(GameplayBridge.LevelType, GameplayBridge.ScenarioID, GameplayBridge.MissionID) = (default(LevelType), "unassigned", "unassigned");
				UiWorld.TakeOff(root);
				new Database("Design/Narrative.xlsx");
			}
		}

		// The boss dungeon lists a row per mission of the dungeons open today (the design's 'Dungeon'
		// levels); a locked mission's battle starts nothing, the unlocked one's opens the team selection.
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
				world.IsServer = true;
				profile.UnlockMode(LevelType.Dungeon);
				world.IsServer = false;
				RootMeta root = await UiWorld.Root<RootMeta>(world);

				root.MenuStack.Push(typeof(global::UserInterface.Menus.BossDungeon.BossDungeon));
				var screen = Assert.IsType<global::UserInterface.Menus.BossDungeon.BossDungeon>(root.MenuStack.Top);
				var list = Field<ScrollableListBase>(screen, "list_missions");
				Assert.Equal(2, list.ItemCount);
				var first = (DungeonMissionItem)list.GetItemByDataIndex(0);
				Assert.Equal(("1", 8), (first.ScenarioVO.ScenarioID, first.MissionVO.Difficulties[0].EnergyQty));
				Tap(Field<InteractiveObject>(list.GetItemByDataIndex(1), "btn_battle"));
				Assert.Same(screen, root.MenuStack.Top);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
				Tap(Field<InteractiveObject>(first, "btn_battle"));
				Assert.IsType<TeamSelection>(root.MenuStack.Top);
				Assert.Equal((LevelType.Dungeon, "1", RootManager.MenuGameMode.DungeonBoss), (GameplayBridge.LevelType, GameplayBridge.MissionID, root.ActiveGameMode));
				root.Stage.RemoveChild(root);
			}
			finally
			{
				new Database("Design/Missions.xlsx");
			}
		}

		// A cleared dungeon mission's rush asks first (the rush popup shows its speed stones' cost);
		// confirmed without the stones, the game refuses it and the player is told.
		[Fact]
		public async Task ARushAsksFirstAndWithoutSpeedStonesIsRefused()
		{
			using var online = new OnlineServer.Server().Start();
			new Database("Design/Missions.xlsx").AddTable("Dungeon", new[] { "Scenario", "Mission", "Level", "Capacity", "EnergyId", "EnergyQty", "SpeedStonesQty" },
				new[] { new object[] { "Boss_Dragon", "1", "Normal", "3", "Energy", "0", "2" } });
			try
			{
				var (world, profile) = await UiWorld.Create(online);
				GameplayBridge.Difficulty = Difficulty.Normal;
				world.IsServer = true;
				profile.UnlockMode(LevelType.Dungeon);
				profile.Scenarios[LevelType.Dungeon.ToString()].ClearMission(0, Difficulty.Normal, 0, System.DateTime.MinValue);
				world.IsServer = false;
				RootMeta root = await UiWorld.Root<RootMeta>(world);

				root.MenuStack.Push(typeof(global::UserInterface.Menus.BossDungeon.BossDungeon));
				var row = (DungeonMissionItem)Field<ScrollableListBase>(root.MenuStack.Top, "list_missions").GetItemByDataIndex(0);
				Field<InteractiveObject>(row, "btn_rush").DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_TAP, true, true));    // the rush listens to taps
				var popUp = Assert.IsType<RushConfirmationPopUp>(root.MenuStack.Top);
				await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
				Assert.Equal("2", Field<TextBase>(popUp, "tf_cost").Text);
				// The start runs on the server's side (one world stands for both here).
				world.IsServer = true;
				Tap(Field<InteractiveObject>(popUp, "btn_confirm"));
				await UiWorld.Pump(world, () => root.GetControl<GenericAlert>().CurrentGenericAlert != null);
				world.IsServer = false;
				Assert.NotNull(root.GetControl<GenericAlert>().CurrentGenericAlert);
				Assert.IsType<global::UserInterface.Menus.BossDungeon.BossDungeon>(root.MenuStack.Top);
				root.Stage.RemoveChild(root);
			}
			finally
			{
				new Database("Design/Missions.xlsx");
			}
		}
	}
}
