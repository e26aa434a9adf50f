using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.Tower.Controls;

namespace UserInterface.Menus.Tower
{
	/// <summary>
	/// The tower screen (plain): a floor row per mission of the tower's scenarios, as the gameplay
	/// bridge reads them from the game's missions and the profile's unlocks at the current
	/// difficulty; a floor's battle starts it. The floors are read again when the screen is marked
	/// stale.
	/// </summary>
	public class Tower : MenuBase
	{
		private readonly List<ScenarioVO> _rowScenarios = new List<ScenarioVO>();
		private readonly List<MissionVO> _rowMissions = new List<MissionVO>();

		private ScrollableListBase list_floors;

		public Tower()
		{
			Name = "menu_tower";

			list_floors = new ScrollableListBase(ListStrategies.VERTICAL, typeof(TowerFloorItem), new Rectangle(0f, 0f, 1300f, 860f), null, 1f, 1, 0f, 20f);
			list_floors.Name = "list_floors";
			list_floors.X = 300f;
			list_floors.Y = 180f;
			AddChild(list_floors);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			Root.ActiveGameMode = RootManager.MenuGameMode.Tower;
			// The floors are read when the screen takes the focus, once their handler listens.
			IsDataUpToDate = false;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				RefreshFloors();
			}
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_floors.ItemData += FloorItemDataHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_floors.ItemData -= FloorItemDataHandler;
		}

		private void RefreshFloors()
		{
			GameplayBridge bridge = Root.GetBridge<GameplayBridge>();
			_rowScenarios.Clear();
			_rowMissions.Clear();
			int scenarioCount = bridge.GetScenarioCount(LevelType.Tower);
			for (int scenario = 1; scenario <= scenarioCount; scenario++)
			{
				ScenarioVO scenarioVO = bridge.GetScenario(LevelType.Tower, scenario.ToString());
				foreach (MissionVO mission in scenarioVO.Missions)
				{
					_rowScenarios.Add(scenarioVO);
					_rowMissions.Add(mission);
				}
			}
			IsDataUpToDate = true;
			list_floors.ItemCount = _rowMissions.Count;
		}

		private void FloorItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (TowerFloorItem)e.DisplayItem;
			// The scenario goes first: setting the mission redraws the row from both.
			item.ScenarioVO = _rowScenarios[e.ItemIndex];
			item.MissionVO = _rowMissions[e.ItemIndex];
		}
	}
}
