using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A reward of experience for the heroes it is given with (the game's tracking counts it as
	/// the heroes' experience, apart from the player's Exp currency).
	/// </summary>
	public class HeroExpReward : LevelRewardData
	{
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			foreach (HeroDef hero in heroes ?? new List<HeroDef>())
				player.AddHeroXP(hero, GetAmount(player, isBonusAllowed));
		}
	}
}
