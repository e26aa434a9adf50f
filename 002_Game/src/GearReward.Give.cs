using System;
using System.Collections.Generic;

namespace Game
{
	// Giving gear: the piece already made, else one made of the reward's set, star, rarity and
	// main stat (the slot the reward's, else any) for each of its amount.
	public partial class GearReward
	{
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
