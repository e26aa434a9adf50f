/*
 * View object for a daily dungeon event built from a scenario. It copies the scenario's name id
 * and scenario id and derives the image path and text color from the scenario number cast to
 * DungeonScenario. A null scenario leaves the defaults in place.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.Mission.VO;

namespace UserInterface.Bridges.LiveOps.VO
{
	public class DungeonEventVO : VariableObject
	{
		public ActivityJournalType Type{ get;set; } = ActivityJournalType.DailyElementalDungeon;
		public string NameStrId { get;set; }
		public string ImagePath { get;set; }
		public uint TextColor { get;set; }
		public string ScenarioID{ get;set; }
		public List<string> Rewards { get;set; } = new List<string>();

		public DungeonEventVO(ScenarioVO vo)
		{
			if(vo == null)
				return;

			NameStrId = vo.ScenarioNameStrID;
			ScenarioID = vo.ScenarioID;
			// For example, a scenario number mapping to BossBullDemon_Magic gives
			// "./liveOps/dungeon/dungeon_BossBullDemon_Magic.png".
			ImagePath = "./liveOps/dungeon/dungeon_" + ((DungeonScenario)vo.GetScenarioInt()).ToString() + ".png";
			TextColor = UserInterface.Config.TextColors.GetColorByDungeon((DungeonScenario)vo.GetScenarioInt());
		}
	}
}
