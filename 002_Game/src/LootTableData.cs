using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// A row of a design loot table (gacha, black market, ads): what it gives, how many, and its
	/// weight (Rate) against the table's other rows.
	/// </summary>
	public class LootTableData
	{
		public string Id { get; set; }
		public float Rate { get; set; }
		public int MinAmount { get; set; }
		public int MaxAmount { get; set; }
		public int SellPrice { get; set; }
		public string DescriptionLoc { get; set; }

		// The loot tables' roll: a row by weight, and the reward it gives.

		/// <summary>
		/// Rolls one row of the table by weight and makes its reward; null when the table is
		/// empty or the row gives nothing.
		/// </summary>
		public static LevelRewardData Generate(PlayerProfileComponent profile, List<LootTableData> lootTable, GameDatabase gameDb, GearDataComponent gearData, int rollIndex = 0)
		{
			if (lootTable == null || lootTable.Count == 0)
			{
				return null;
			}
			float roll = GameRandom.NonDeterministic.NextFloatInRange(0f, lootTable.Sum(x => x.Rate));
			LootTableData picked = lootTable.Last();
			foreach (var loot in lootTable)
			{
				if (roll < loot.Rate)
				{
					picked = loot;
					break;
				}
				roll -= loot.Rate;
			}
			var reward = picked.GenerateRewards(profile, gameDb, gearData, rollIndex);
			if (reward != null)
			{
				reward.Amount = GameRandom.NonDeterministic.Next(picked.MinAmount, Math.Max(picked.MinAmount, picked.MaxAmount) + 1);
				reward.SellPrice = picked.SellPrice;
			}
			return reward;
		}

		/// <summary>
		/// The reward this row gives: a champion when its id names one, else the currency or item
		/// of that id.
		/// </summary>
		public virtual LevelRewardData GenerateRewards(PlayerProfileComponent profile, GameDatabase gameDb, GearDataComponent gearData, int rollIndex)
		{
			if (gameDb?.GetHeroData(Id) != null)
			{
				return new HeroReward { Id = Id, Amount = MinAmount };
			}
			return new CurrencyReward { Id = Id, Amount = MinAmount };
		}

		public virtual bool CanGenerateHero(GameDatabase gameDb, HeroData heroData)
		{
			return heroData != null && Id == heroData.HeroID;
		}

		public virtual string ToDebugString()
		{
			return $"{GetType().Name} {Id} rate={Rate} amount={MinAmount}-{MaxAmount}";
		}
	}

	/// <summary>
	/// A row that gives the item its id names.
	/// </summary>
	public class GenericLootTableData : LootTableData
	{
	}

	/// <summary>
	/// A row that gives a champion at a star tier.
	/// </summary>
	public class ChampionLootTableData : LootTableData
	{
		public int Tier { get; set; }

		// The chance the champion comes awakened, whether it is locked, and the elements and
		// roles it may be of (Exclude: champions to avoid).
		public float AwakenedRate { get; set; }
		public bool Locked { get; set; }
		public bool Fire { get; set; }
		public bool Water { get; set; }
		public bool Nature { get; set; }
		public bool Light { get; set; }
		public bool Dark { get; set; }
		public bool Exclude { get; set; }
		public bool MobaCompatible { get; set; }
		public bool OtherCompatible { get; set; }
		public bool Tank { get; set; }
		public bool Support { get; set; }
		public bool Marksman { get; set; }
		public bool Assassin { get; set; }
		public bool Mage { get; set; }
		public bool Fighter { get; set; }

		public override LevelRewardData GenerateRewards(PlayerProfileComponent profile, GameDatabase gameDb, GearDataComponent gearData, int rollIndex)
		{
			return new HeroReward { Id = Id, Amount = MinAmount, Star = Math.Max(0, Tier - 1) };
		}
	}
}
