using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Multiplayer.VO
{
	/// <summary>
	/// A rival of the MOBA rivals' screen: its level at a difficulty, whether the player may fight
	/// it and from when, its portrait, name, level and rewards.
	/// </summary>
	public class RivalVO : VariableObject
	{
		public string Scenario { get; set; }

		public string Mission { get; set; }

		public Difficulty Difficulty { get; set; }

		public bool IsLocked { get; set; }

		public DateTime NextAvailableTime { get; set; }

		// The player level the rival opens at.
		public int UnlockLevel { get; set; }

		public string Avatar { get; set; }

		public string NameStrId { get; set; }

		public int Level { get; set; }

		public List<RewardVO> Rewards { get; set; } = new List<RewardVO>();

		public RivalVO(RivalData data, Difficulty difficulty)
		{
			Difficulty = difficulty;
			if (data == null)
			{
				return;
			}
			Scenario = data.Scenario;
			Mission = data.Mission;
			UnlockLevel = data.PlayerLevel;
			Avatar = data.Avatar;
			NameStrId = data.NameStrId;
			Level = data.Level;
			foreach (LevelRewardData reward in data.Rewards)
			{
				Rewards.Add(new RewardVO { Id = reward.Id, Amount = reward.Amount });
			}
		}
	}
}
