/*
 * Describes one piece of gear for the menus, either copied from an owned GearInstance or built as
 * a preview from slot, rarity, set and star. Both constructors derive the same display strings
 * from these inputs. These are a one-based slot localization id, a slot icon path combining slot
 * and rarity, and a rune icon path named after the set. The preview form leaves ownership and stat
 * data empty: MainStats and SubStats stay null and HeroUniqueID stays 0.
 */
using UserInterface.Bridges;

using Game;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class GearVO : VariableObject
	{
        /// <summary>
        /// The first constructor puts GearInstance.Instance into both UniqueID and Instance; the
        /// preview constructor leaves both at 0.
        /// </summary>
        public int    UniqueID 
        { 
            get; set; 
        }

        public string RuneID
        {
            get;
            set;
        }

        public int    HeroUniqueID
        {
            get;
            set;
        }

        public int    Instance 
        { 
            get; set; 
        }

        public string Prefix 
        { 
            get; set; 
        }

        public Rarity.Type RarityType 
        { 
            get; set; 
        }

        public GearSetData.Type GearSetType 
        { 
            get; set; 
        }

        public int    DisplayStar 
        { 
            get; set; 
        }
        public int    DisplayLevel 
        { 
            get; set; 
        }

        public int    Star 
        { 
            get; set; 
        }

        public int    Level 
        { 
            get; set; 
        }

        public int    MaxLevel 
        { 
            get; set; 
        }

        public int    MaxStar 
        { 
            get; set; 
        }

        public int    Xp 
        { 
            get; set; 
        }

        public int    SlotIndex 
        { 
            get; set; 
        }

        public string SlotStringID
        {
            get;
            set;
        }

        public bool   Equipped 
        { 
            get; set; 
        }

        public System.DateTime Obtained
        {
            get;
            set;
        }

        public MainStats MainStats 
        { 
            get; set; 
        }

        public System.Collections.Generic.List<SubStats> SubStats 
        { 
            get; set; 
        }

        public int    SubStatsUpgradeCount 
        { 
            get; set; 
        }

        public int    BattleRating 
        { 
            get; set; 
        }

        public string GearSlotPath           
        { 
            get; set; 
        }
        public string GearRunePath           
        { 
            get; set; 
        }

        /// <summary>
        /// Its meaning depends on the constructor: the substat count for owned gear, but the
        /// numeric rarity for previews.
        /// </summary>
        public int    CurrentRarity          
        { 
            get; set; 
        }

        public bool   HasRandomSubStats 
        { 
            get;
            set;
        }

        public GearVO (GearInstance gearInstance)
        {
            // A null instance yields an object with every property at its default value.
            if (gearInstance != null)
            {
                this.UniqueID           = gearInstance.Instance;
                this.HeroUniqueID       = gearInstance.HeroUniqueID;
                this.Instance           = gearInstance.Instance;
                this.RarityType         = gearInstance.RarityType;
                this.GearSetType        = gearInstance.GearSetType;
                this.Star               = gearInstance.Star;
                this.MaxStar            = GearInstance.MaxStar;
                this.MaxLevel           = GearInstance.MAX_LEVEL;
                this.Level              = gearInstance.Level;
                this.DisplayStar        = gearInstance.DisplayStar;
                this.DisplayLevel       = gearInstance.DisplayLevel;
                this.Xp                 = gearInstance.Xp;
                this.SlotIndex          = gearInstance.SlotIndex;
                // Slot ids are one-based: SlotIndex 0 gives "gear.gear_slot1".
                this.SlotStringID       = "gear.gear_slot" + (SlotIndex + 1);
                this.Equipped           = gearInstance.Equipped;
                this.MainStats          = gearInstance.MainStats;
                this.SubStats           = gearInstance.SubStats;
                this.SubStatsUpgradeCount  = gearInstance.SubStatsUpgradeCount;
                // Pairs the one-based slot with the numeric rarity, e.g. SlotIndex 2 with rarity
                // value 3 gives "gear/slots/gear_slot_03_3.png".
                this.GearSlotPath       = string.Format("gear/slots/gear_slot_0{0}_{1}.png", (SlotIndex + 1), (int) RarityType);
                // The rune icon uses the enum member name of the set type, so renaming a
                // GearSetData.Type member changes the path.
                this.GearRunePath       = ("gear/runes/Rune_" + GearSetType.ToString() + ".png");
                this.CurrentRarity      = this.SubStats.Count; 
            }
        }

        /// <summary>
        /// Builds a preview for an unowned piece: level, XP and DisplayLevel are 0, and DisplayStar
        /// is star + 1. A negative slot is clamped to 0 before the slot strings are built.
        /// </summary>
        public GearVO (int slot, Rarity.Type rarity, GearSetData.Type gearSet, int star)
        {
            RarityType = rarity;
            GearSetType = gearSet;
            Star = star;
            MaxStar = GearInstance.MaxStar;
            MaxLevel = GearInstance.MAX_LEVEL;
            Level = 0;
            DisplayStar = star + 1;
            DisplayLevel = 0;
            Xp = 0;
            SlotIndex = (slot >= 0) ? slot : 0;
            SlotStringID = "gear.gear_slot" + (SlotIndex + 1);
            GearSlotPath = string.Format("gear/slots/gear_slot_0{0}_{1}.png", (SlotIndex + 1), (int)RarityType);
            GearRunePath = ("gear/runes/Rune_" + GearSetType.ToString() + ".png");
            CurrentRarity = (int)RarityType;
        }
	}
}
