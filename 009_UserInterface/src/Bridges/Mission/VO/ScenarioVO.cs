using Game;
using System;
using System.Collections.Generic;

namespace UserInterface.Bridges.Mission.VO
{
	/// <summary>
	/// A scenario (a chapter of missions) of one level type, at the difficulty being shown.
	/// </summary>
	public class ScenarioVO : VariableObject
	{
		public string ScenarioID { get; set; }

		public string ScenarioNameStrID { get; set; }

		public LevelType LevelType { get; set; }

		public Difficulty Difficulty { get; set; }

		public List<MissionVO> Missions { get; set; } = new List<MissionVO>();

		public int MissionCount => Missions.Count;

		public bool IsUnlocked { get; set; }

		/// <summary>
		/// When the scenario closes, for one that is open for a time only.
		/// </summary>
		public DateTime? ScenarioTime { get; set; }

		public DropTableVO DropTable { get; set; }

		public int GetScenarioInt()
		{
			int value;
			return int.TryParse(ScenarioID, out value) ? value : 0;
		}
	}
}
