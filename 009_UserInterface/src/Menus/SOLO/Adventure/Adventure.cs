using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.SOLO.Adventure.Controls;
using UserInterface.Menus.SOLO.Controls;

namespace UserInterface.Menus.SOLO.Adventure
{
	/// <summary>
	/// The adventure map screen (plain): a map node per mission of the adventure's scenario (the
	/// current mission's, else the last one the player unlocked) at the current difficulty, as the
	/// gameplay bridge reads them from the game's missions and the profile. A node's tap opens its
	/// mission pop-up (whose battle goes to the team selection) or its start dialog; the nodes and
	/// the pop-up tell the screen's state through its state callbacks. The map has no art: the
	/// nodes stand in a row.
	/// </summary>
	public class Adventure : MenuBase
	{
		private readonly List<AdventureMapNode> _nodes = new List<AdventureMapNode>();
		private readonly AdventureMapVO _mapVO = new AdventureMapVO();
		private AdventureMenuState _state = AdventureMenuState.INIT_START;

		private Sprite mc_map;
		private AdventureMissionPopUp mc_missionPopUp;

		public Adventure()
		{
			Name = "menu_adventure";

			mc_map = new Sprite();
			mc_map.Name = "mc_map";
			AddChild(mc_map);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			Root.ActiveGameMode = RootManager.MenuGameMode.Scenario;
			GameplayBridge.LevelType = LevelType.Mission;
			// The nodes are read when the screen takes the focus.
			IsDataUpToDate = false;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				RefreshMap();
			}
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			ClearNodes();
		}

		private void RefreshMap()
		{
			GameplayBridge bridge = Root.GetBridge<GameplayBridge>();
			MissionBridge missionBridge = Root.GetBridge<MissionBridge>();
			string scenarioId = GameplayBridge.ScenarioID;
			int scenarioIndex;
			if (!int.TryParse(scenarioId, out scenarioIndex))
			{
				scenarioId = "1";
				int count = bridge.GetScenarioCount(LevelType.Mission);
				for (int scenario = 2; scenario <= count; scenario++)
				{
					if (bridge.GetScenario(LevelType.Mission, scenario.ToString()).IsUnlocked)
					{
						scenarioId = scenario.ToString();
					}
				}
			}
			ScenarioVO scenarioVO = bridge.GetScenario(LevelType.Mission, scenarioId);

			ClearNodes();
			foreach (MissionVO mission in scenarioVO.Missions)
			{
				DifficultyVO difficulty = missionBridge.GetDifficulty(mission, GameplayBridge.Difficulty);
				if (difficulty == null)
				{
					continue;
				}
				var node = new AdventureMapNode
				{
					ScenarioVO = scenarioVO,
					MissionVO = mission,
					DifficultyVO = difficulty,
					AdventureMapVO = _mapVO,
					AdventureMapNodeVO = new AdventureMapNodeVO
					{
						X = 200f + 220f * _nodes.Count,
						Y = 540f,
						NodeColor = "blue",
						NodeOnImg = "",
						NodeOffImg = "",
						NodeNum = _nodes.Count + 1,
						NodeNameStrID = bridge.GetMissionName(LevelType.Mission, scenarioId, mission.Mission),
						NodeDescStrID = "",
						MissionImg = ""
					},
					GetCurrentMenuState = () => _state,
					UpdateMenuState = UpdateMenuState
				};
				node.Name = "mc_node" + _nodes.Count;
				_nodes.Add(node);
				mc_map.AddChild(node);
				node.Show();
			}
			IsDataUpToDate = true;
			_state = AdventureMenuState.NORMAL_IDLE;
		}

		private void ClearNodes()
		{
			foreach (AdventureMapNode node in _nodes)
			{
				mc_map.RemoveChild(node);
				node.Dispose();
			}
			_nodes.Clear();
		}

		private void UpdateMenuState(AdventureMenuState nextState, object param = null)
		{
			_state = nextState;
			switch (nextState)
			{
				case AdventureMenuState.MISSION_POPUP_START:
					OpenMissionPopUp((AdventureMapNode)param);
					break;
				case AdventureMenuState.MISSION_POPUP_END:
					mc_missionPopUp?.Hide();
					mc_missionPopUp = null;
					_state = AdventureMenuState.NORMAL_IDLE;
					break;
				case AdventureMenuState.DIALOG_START:
					_state = AdventureMenuState.NORMAL_IDLE;
					MenuStack.Push(typeof(Dialog), DialogComponent.DialogTrigger.StartMission);
					break;
				case AdventureMenuState.OPEN_CHEST_START:
				case AdventureMenuState.CHAMPION_ADS_START:
					// A reward node's chest and the champion advertisement have no art here.
					_state = AdventureMenuState.NORMAL_IDLE;
					break;
			}
		}

		private void OpenMissionPopUp(AdventureMapNode node)
		{
			mc_missionPopUp?.Hide();
			var bridge = Root.GetBridge<GameplayBridge>();
			mc_missionPopUp = new AdventureMissionPopUp
			{
				AdventureMapNodeVo = node.AdventureMapNodeVO,
				MissionVo = node.MissionVO,
				DifficultyVo = node.DifficultyVO,
				AdventureMapVo = node.AdventureMapVO,
				DropTableVo = bridge.GetDropTableInfo(LevelType.Mission, node.ScenarioVO.ScenarioID, node.MissionVO.Mission, node.DifficultyVO.Level),
				TitleStr = bridge.GetMissionName(LevelType.Mission, node.ScenarioVO.ScenarioID, node.MissionVO.Mission),
				GetCurrentMenuState = () => _state,
				UpdateMenuState = UpdateMenuState
			};
			mc_missionPopUp.Name = "mc_missionPopUp";
			AddChild(mc_missionPopUp);
			mc_missionPopUp.Show();
		}
	}
}
