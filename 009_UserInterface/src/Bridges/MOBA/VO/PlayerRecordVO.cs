using System.Collections.Generic;

namespace UserInterface.Bridges.MOBA.VO
{
	/// <summary>
	/// A player's line of a MOBA match's result: name, portrait, kills, deaths, assists, gold,
	/// items, grade and team.
	/// </summary>
	public class PlayerRecordVO : VariableObject
	{
		public string PlayerName { get; set; }

		public string Portrait { get; set; }

		public int KillCount { get; set; }

		public int DeathCount { get; set; }

		public int AssistCount { get; set; }

		public int GoldAmout { get; set; }

		public List<string> ActionItems { get; set; } = new List<string>();

		public int Grade { get; set; }

		public bool IsBlueTeam { get; set; }
	}
}
