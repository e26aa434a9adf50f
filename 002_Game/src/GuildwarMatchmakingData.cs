using System;

namespace Game
{
	/// <summary>
	/// A clan of the guild war leaderboard as the matchmaking weighs it: its rank, score and last
	/// matches, and the priority penalties it gathered (lower is better).
	/// </summary>
	public class GuildwarMatchmakingData
	{
		public string ClanId { get; set; }

		public string ClanName { get; set; }

		public DateTime LastMatches { get; set; }

		public int Rank { get; set; }

		public int Score { get; set; }

		public int Priority { get; set; }

		// A match needs a clan to attack.
		public bool IsValid()
		{
			return !string.IsNullOrEmpty(ClanId);
		}
	}
}
