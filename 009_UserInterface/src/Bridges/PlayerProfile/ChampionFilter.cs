using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.PlayerProfile
{
    /// <summary>
    /// Nullable flags follow the same pattern throughout: null leaves that condition unset, while
    /// true or false asks for that value.
    /// </summary>
    public class ChampionFilter
    {
        public int Star 
        { 
            // Reads back only the lower bound, so after a negative assignment this returns the
            // negative value, not the maximum.
            get
            {
                return StarMin;
            }
            set
            {
                if (value >= 0 )
                    StarMin = StarMax = value;
                else
                {
                    StarMin = value;
                    StarMax = StatsComponent.MaxNumberOfStars;
                }
            }
        }
        
        public int StarMin { get; set; }
        public int StarMax { get; set; }
        public int LevelMin { get; set; }
        
        public int ExceptionId { get; set; }
        
        public bool IsMaxEvolution { get; set; }
        
        /// <summary>
        /// When not null or empty, this filter will exclude all the heroes in the list
        /// </summary>
        public List<int> ExceptionIds { get; set; }

        /// <summary>
        /// When not null or empty, the list will only display heroes being candidates for this target
        /// </summary>
        public HeroData PowerUpTarget { get; set; }

        /// <summary>
        /// When not null or empty, the list will only display heroes of this family
        /// </summary>
        public string Family { get; set; }

        /// <summary>
        /// Element Filter = No Filter when the array is null or empty
        /// </summary>
        public Element[] Elements { get; set; }

        /// <summary>
        /// True to show not unlocked heroes
        /// </summary>
        public bool ShowLocked { get; set; }

        /// <summary>
        /// True to show only heroes at max level
        /// </summary>
        public bool? OnlyMaxLevel { get; set; }

        /// <summary>
        /// Sorting Conditions ( array )
        /// </summary>
        public List<ChampionFilterSortType> SortConditions { get; set; }

        /// <summary>
        /// Descending Sort
        /// </summary>
        public bool SortDescending { get; set; }

        public bool? SortAvailable { get; set; }

        public bool SortElement { get; set; }

        public bool SortFamily { get; set; }

        /// <summary>
        /// True to show only heroes that could be added to your battles.
        /// </summary>
        public bool? CanBeUsedInCombat { get; set; }
        public bool? MOBACompatible { get; set; }

        public bool? Awakened { get; set; }
        
        public bool? HasBeenObtained { get; set; }
        
        public CharacterComponent.CharClass? Role { get; set; }

        public bool ShowHidden { get; set; }

        /// <summary>
        /// False leaves out the heroes that wear gear.
        /// </summary>
        public bool ShowEquipped { get; set; }

        /// <summary>
        /// OWNED: the profile's heroes only.
        /// </summary>
        public InventoryBridge.OwnedStatus? OwnedType { get; set; }

        /// <summary>
        /// True to show only heroes whose level is not above the player's.
        /// </summary>
        public bool? IsUserLevel { get; set; }

        /// <summary>
        /// False keeps one champion per hero.
        /// </summary>
        public bool? HasDuplicates { get; set; }

        /// <summary>
        /// True to show only heroes in their true (base) form.
        /// </summary>
        public bool? IsTrueForm { get; set; }

        /// <summary>
        /// -1: no condition on the hero's clan.
        /// </summary>
        public int HasClan { get; set; }

        /// <summary>
        /// The team the list is for (null: none).
        /// </summary>
        public List<int> Team { get; set; }

        /// <summary>
        /// Defaults give an open filter: locked and hidden heroes shown, every element included,
        /// descending sort with element and family sorting on.
        /// </summary>
        public ChampionFilter(
            int star = -1, 
            int levelMin = -1, 
            Element[] elements = null, 
            bool showLocked = true, 
            bool sortDescending = true, 
            bool? canBeUsedInCombat = null,
            bool? mobaCompatible = null,
            int exceptionId = -1,
            bool? sortAvailable = null,
            bool? awakened = null,
            bool? hasBeenObtained = null,
            CharacterComponent.CharClass? role = null,
            bool sortElement = true,
            bool sortFamily = true,
            bool showHidden = true,
            bool? onlyMaxLevel = null,
            bool showEquipped = true,
            int isUnlocked = -1,
            int hasClan = -1,
            List<int> team = null,
            bool? isUnawakened = null,
            bool? hasDuplicates = null,
            bool? isMobaCompatible = null,
            bool? isTrueForm = null)
        {
            // A null element list is replaced by every Element value, so the constructed filter
            // always holds an explicit list rather than null.
            if (elements == null)
                elements = (Element[]) System.Enum.GetValues(typeof(Element));
            ExceptionId = exceptionId;
            // Goes through the Star setter, so the default of -1 yields an open star range up to
            // the maximum.
            Star = star;
            LevelMin = levelMin;
            Elements = elements;
            ShowLocked = showLocked;
            ShowHidden = showHidden;
            SortDescending = sortDescending;
            CanBeUsedInCombat = canBeUsedInCombat;
            MOBACompatible = mobaCompatible;
            SortAvailable = sortAvailable;
            SortElement = sortElement;
            SortFamily = sortFamily;
            Awakened = awakened;
            HasBeenObtained = hasBeenObtained;
            Role = role;
            OnlyMaxLevel = onlyMaxLevel;
            ShowEquipped = showEquipped;
            // 1 asks for unlocked heroes only, 0 for locked ones too (as -1, no condition).
            if (isUnlocked == 1)
                ShowLocked = false;
            HasClan = hasClan;
            Team = team;
            if (isUnawakened != null)
                Awakened = !isUnawakened;
            HasDuplicates = hasDuplicates;
            if (isMobaCompatible != null)
                MOBACompatible = isMobaCompatible;
            IsTrueForm = isTrueForm;
        }
    }
}
