using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.BossDungeon.Controls;

namespace UserInterface.Menus.BossDungeon
{
	/// <summary>
	/// The boss dungeon screen (plain): a row per mission of the dungeons open today, as the
	/// gameplay bridge reads them from the game's missions and the profile (its unlocks at the
	/// current difficulty); a row's battle or rush button starts that mission. The list is read
	/// again when the screen is marked stale.
	/// </summary>
	public class BossDungeon : MenuBase
	{
		private readonly List<ScenarioVO> _rowScenarios = new List<ScenarioVO>();
		private readonly List<MissionVO> _rowMissions = new List<MissionVO>();

		private ScrollableListBase list_missions;

		public BossDungeon()
		{
			Name = "menu_bossDungeon";

			list_missions = new ScrollableListBase(ListStrategies.ListVertically, typeof(DungeonMissionItem), new Rectangle(0f, 0f, 1300f, 860f), null, 1f, 1, 0f, 20f);
			list_missions.Name = "list_missions";
			list_missions.X = 300f;
			list_missions.Y = 180f;
			AddChild(list_missions);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			Root.ActiveGameMode = RootManager.MenuGameMode.DungeonBoss;
			// The rows are read when the screen takes the focus, once their handler listens.
			IsDataUpToDate = false;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				RefreshMissions();
			}
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			// A new row gets its mission before it is on the stage, where it reads its rush.
			list_missions.ItemCreated += MissionItemDataHandler;
			list_missions.ItemData += MissionItemDataHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_missions.ItemCreated -= MissionItemDataHandler;
			list_missions.ItemData -= MissionItemDataHandler;
		}

		private void RefreshMissions()
		{
			GameplayBridge bridge = Root.GetBridge<GameplayBridge>();
			_rowScenarios.Clear();
			_rowMissions.Clear();
			foreach (string scenarioId in bridge.GetActiveDungeonScenarioIDs())
			{
				ScenarioVO scenario = bridge.GetScenario(LevelType.Dungeon, scenarioId);
				foreach (MissionVO mission in scenario.Missions)
				{
					_rowScenarios.Add(scenario);
					_rowMissions.Add(mission);
				}
			}
			IsDataUpToDate = true;
			list_missions.ItemCount = _rowMissions.Count;
		}

		private void MissionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (DungeonMissionItem)e.DisplayItem;
			// The scenario goes first: setting the mission redraws the row from both.
			item.ScenarioVO = _rowScenarios[e.ItemIndex];
			item.MissionVO = _rowMissions[e.ItemIndex];
		}
	}
}
