using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// An owned gear: its slot, progression and the hero it is equipped on (-1 when none).
	/// </summary>
	public class GearInstance : InventoryInstance
	{
		public const int MAX_LEVEL = 14;

		public const int MaxStar = 5;

		public int SlotIndex { get; set; }

		public GearSetData.Type GearSetType { get; set; }

		public Rarity.Type RarityType { get; set; }

		public int DisplaySlot => SlotIndex + 1;

		public int Xp { get; set; }

		public string GearDefID { get; set; }

		/// <summary>
		/// The piece's main stat: its type is rolled when the gear is made (Invalid until then) and
		/// its value follows the gear's level and star.
		/// </summary>
		public MainStats MainStats { get; set; } = new MainStats(GearStatsType.Invalid, 0f);

		public List<SubStats> SubStats { get; set; } = new List<SubStats>();

		public int SubStatsUpgradeCount { get; set; }

		public int HeroUniqueID { get; set; } = -1;

		public int HeroUID => HeroUniqueID;

		public bool Equipped => HeroUniqueID != -1;

		public bool IsAssigned => HeroUniqueID != -1;

		public bool IsUnassigned() => HeroUniqueID == -1;

		public void MakeAssigned(int heroUID, int slotIndex)
		{
			HeroUniqueID = heroUID;
			SlotIndex = slotIndex;
		}

		public bool IsMaxLevel() => Level >= MAX_LEVEL;

		// Takes the piece off its hero; it keeps its slot.
		public void MakeUnassigned()
		{
			HeroUniqueID = -1;
		}

		// The piece as a chat message names it: slot, set, star, rarity and level.
		public string GetChatStringFromInstance()
		{
			return $"{DisplaySlot}-{GearSetType}-{DisplayStar}-{RarityType}:{DisplayLevel}";
		}
	}
}
