using System.Collections.Generic;

namespace UserInterface.Bridges.Multiplayer.VO
{
	/// <summary>
	/// A player's line of a MOBA match's result: who (fed id, name, level, portrait), kills,
	/// deaths, assists, gold, items, grade, score, whether the match's best, and team.
	/// </summary>
	public class PlayerRecordVO : VariableObject
	{
		public string FedId { get; set; }

		public string PlayerName { get; set; }

		public int Level { get; set; }

		public string Portrait { get; set; }

		public int KillCount { get; set; }

		public int DeathCount { get; set; }

		public int AssistCount { get; set; }

		public int GoldAmout { get; set; }

		public List<string> ActionItems { get; set; } = new List<string>();

		public int Grade { get; set; }

		public int Score { get; set; }

		public bool IsMvp { get; set; }

		public bool IsBlueTeam { get; set; }
	}
}
