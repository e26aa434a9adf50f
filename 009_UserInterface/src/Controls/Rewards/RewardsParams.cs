/*
 * Carries the arguments for opening a rewards menu: the reward list, a booster-display flag, a
 * speed-stone flag and an optional gear reward. Only the reward list has no default.
 */
using System.Collections.Generic;

using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Flash.B;


namespace UserInterface.Controls.Rewards
{
	public class RewardsParams
	{
		public List<RewardVO> Rewards;
		public bool ShowBooster;
		public RewardVO GearReward; // this is filled when user clicks on a mobagearreward_summoned_bottom
		public bool UseSpeedStone;
		
		public RewardsParams(List<RewardVO> rewards, bool showBooster = false, RewardVO gearReward = null, bool useSpeedStone = false)
		{
			Rewards = rewards; 
			ShowBooster = showBooster;
			UseSpeedStone = useSpeedStone;
			GearReward = gearReward;

		}
	}
}
