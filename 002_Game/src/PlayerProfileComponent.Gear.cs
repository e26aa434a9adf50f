using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
	// The gear: a piece's level ups and power ups, the reroll of its sub stats, and gear from
	// another profile tied to this one.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Raises a piece one level (up to the last): its experience is the level's, its main stat
		/// follows, and its sub stats grow as the level gives. Returns the sub stat that was added
		/// or grew, if any.
		/// </summary>
		public SubStats LevelUpGear(GearInstance gear)
		{
			if (gear == null || gearDataComponent == null || gearDataComponent.IsMaxLevel(gear))
				return null;
			gear.Level++;
			if (metaDatabase != null)
				gear.Xp = metaDatabase.GetGearXPForLevel(gear.Star, gear.Level);
			gearDataComponent.UpgradeMainStats(gear);
			return gearDataComponent.UpgradeSubStats(gear);
		}

		// Gear that comes from another profile (a lent hero's) is tied to this world and gets its
		// main stat from its level and stars, as the profile's own gear does.
		void InitGear(GearInstance gear)
		{
			gear.aWorld = World;
			SetGearMainStat(gear);
		}

		public class ClientTrackingReRollStatcAcceptedArgs : EventArgs
		{
			public string FedID { get; set; }
			public bool Accepted { get; set; }
		}

		public event EventHandler<ClientTrackingReRollStatcAcceptedArgs> ClientTrackingReRollStatcAccepted;

		// The sub stats rolled for a gear, kept until the player keeps or discards them.
		[SyncReliable]
		public GearSubStats RerollGearSubStats { get; set; }

		// A reroll needs no roll pending, an owned gear of the minimum level and the chosen cost.
		GearSubStatsRerollStatus ValidateRerollGearSubStats(List<ChaosOrbCost> costs, int minGearLevel, int gearUID, int costIndex, out GearInstance gear)
		{
			gear = null;
			if (RerollGearSubStats != null)
				return GearSubStatsRerollStatus.PreviousRerollNotSelected;
			gear = GetGear(gearUID);
			if (gear == null)
				return GearSubStatsRerollStatus.InvalidGearUID;
			if (gear.Level < minGearLevel)
				return GearSubStatsRerollStatus.GearLevelTooLow;
			if (costs == null || costIndex < 0 || costIndex >= costs.Count)
				return GearSubStatsRerollStatus.InternalError;
			var cost = costs[costIndex];
			if (!HasEnoughCurrency(cost.PrimaryCurrencyId, cost.PrimaryCurrencyQty)
				|| (!string.IsNullOrEmpty(cost.SecondaryCurrencyId) && !HasEnoughCurrency(cost.SecondaryCurrencyId, cost.SecondaryCurrencyQty)))
				return GearSubStatsRerollStatus.NotEnoughCurrency;
			return GearSubStatsRerollStatus.Success;
		}

		// Only the gear whose roll is pending can take or drop it.
		RerolledGearSubStatsSelectionStatus ValidateSelectRerolledGearSubStats(int gearUID, out GearInstance gear)
		{
			gear = GetGear(gearUID);
			if (gear == null)
				return RerolledGearSubStatsSelectionStatus.InvalidGearUID;
			if (RerollGearSubStats == null || RerollGearSubStats.Instance != gear.Instance)
				return RerolledGearSubStatsSelectionStatus.RerollNotDone;
			return RerolledGearSubStatsSelectionStatus.Success;
		}

		public Task<GearSubStatsRerollResponse> RerollGearSubStatsTask(CancellationToken ct, int gearUID, int costIndex)
		{
			return RerollGearSubStatsRequest(gearUID, costIndex);
		}

		// A developer's power ups never fail while this is set.
		public bool DebugBoostedPowerUpRate { get; set; }

		// The owned gear of each id, or null when one of them is not owned.
		List<GearInstance> GearIdsToInstances(List<int> gearUIDs)
		{
			var gears = gearUIDs.Select(GetGear).ToList();
			return gears.Contains(null) ? null : gears;
		}

		// What the materials give: the experience each holds plus that of a first level gear of
		// its star.
		int GetGearXp(GearInstance gear, List<GearInstance> materials)
		{
			return materials.Sum(material => material.Xp + metaComponent.GetGearXPForLevel(material.Star, 1));
		}

		// Each material costs the soft currency of one power up of the gear at its level.
		int ComputeUpgradeCost(GearInstance gear, List<GearInstance> materials)
		{
			return materials.Count * metaComponent.GetGearPowerUpCostValueOld(gear.Star, gear.Level);
		}

		// Adds the experience and levels the gear up to the level it reaches, at most its maximum;
		// gives the number of level ups.
		int PowerUpGearWithXp(GearInstance gear, int xp)
		{
			gear.Xp += xp;
			int level = Math.Min(GearInstance.MAX_LEVEL, metaComponent.GetGearLevelForXP(gear.Star, gear.Xp));
			int levelUps = 0;
			while (gear.Level < level)
			{
				LevelUpGear(gear);
				levelUps++;
			}
			return levelUps;
		}

		// A material leaves the inventory and the hero that wore it.
		void RemoveGear(GearInstance gear)
		{
			if (gear.Equipped)
			{
				var hero = GetHero(gear.HeroUniqueID);
				if (hero != null && gear.SlotIndex < hero.GearUIDs.Count && hero.GearUIDs[gear.SlotIndex] == gear.Instance)
					hero.GearUIDs[gear.SlotIndex] = -1;
			}
			Gear.Remove(gear);
		}
	}
}
