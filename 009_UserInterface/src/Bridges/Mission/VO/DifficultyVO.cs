using Game;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Mission.VO
{
	/// <summary>
	/// One difficulty of a mission: its team size, energy and rush costs, enemy team and stage
	/// kind.
	/// </summary>
	public class DifficultyVO : VariableObject
	{
		public Difficulty Level { get; set; }

		public int Capacity { get; set; }

		public string EnergyId { get; set; }

		public int EnergyQty { get; set; }

		public int SpeedStonesQty { get; set; }

		public List<ChampionVO> LoadoutVO { get; set; } = new List<ChampionVO>();

		public StageType StageType { get; set; }
	}
}
