using System.Collections.Generic;

namespace Game
{
	public partial class MOBADataComponent
	{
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
	}
}
