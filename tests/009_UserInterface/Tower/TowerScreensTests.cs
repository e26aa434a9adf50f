using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.Gameplay;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.Tower.Controls;
using UserInterface.Menus.TeamSelection;
using Xunit;

namespace Tests.UserInterface.Towers
{
	public class TowerScreensTests
	{
		// The tower, from the hub's solo modes, shows a floor row per mission of its scenarios; only an
		// unlocked floor's battle opens the team selection, for that floor in the tower's mode.
		[Fact]
		public async Task TheTowersUnlockedFloorGoesToTheTeamSelection()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var floors = new List<LevelData>();
			foreach (string mission in new[] { "1", "2" })
			{
				var level = new LevelData { LevelType = LevelType.Tower, Scenario = "1", Mission = mission };
				level.Difficulties.Add(new LevelDifficultyData { Level = Difficulty.Normal, Capacity = 3, EnergyId = "Energy", EnergyQty = 5 });
				floors.Add(level);
			}
			world.GetGlobalComponent<MissionComponent>().Levels[LevelType.Tower] = floors;
			GameplayBridge.Difficulty = Difficulty.Normal;
			// The tower opened for the player as the server opens a mode: its first floor unlocked.
			profile.UnlockMode(LevelType.Tower);
			RootMeta root = await global::Tests.UserInterface.SOLO.SoloScreensTests.FromHub(world, "btn_solo", "btn_tower");
			var tower = Assert.IsType<global::UserInterface.Menus.Tower.Tower>(root.MenuStack.Top);
			var list = (ScrollableListBase)tower.GetType().GetField("list_floors", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tower);
			Assert.Equal(2, list.ItemCount);
			var first = (TowerFloorItem)list.GetItemByDataIndex(0);
			var second = (TowerFloorItem)list.GetItemByDataIndex(1);
			var touch = new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true);

			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
			((InteractiveObject)second.GetChildByName("btn_battle")).DispatchTouchEnd(touch);
			Assert.Same(tower, root.MenuStack.Top);
			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
			((InteractiveObject)first.GetChildByName("btn_battle")).DispatchTouchEnd(touch);
			Assert.IsType<TeamSelection>(root.MenuStack.Top);
			Assert.Equal(("1", RootManager.MenuGameMode.Tower), (GameplayBridge.MissionID, root.ActiveGameMode));
			root.Stage.RemoveChild(root);
		}

		// A player who opened the tower by clearing the seventh scenario's last mission and then cleared
		// its first floor replays that mission: the tower keeps the floor, so its second floor's battle
		// still goes to the team selection.
		[Fact]
		public async Task ReplayingTheMissionThatOpensTheTowerKeepsItsFloors()
		{
			using var online = new OnlineServer.Server().Start();
			var (world, profile) = await UiWorld.Create(online);
			var floors = new List<LevelData>();
			foreach (string mission in new[] { "1", "2" })
			{
				var level = new LevelData { LevelType = LevelType.Tower, Scenario = "1", Mission = mission };
				level.Difficulties.Add(new LevelDifficultyData { Level = Difficulty.Normal, Capacity = 3, EnergyId = "Energy", EnergyQty = 5 });
				floors.Add(level);
			}
			world.GetGlobalComponent<MissionComponent>().Levels[LevelType.Tower] = floors;
			GameplayBridge.Difficulty = Difficulty.Normal;
			// The clears as the server records them: the MOBA's unlock mission, the tower's, its first floor, then the tower's again.
			foreach (var (type, scenario, mission) in new[] { (LevelType.Mission, "4", "15"), (LevelType.Mission, "7", "14"), (LevelType.Tower, "1", "1"), (LevelType.Mission, "7", "14") })
			{
				Task clear = profile.SetMissionFinished(type, scenario, mission, Difficulty.Normal, System.Threading.CancellationToken.None);
				await UiWorld.Pump(world, () => clear.IsCompleted, 500, true);
				await clear;
			}
			RootMeta root = await global::Tests.UserInterface.SOLO.SoloScreensTests.FromHub(world, "btn_solo", "btn_tower");
			var tower = Assert.IsType<global::UserInterface.Menus.Tower.Tower>(root.MenuStack.Top);
			var list = (ScrollableListBase)tower.GetType().GetField("list_floors", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tower);
			var second = (TowerFloorItem)list.GetItemByDataIndex(1);

			await UiWorld.Pump(world, () => !ButtonBase.IsSpamDisabled);
			((InteractiveObject)second.GetChildByName("btn_battle")).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.IsType<TeamSelection>(root.MenuStack.Top);
			root.Stage.RemoveChild(root);
		}
	}
}
