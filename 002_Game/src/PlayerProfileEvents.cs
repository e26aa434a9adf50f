/*
 * Event argument types for changes around the player profile: currency changes, received and spent
 * currency, energy changes, hero level and XP, player level-up, shop purchases, achievements and
 * rewards to show. Each one is a plain property bag with no logic, so what fills it and what
 * reacts to it lies with the code that raises and handles these events.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.OnlinePlatform;
using Ixtarex.Rules;
using Ixtarex.Utility;

using Game.Tracking;
using Ixtarex.DeltaDNA;

namespace Game
{
	public class CurrencyChangedEventArgs : EventArgs
	{
		public String ChangedCurrency { get; set; }
		/// <summary>
		/// Both amounts are carried rather than a difference, so a listener works out the change
		/// itself: 120 to 90 is a change of -30.
		/// </summary>
		public int OldAmount { get; set; }
		public int NewAmount { get; set; }
	}

	public class CurrencyReceivedArgs : EventArgs
	{
		public string Id { get; set; }
		public int Quantity { get; set; }

		public IncomeSource Source { get; set; }
	}

	public class CurrencySpentArgs : EventArgs
	{
		public string Id { get; set; }
		public int Quantity { get; set; }

		public ItemName SecondCurrency { get; set; }
		public int QuantitySecondCurrency { get; set; }

		public SpendAction Action { get; set; }
		public int Level { get; set; }
		public Screen Location { get; set; }
		/// <summary>
		/// List and single forms exist for both reward data and shop items, so a listener may need
		/// to check each of the four properties.
		/// </summary>
		public List<LevelRewardData> Bought { get; set; }
		public LevelRewardData Item { get; set; }
		public List<ShopItem> ShopBought { get; set; }
		public ShopItem ShopItem { get; set; }
		public string BundleName { get; set; }
		public string SummonLink { get; set; }
		public bool IsTracked { get; set; }
	}

	public class EnergyChangedEventArgs : EventArgs
	{
		public String ChangedEnergy { get; set; }
		public int Delta { get; set; }

		/// <summary>
		/// Carries both a spend action and an income source, so one args type can describe energy
		/// going out or coming in.
		/// </summary>
		public SpendAction Action { get; set; }
		public IncomeSource Source { get; set; }
		public LevelType LvlType { get; set; }
		public string Scenario { get; set; }
		public string Mission { get; set; }
	}

	public class HeroLevelUpEventArgs : EventArgs
	{
		public HeroDef Hero { get; set; }
		public int OldLevel { get; set; }
		public int NewLevel { get; set; }
	}

	public class HeroAddXPEventArgs : EventArgs
	{
		public HeroDef Hero { get; set; }
		public int AddedXP { get; set; }
	}

	public class PlayerLevelUpEventArgs : EventArgs
	{
		public int OldLevel { get; set; }
		public int NewLevel { get; set; }
		public int OldAmountEnergy { get; set; }
		public int HardCurrReward { get; set; }
		public String FedID { get; set; }
	}

	public class BuyItemEventArgs : EventArgs
	{
		public ShopItem Item { get; set; }
	}

	public class AchievementArgs : EventArgs
	{
		public AchievementData Achi { get; set; }
		public AchievementType Type { get; set; }
	}

	public class ShowRewardsEventArgs : EventArgs
	{
		public LevelRewardData Data { get; set; }
	}
}
