using System.Collections.Generic;

namespace Game
{
	// The reroll's check of its cost, apart from the piece above: it reads the costs as the gacha
	// data writes them (PaymentData).
	public partial class PlayerProfileComponent
	{
		// A reroll needs no roll pending, an owned gear of the minimum level and the chosen cost.
		GearSubStatsRerollStatus ValidateRerollGearSubStats(List<PaymentData> costs, int minGearLevel, int gearUID, int costIndex, out GearInstance gear)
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
	}
}
