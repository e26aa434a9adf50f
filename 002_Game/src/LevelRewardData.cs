using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A reward of an item by id and amount, with the mission it came from for tracking.
	/// </summary>
	public class LevelRewardData : IRewardData
	{
		public string Id { get; set; }

		public int Amount { get; set; }

		public Tracking.IncomeSource Source { get; set; }

		public int Step { get; set; }

		public string DifficultyGroup { get; set; }

		public LevelType LvlType { get; set; }

		public string Mission { get; set; }

		public string MessageCtId { get; set; }

		public string MessageTrId { get; set; }

		public bool IsTracked { get; set; }

		// What the reward sells for where it is offered (a loot row's price).
		public int SellPrice { get; set; }

		// Rewards that are given as soon as they arrive instead of waiting in the inbox.
		public bool IsAutoClaimable => MessagingExtensions.IsAutoClaim(Id ?? string.Empty, Amount);

		// The level and star that the game's tracking reports for a reward: a hero's own, none for others.
		public virtual int DisplayLevel => 0;

		public virtual int DisplayStar => 0;

		public LevelRewardData Clone()
		{
			return (LevelRewardData)MemberwiseClone();
		}

		/// <summary>
		/// The reward's kind by its class's name ("HeroReward", "GearReward", "CurrencyReward", ...;
		/// "LevelRewardData" for a plain item reward): the reward pop-up picks its view from it.
		/// </summary>
		public string GetRewardType() => GetType().Name;

		/// <summary>
		/// The reward's name in the player's language: the champion's, the currency's, else the
		/// gear set's; the id itself when there is no name for it.
		/// </summary>
		public string GetLocalization(PlayerProfileComponent profile)
		{
			var world = profile?.World;
			string locId = null;
			if (world != null && Id != null)
			{
				locId = world.GetGlobalComponent<GameDatabase>()?.GetHeroData(Id)?.LocId
					?? world.GetGlobalComponent<MetaComponent>()?.GetCurrency(Id)?.LocId;
			}
			if (locId == null)
			{
				var gear = this as GearReward;
				return gear != null ? gear.GearSet.ToString() : Id;
			}
			var lang = world.EnumerateActiveComponents<GameLocalizationComponent>().FirstOrDefault();
			return lang != null ? lang.FormatString(locId) : locId;
		}

		// Giving a reward to a player: a currency by default; heroes and energies give themselves.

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

		// Which rewards a watched ad (or, where ads are replaced, the replacement's counter) gives a second time.

		// Soft and hard currency, and the adventure energy (not the PvP or SNK energy).
		public bool CanBeMultipliedByWatchingAds()
		{
			if (this is CurrencyReward)
			{
				return Id == "Soft" || Id == GameCurrenciesIds.Hard;
			}
			return this is EnergyReward && Id != null && !Id.ToLower().Contains("pvp") && !Id.ToLower().Contains("snk");
		}

		public bool CanBeMultipliedByAdsReplacement() => CanBeMultipliedByWatchingAds();
	}

	public partial class HeroReward
	{
		public override int DisplayLevel => Level + 1;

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
