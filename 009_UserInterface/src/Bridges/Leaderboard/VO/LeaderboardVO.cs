/*
 * Plain view objects that carry leaderboard data to the UI. LeaderboardVO holds a board's
 * identity, a list of RankVO entries and one separate Rank entry, and each RankVO holds the
 * details of one ranked player or guild. Both take their DisplayScore flag from the constructor
 * argument.
 */
using System.Collections.Generic;

namespace UserInterface.Bridges.Leaderboard.VO
{
	public class LeaderboardVO
	{
		public int index;

		public string Id { get; set; }
		public string Label { get; set; }
		public string Description { get; set; }

     	public List<RankVO> Ranks { get; set; }

		public bool DisplayScore {get; set;}

		public RankVO Rank;

		public LeaderboardVO(bool displayScore)
		{
			DisplayScore = displayScore;
		}
	}

	public class RankVO : VariableObject
	{
		/// <summary>
		/// Defaults to -1 until a total is assigned.
		/// </summary>
		public int TotalEntries { get; set; } = -1;

		public string Id { get; set; }
		public int Index { get; set; }
		public bool IsRanked { get; set; }
		public int Rank { get; set; }
		public int Score { get; set; }
		public int Level { get; set; }
		public string Name { get; set; }
		public string Portrait { get; set; }
		public string FakePortrait { get; set; }
		public int BattleRating { get; set; }
		public string Alias { get; set; }
		public int Members { get; set; }
		public string GuildName { get; set; }
		public bool IsSelf { get; set; }

		public bool DisplayScore {get; set;}

		public RankVO(bool displayScore)
		{
			DisplayScore = displayScore;
		}
	}	
}
