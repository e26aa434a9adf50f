using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// An owned hero: its design id, progression, equipped gear (by gear instance, -1 for an empty
	/// slot), skill-ups and outfit.
	/// </summary>
	public class HeroDef : InventoryInstance, IGearSetter
	{
		public const int MaxGear = 6;

		public const int MaxStar = 5;

		readonly List<GearInstance> gear = new List<GearInstance>();

		public string HeroID { get; set; }

		public int XP { get; set; }

		public DateTime Obtained { get; set; }

		public List<int> GearUIDs { get; set; } = Enumerable.Repeat(-1, MaxGear).ToList();

		public Dictionary<string, SkillInstance> Skillups { get; set; } = new Dictionary<string, SkillInstance>();

		public string EquippedOutfit { get; set; }

		public OutfitDef Outfit { get; set; }

		public bool IsClone { get; set; }

		// The hero's skills locked in its last fight, as the fight reported them.
		public int SkillLockValues { get; set; }

		public bool IsLocked => Locked;

		public int UniqueID => Instance;

		public IEnumerable<GearInstance> Gear => gear;

		// The zero-based last level of the hero's star.
		public int MaxLevel => StatsComponent.GetMaxLevelForStar(Star);

		// The hero's element, as the champions' table gives it for its id.
		public Element Element => aWorld?.GetGameDatabase()?.GetHeroData(HeroID)?.Element ?? Element.Count;

		// The hero's stats as the game database works them out: out of combat with its gear, outfit
		// and clan bonus, and in a MOBA match at its start and at its full growth, without and with
		// its outfit.
		public Stats.MainStats BaseStats { get; } = new Stats.MainStats();

		public Stats.MainStats PreCombatStats { get; } = new Stats.MainStats();

		public Stats.MainStats MOBAStartBaseStats { get; } = new Stats.MainStats();

		public Stats.MainStats MOBAStartBonusStats { get; } = new Stats.MainStats();

		public Stats.MainStats MOBAFinalBaseStats { get; } = new Stats.MainStats();

		public Stats.MainStats MOBAFinalBonusStats { get; } = new Stats.MainStats();

		public event EventHandler HeroDefChangedEvent;

		public void OnHeroDefChanged()
		{
			HeroDefChangedEvent?.Invoke(this, EventArgs.Empty);
		}

		public Element GetElement()
		{
			return Element;
		}

		/// <summary>
		/// Pads the gear lists to one entry a slot, so they can be read by slot index.
		/// </summary>
		public void EnsureGearSize()
		{
			while (GearUIDs.Count < MaxGear)
				GearUIDs.Add(-1);
			while (gear.Count < MaxGear)
				gear.Add(null);
		}

		public void SetGear(int slotIndex, GearInstance gearInstance)
		{
			EnsureGearSize();
			gear[slotIndex] = gearInstance;
			GearUIDs[slotIndex] = gearInstance?.Instance ?? -1;
		}

		public override InventoryInstance Clone()
		{
			HeroDef clone = (HeroDef)base.Clone();
			clone.GearUIDs = GearUIDs.ToList();
			clone.Skillups = Skillups.ToDictionary(s => s.Key, s => new SkillInstance { Level = s.Value.Level });
			clone.IsClone = true;
			return clone;
		}
	}
}
