/*
 * Holds a gear set's type, effect and stat definition, plus an optional max rarity, tier and slot;
 * these optional nullable values stay null when unset.
 */
using Game;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class GearSetVO : VariableObject
	{
		public GearSetData.Type GearSetType
		{
			get;
			set;
		}
		public GearSetEffect GearSetEffect
		{
			get;
			set;
		}

		public GearStatsDefinition GearStatsDef
		{
			get;
			set;
		}

		public Rarity.Type? GearsMaxRarity
		{
			get;
			set;
		}
		public int? GearsMaxTiers
		{
			get;
			set;
		}

		public int? GearSlot
		{
			get;
			set;
		}
	}
}
