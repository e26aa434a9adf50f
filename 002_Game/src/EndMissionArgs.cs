using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// What the client tells the profile at the end of a mission: how it ended, the loot it
	/// collected, the potions used, the skill locks chosen and the guild war rounds.
	/// </summary>
	public class EndMissionArgs
	{
		public MissionResult.Status Status { get; set; }

		public bool PlayAnimation { get; set; }

		/// <summary>
		/// The tutorial step to start again from; empty when none.
		/// </summary>
		public string TutoFailId { get; set; }

		public bool UseSpeedStone { get; set; }

		public bool IsAutoReplay { get; set; }

		public Dictionary<string, string> Achievements { get; set; }

		public int? ChampionEventCompletedRounds { get; set; }

		/// <summary>
		/// Skill lock values by hero unique id.
		/// </summary>
		public Dictionary<int, int> SkillLockValueDict { get; set; } = new Dictionary<int, int>();

		public Dictionary<string, int> PotionsEarned { get; set; }

		public Dictionary<string, int> PotionsSpent { get; set; }

		/// <summary>
		/// From 0 to 1; the profile clamps them.
		/// </summary>
		public float RandomLootPercentageCollected { get; set; }

		public float DestructibleLootPercentageCollected { get; set; }

		public List<bool> GuildWarRoundResults { get; set; } = new List<bool>();

		// The deaths of each of the player's champions (by unique id) in the guild war battle.
		public Dictionary<int, int> GuildWarDeathCount { get; set; } = new Dictionary<int, int>();
	}
}
