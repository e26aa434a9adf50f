using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public class MOBADataComponent : Component
	{
		// The MOBA levels: the XP each one needs for the next and the respawn delay at that level.
		public class MobaLevelData
		{
			public int XPForNextLevel { get; set; }

			public Time RespawnDelay { get; set; }
		}

		public List<MobaLevelData> Levels { get; set; } = new List<MobaLevelData>();

		// How much the respawn delay grows for each minute of the match.
		public Time RespawnDelayPerMinute { get; set; }

		public int MaxLevel => Levels.Count;

		/// <summary>
		/// What a player gets for a match: the PvP currency and the two currencies of the mode.
		/// </summary>
		public class MobaRewardData
		{
			public int PvPCurrency { get; set; }

			public int CurrencyAmount { get; set; }

			public int CurrencyAmount2 { get; set; }

			// The experience given to the champion the player chose for the match.
			public int ChosenXPAmount { get; set; }
		}

		/// <summary>
		/// The rewards of a MOBA match by its outcome ("Win", "Lose", "Giveup").
		/// </summary>
		public Dictionary<string, MobaRewardData> MobaRewards { get; set; } = new Dictionary<string, MobaRewardData>();

		/// <summary>
		/// The most of one MOBA reward a player can earn in a week.
		/// </summary>
		public class MobaRewardWeeklyCap
		{
			public int RewardAmount { get; set; }
		}

		// The weekly caps by reward id ("Pvp", "LightDarkShard", "OutfitCurrency"); the profile's
		// MOBACurrencyLimits count what was earned against them this week.
		public Dictionary<string, MobaRewardWeeklyCap> MobaRewardsWeeklyCap { get; set; } = new Dictionary<string, MobaRewardWeeklyCap>();

		/// <summary>
		/// A quick chat message of the MOBA: its string id is what is sent to the team.
		/// </summary>
		public class MobaQuickChat
		{
			public string StringId { get; set; }
		}

		/// <summary>
		/// The messages a MOBA player may send his team with one tap (the HUD's quick chat).
		/// </summary>
		public List<MobaQuickChat> MOBAQuickChat { get; set; } = new List<MobaQuickChat>();

		public Time CalculateRespawnDelay(Time gameTime, int level)
		{
			Time delay = (level >= 1 && level <= Levels.Count) ? Levels[level - 1].RespawnDelay : Time.Zero;
			return delay + RespawnDelayPerMinute * (gameTime.Seconds / 60f);
		}
	}
}
