namespace Game
{
	/// <summary>
	/// A reward of a piece of gear: either a piece already made (Instance) or the set, slot
	/// (-1 for any), zero-based star, rarity and main stat of the piece to make.
	/// </summary>
	public partial class GearReward : LevelRewardData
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
	}
}
