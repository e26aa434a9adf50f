using UserInterface.Bridges.Gameplay;
using UserInterface.Managers;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.Tower.Controls
{
	/// <summary>
	/// A floor of the tower: a mission row whose battle starts the floor in the tower's game mode
	/// (as a boss dungeon row starts its own), when the floor is unlocked at the scenario's
	/// difficulty.
	/// </summary>
	public class TowerFloorItem : SoloMissionItem
	{
		protected override void StartGame()
		{
			int difficulty = (int)ScenarioVO.Difficulty;
			if (difficulty >= MissionVO.Unlocked.Count || !MissionVO.Unlocked[difficulty])
			{
				return;
			}
			RootManager rootManager = this.GetRoot();
			GameplayBridge.LevelType = ScenarioVO.LevelType;
			GameplayBridge.ScenarioID = ScenarioVO.ScenarioID;
			GameplayBridge.MissionID = MissionVO.Mission;
			GameplayBridge.Difficulty = MissionVO.Difficulties[difficulty].Level;
			rootManager.ActiveGameMode = RootManager.MenuGameMode.Tower;
			rootManager.MenuStack.Push(typeof(TeamSelection.TeamSelection), null);
		}
	}
}
