using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A reward of a piece of gear: either a piece already made (Instance) or the set, slot
	/// (-1 for any), zero-based star, rarity and main stat of the piece to make.
	/// </summary>
	public class GearReward : LevelRewardData
	{
		public GearInstance Instance { get; set; }

		public GearSetData.Type GearSet { get; set; }

		public int SlotIndex { get; set; } = -1;

		public int Star { get; set; }

		public int DisplayStar
		{
			get { return Star + 1; }
			set { Star = value - 1; }
		}

		public Rarity.Type Rarity { get; set; }

		public GearStatsType MainStatsType { get; set; } = GearStatsType.Random;

		// Giving gear: the piece already made, else one made of the reward's set, star, rarity and
		// main stat (the slot the reward's, else any) for each of its amount.
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			if (Instance != null)
			{
				player.AddGear(Instance);
				return;
			}
			var slots = player.World.GetGlobalComponent<GearDataComponent>()?.GearSlots;
			for (int i = 0; i < Math.Max(1, Amount); i++)
			{
				int slotIndex = SlotIndex >= 0 || slots == null || slots.Count == 0 ? SlotIndex : slots[GameRandom.NonDeterministic.Next(0, slots.Count)].Id;
				player.AddGear(GearSet, MainStatsType, slotIndex, Star, Rarity);
			}
		}
	}

	public partial class RolledGearReward
	{
		public override void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false)
		{
			if (gearInstance != null)
			{
				player.AddGear(gearInstance);
			}
		}
	}
}
