using System.Collections.Generic;

namespace Game
{
	// Giving a reward to a player: a currency by default; heroes and energies give themselves.
	public partial class LevelRewardData : IRewardData
	{
		// Rewards that are given as soon as they arrive instead of waiting in the inbox.
		public bool IsAutoClaimable => MessagingExtensions.IsAutoClaim(Id ?? string.Empty, Amount);

		// The amount, with the player's boost for it when a bonus is allowed.
		public int GetAmount(PlayerProfileComponent player, bool isBonusAllowed)
		{
			if (!isBonusAllowed || player == null || string.IsNullOrEmpty(Id))
				return Amount;
			return Amount + Amount * player.GetBoost(Id) / 100;
		}

		public virtual void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			player.AddCurrency(Id, GetAmount(player, isBonusAllowed), Source);
		}
	}

	public partial class HeroReward
	{
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			for (int i = 0; i < System.Math.Max(1, Amount); i++)
				player.AddHero(Id, Star, Level);
		}
	}

	/// <summary>
	/// A reward of energy: it may take the energy over its cap.
	/// </summary>
	public partial class EnergyReward : LevelRewardData, TrackableCurrency
	{
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			player.AddEnergy(Id, Amount, Tracking.SpendAction.TRACKING_TODO, Source, LvlType, Mission, null, true);
		}
	}
}
