/*
 * Carries the previous and new player level, a description and the rewards to show.
 */
using System.Collections.Generic;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class LevelUpVO : VariableObject
	{
		public int PrevLevel;
		public int CurrentLevel;
		public string Description;

		public List<RewardVO> Rewards
		{
			get;
			set;
		}	
	}
}
