using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// A loot row that gives a piece of gear of its set, rolled when looted: its rarity and its
	/// tier (star, "One" to "Six") each picked by weight, its slot the row's or any.
	/// </summary>
	public class RolledGearLootTableData : LootTableData
	{
		static readonly string[] TierNames = { "One", "Two", "Three", "Four", "Five", "Six" };

		public GearSetData.Type GearSet { get; set; }

		public Dictionary<string, float> Rarities { get; set; } = new Dictionary<string, float>();

		public Dictionary<string, float> Tiers { get; set; } = new Dictionary<string, float>();

		public int SlotIndex { get; set; } = -1;

		public bool HasSlotIndex => SlotIndex >= 0;

		public override LevelRewardData GenerateRewards(PlayerProfileComponent profile, GameDatabase gameDb, GearDataComponent gearData, int rollIndex)
		{
			string rarity = PickByWeight(Rarities);
			string tier = PickByWeight(Tiers);
			if (gearData == null || rarity == null || tier == null)
			{
				return null;
			}
			int slotIndex = SlotIndex;
			if (!HasSlotIndex && gearData.GearSlots.Count > 0)
			{
				slotIndex = gearData.GearSlots[GameRandom.NonDeterministic.Next(0, gearData.GearSlots.Count)].Id;
			}
			int star = Math.Max(0, Array.IndexOf(TierNames, tier));
			var gear = gearData.GenerateGear(GearSet, GearStatsType.Random, slotIndex, star, (Rarity.Type)Enum.Parse(typeof(Rarity.Type), rarity));
			return new RolledGearReward { Id = Id, Amount = MinAmount, gearInstance = gear };
		}

		// A key picked with the chance of its weight among the positive ones; null when none is.
		static string PickByWeight(Dictionary<string, float> weights)
		{
			var candidates = weights.Where(x => x.Value > 0).ToList();
			if (candidates.Count == 0)
			{
				return null;
			}
			float roll = GameRandom.NonDeterministic.NextFloatInRange(0f, candidates.Sum(x => x.Value));
			foreach (var candidate in candidates)
			{
				if (roll < candidate.Value)
				{
					return candidate.Key;
				}
				roll -= candidate.Value;
			}
			return candidates.Last().Key;
		}
	}
}
