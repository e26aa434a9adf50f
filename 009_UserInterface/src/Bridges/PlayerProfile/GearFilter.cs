using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.PlayerProfile
{
	/// <summary>
	/// Which gear a gear list shows: equipped or not (null: both), from a star and a level up, of some slots
	/// (none listed: every slot), of a set (NONE: any), leaving out some gear; locked gear shown
	/// or not. Like ChampionFilter, -1 and null leave a condition unset.
	/// </summary>
	public class GearFilter
	{
		public bool? IsEquipped { get; set; }
		public int StarMin { get; set; } = -1;
		public int LevelMin { get; set; } = -1;
		public List<int> SlotIndexes { get; set; } = new List<int>();
		public GearSetData.Type GearSetType { get; set; } = GearSetData.Type.NONE;
		public List<int> ExceptionIds { get; set; }
		public bool ShowLocked { get; set; } = true;

		public GearFilter()
		{
		}

		public GearFilter(bool? isEquipped, int starMin, int levelMin, List<int> slotIndexes, GearSetData.Type gearSetType, List<int> exceptionIds, bool showLocked)
		{
			IsEquipped = isEquipped;
			StarMin = starMin;
			LevelMin = levelMin;
			SlotIndexes = slotIndexes ?? new List<int>();
			GearSetType = gearSetType;
			ExceptionIds = exceptionIds;
			ShowLocked = showLocked;
		}
	}
}
