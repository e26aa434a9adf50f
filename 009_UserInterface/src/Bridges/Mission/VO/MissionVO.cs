using System;
using System.Collections.Generic;

namespace UserInterface.Bridges.Mission.VO
{
	/// <summary>
	/// One mission of a scenario, with its difficulties and, by difficulty index, whether each is
	/// unlocked and completed.
	/// </summary>
	public class MissionVO : VariableObject
	{
		public string Scenario { get; set; }

		public string Mission { get; set; }

		public List<DifficultyVO> Difficulties { get; set; } = new List<DifficultyVO>();

		public List<bool> Unlocked { get; set; } = new List<bool>();

		public List<bool> IsCompleted { get; set; } = new List<bool>();

		public bool IsLastMission { get; set; }

		public bool IsRepeatable { get; set; }

		/// <summary>
		/// The skills the mission's boss fights with instead of its own; null when it keeps them.
		/// </summary>
		public List<Game.SkillData> BossSkillOverride { get; set; }
	}
}
