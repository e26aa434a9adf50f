using System;

namespace Game.Data
{
	/// <summary>
	/// A piece of gear of an automated test's gear set: its slot, level, set, quality and main stat.
	/// </summary>
	public class GearSetDefinition : GameData<int>
	{
		public int Slot { get; set; }

		public int Level { get; set; } = 1;

		public string GearSet { get; set; } = string.Empty;

		public string Quality { get; set; } = string.Empty;

		public string MainStat { get; set; } = string.Empty;

		public float MainStatValue { get; set; }

		public override int Id => Slot;

		/// <summary>
		/// The piece worn by the hero (by unique id); null when its main stat names no stat.
		/// </summary>
		public GearInstance GetInstance(int heroUniqueId)
		{
			GearStatsType statType;
			if (!Enum.TryParse(MainStat, out statType))
				return null;
			Rarity.Type quality;
			var gear = new GearInstance
			{
				Instance = Slot,
				SlotIndex = Slot,
				Level = Math.Max(0, Level - 1),
				Star = Enum.TryParse(Quality, out quality) ? (int)quality : 0,
				GearDefID = GearSet,
				MainStats = new MainStats(statType, MainStatValue),
			};
			gear.MakeAssigned(heroUniqueId, Slot);
			return gear;
		}
	}
}
