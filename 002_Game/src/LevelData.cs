using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A level of the design tables: its kind, scenario and mission, the difficulty group its
	/// rewards belong to, and whether it may be played again once cleared.
	/// </summary>
	public class LevelData
	{
		public LevelType LevelType { get; set; }

		public string Scenario { get; set; }

		public string Mission { get; set; }

		public string DifficultyGroup { get; set; }

		public bool IsRepeatable { get; set; }

		// The player level the level opens at (a rival's); 0 when it needs none.
		public int PlayerLevel { get; set; }

		// The level file that playing the level loads.
		public string LevelFile { get; set; }

		// The level's settings per difficulty: what it costs, how many heroes it takes, how long
		// before it may be played again.
		public List<LevelDifficultyData> Difficulties { get; set; } = new List<LevelDifficultyData>();
	}
}
