/*
 * Presents one champion to the menus by merging per-instance data from HeroDef (instance id, star,
 * level, XP, gear, stats, outfit) with template data from HeroData (class, element, universe,
 * skills, portrait) in the constructor. The constructor does not provide the skill collections or
 * the battle rating, and it fills the six stat blocks only when given a HeroDef. These values are
 * read lazily: a getter that finds its backing field empty asks the InventoryBridge obtained
 * through Root to fill this object, then returns whatever the field holds. Skills, ValidSkills and
 * BattleRating dereference Root directly, so Root must be set before they are read, while the stat
 * getters return null when Root or its bridge is missing. Display properties turn the zero-based
 * star and level into one-based numbers, and helper methods build localization ids and asset paths
 * from HeroID, Type and Universe.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UserInterface.Managers;
using UserInterface.Controls;

using Game;
using Ixtarex.Engine;
using StarComponent = UserInterface.Controls.StarComponent;
using MainStats = Game.Stats.MainStats;

using CharClass = Game.CharacterComponent.CharClass;

namespace UserInterface.Bridges.PlayerProfile.VO
{
    public class ChampionVO : VariableObject
    {
        /// <summary>
        /// Backing caches for the lazy getters below; null (or no value, for _battleRating) means
        /// not yet filled and triggers an InventoryBridge call on the next read.
        /// </summary>
        private Dictionary<int, SkillVO> _skills;
        private List<SkillVO>            _validSkills;
        private int? _battleRating;
        private MainStats _baseStats;
        private MainStats _preCombatStats;
        private MainStats _MOBAStartBaseStats;
        private MainStats _MOBAStartBonusStats;
        private MainStats _MOBAFinalBaseStats;
        private MainStats _MOBAFinalBonusStats;

        /// <summary>
        /// Supplies the InventoryBridge used by every lazy getter in this class.
        /// </summary>
        public RootManager        Root { get; set; }
        /// <summary>
        /// Keyed by int; GetLeaderSkillDescriptionText looks up the leader skill by its HUD
        /// position cast to int. If the fill call leaves _skills null, a new empty dictionary is
        /// returned each time and is not stored, so the bridge is asked again on every read.
        /// </summary>
        public Dictionary<int, SkillVO> Skills
        {
            get
            {
                if (_skills == null)
                {
                    Root.GetBridge<InventoryBridge>().FillChampionSkillVO(this);
                }
                return _skills  ?? new Dictionary<int, SkillVO>();
            }
            set
            {
                _skills = value;
            }
        } 
        /// <summary>
        /// Same lazy pattern as Skills and filled by the same bridge call; GetLeaderSkill,
        /// GetValidSkillByID and GetPreviewSkills read from this list.
        /// </summary>
        public List<SkillVO> ValidSkills
        {
            get
            {
                if (_validSkills == null)
                {
                    Root.GetBridge<InventoryBridge>().FillChampionSkillVO(this);
                }
                return _validSkills ?? new List<SkillVO>();
            }
            set
            {
                _validSkills = value;
            }
        } 
        /// <summary>
        /// A missing bridge leaves _battleRating without a value, so 0 is returned and the lookup
        /// is retried on the next read. Any value the bridge returns, including 0, is cached. The
        /// setter bypasses the bridge entirely.
        /// </summary>
        public int                BattleRating 
        {
            get
            {
                if (!_battleRating.HasValue)
                {
                    _battleRating = Root.GetBridge<InventoryBridge>()?.GetChampionBattleRating(UniqueID);
                }
                return _battleRating.GetValueOrDefault();
            }

            set
            {
                _battleRating = value;
            }
        }

        /// <summary>
        /// The constructor fills this block and the five below from HeroDef, so the bridge is
        /// consulted only for objects built without a HeroDef or after a block was set to null. One
        /// FillChampionStats call is shared by all six getters.
        /// </summary>
        public MainStats BaseStats
        {
            get
            {
                if (_baseStats == null)
                {
                    Root?.GetBridge<InventoryBridge>()?.FillChampionStats(this);
                }
                return _baseStats;
            }
            set
            {
                _baseStats = value;
            }
        }
        /// <summary>
        /// Read by GetFinalStat, which therefore returns pre-combat values rather than base values.
        /// </summary>
        public MainStats PreCombatStats
        {
            get
            {
                if (_preCombatStats == null)
                {
                    Root?.GetBridge<InventoryBridge>()?.FillChampionStats(this);
                }
                return _preCombatStats;
            }
            set
            {
                _preCombatStats = value;
            }
        }

        public MainStats MOBAStartBaseStats
        {
            get
            {
                if (_MOBAStartBaseStats == null)
                {
                    Root?.GetBridge<InventoryBridge>()?.FillChampionStats(this);
                }
                return _MOBAStartBaseStats;
            }
            set
            {
                _MOBAStartBaseStats = value;
            }
        }

        public MainStats MOBAStartBonusStats
        {
            get
            {
                if (_MOBAStartBonusStats == null)
                {
                    Root?.GetBridge<InventoryBridge>()?.FillChampionStats(this);
                }
                return _MOBAStartBonusStats;
            }
            set
            {
                _MOBAStartBonusStats = value;
            }
        }


        public MainStats MOBAFinalBaseStats
        {
            get
            {
                if (_MOBAFinalBaseStats == null)
                {
                    Root?.GetBridge<InventoryBridge>()?.FillChampionStats(this);
                }
                return _MOBAFinalBaseStats;
            }
            set
            {
                _MOBAFinalBaseStats = value;
            }
        }

        public MainStats MOBAFinalBonusStats
        {
            get
            {
                if (_MOBAFinalBonusStats == null)
                {
                    Root?.GetBridge<InventoryBridge>()?.FillChampionStats(this);
                }
                return _MOBAFinalBonusStats;
            }
            set
            {
                _MOBAFinalBonusStats = value;
            }
        }

        /// <summary>
        /// Set from HeroDef and then overwritten by HeroData in the constructor; NameStrId,
        /// Portrait and GetChampionInfoStrId are all derived from it.
        /// </summary>
        public string  HeroID 
        { 
            get; 
            set; 
        }
        /// <summary>
        /// Removes every "_awk" from HeroID when it contains "awk", e.g. "knight_awk" gives
        /// "knight". An id that contains "awk" without the underscore comes back unchanged.
        /// </summary>
        public string  HeroIdUnawakened
        {
            get
            {
                if (!HeroID.Contains("awk"))
                {
                    return HeroID;
                }

                return HeroID.Replace("_awk", "");
            }
        }

        /// <summary>
        /// Star and Level are zero-based, as MinStar and MaxStar come from HeroData's ZeroBased
        /// fields; the Display properties below add one.
        /// </summary>
        public int     Star 
        { 
            get; 
            set; 
        }
        public int     Level 
        { 
            get; 
            set; 
        }
        public int     XP 
        { 
            get; 
            set; 
        }

        public DateTime Obtained
        {
            get;
            set;
        }
        public bool    IsLocked 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Stays -1 unless the constructor copies HeroDef.Instance, so an object built without a
        /// HeroDef keeps -1. BattleRating passes this id to the bridge.
        /// </summary>
        public int UniqueID
        {
            get;
            set;
        } = -1;

        public DateTime CoopNextPossibleUse { get; set; }

        public int CoopUseCount { get; set; }

        public List<int> GearUniqueIDs 
        { 
            get; 
            set;
        }

        public bool IsArenaDefenseMember 
        { 
            get; set; 
        }

        public bool IsGuildwarDefenseMember
        {
            get;
            set;
        }

        public string Family 
        { 
            get; 
            set; 
        }
        public string Group 
        { 
            get; 
            set; 
        }
        public CharClass Type 
        { 
            get; 
            set; 
        }
        public Element Element 
        { 
            get; 
            set; 
        }
        public Universe Universe 
        { 
            get; 
            set; 
        }
        public bool Awakened 
        { 
            get; 
            set; 
        }
        public bool CanBeAwakened
        {
            get;
            set;
        }
        public bool CanBePoweredUp
        {
            get;
            set;
        }
        public bool CanBeWonInGacha { get; set; }

        public string Portrait 
        { 
            get; 
            set; 
        }

        public string TemplatePath
        {
            get;
            set;
        }

        public int    MinStar
        {
            get;
            set;
        }

        public string LocId
        {
            get;
            set;
        }

        public bool IsWeak
        {
            get;
            set;
        }
        public bool CanBeUsedInCombat
        {
            get;
            set;
        }

        public Stats.Type? LeaderTraitStat
        {
            get;
            set;
        }

        public float LeaderTraitPercentageBoost
        {
            get;
            set;
        }

        public bool IsMOBACompatible
        {
            get;
            set;
        }

        public List<HeroStrength> Strengths 
        { 
            get; 
            set;
        }
        public List<GearSetData.Type> RecommendedGear 
        { 
            get; 
            set;
        }

        public string EquippedOutfit
        {
            get;
            set;
        }

        public OutfitDef Outfit
        {
            get;
            set;
        }

        public Saga Saga
        {
            get;
            set;
        }

        public bool IsMaxEvolution
        {
            get;
            set;
        }

		public bool IsRep
		{
			get;
			set;
		}

        public bool IsLending
        {
            get;
            set;
        }

        public bool IsFriendLending
        {
            get;
            set;
        }

        public bool IsChampion
        {
            get;
            set;
        }

        public bool IsInUse
        {
            get;
            set;
        }

        public bool HasLeaderSkill
        {
            get;
            set;
        }

        /// <summary>
        /// Recomputed from the current Star on each read, so changing Star, as RewardVO does for
        /// champion previews, also changes the level cap.
        /// </summary>
        public int MaxLevel
        {
            get
            {
                return StatsComponent.GetMaxLevelForStar(Star);
            }
        }

        /// <summary>
        /// One-based forms for display: a stored Star of 4 shows as 5, and a stored Level of 0
        /// shows as 1.
        /// </summary>
        public int DisplayMaxLevel
        {
            get
            {
                return MaxLevel + 1;
            }
        }

        public int DisplayLevel
        {
            get
            {
                return Level + 1;
            }
        }

        public int DisplayStar
        {
            get
            {
                return Star + 1;
            }
        }

        public int DisplayMaxStar
        {
            get
            {
                return MaxStar + 1;
            }
        }

        public int StatsCount
        {
            get
            {
                return 56;
            }
        }

        /// <summary>
        /// Cumulative XP thresholds as LevelPercent treats them: XPForPreviousLevel is where the
        /// current level starts and XPForLevel where it ends. The constructor does not set either,
        /// so callers must assign them.
        /// </summary>
        public int XPForLevel
        {
            get;
            set;
        }

        public int XPForPreviousLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Zero-based, taken from HeroData.ZeroBasedMaxStar; DisplayMaxStar adds one.
        /// </summary>
        public int MaxStar
        {
            get;
            set;
        }

        /// <summary>
        /// Progress through the current level as a fraction. It is 1 at or above MaxLevel and 0
        /// when all XP data is unset; otherwise (XP - XPForPreviousLevel) / (XPForLevel -
        /// XPForPreviousLevel). With XP 150 and thresholds 100 and 300, this gives 50 / 200 = 0.25.
        /// </summary>
        public float LevelPercent
        {
            get
            {
                if (Level >= MaxLevel)
                {
                    return 1.0f;
                }
                if (XPForLevel == 0 && XP == 0 && XPForPreviousLevel == 0)
                {
                    return 0.0f;
                }
                return (this.XP - this.XPForPreviousLevel) / (float)(this.XPForLevel - this.XPForPreviousLevel);
            }
        }

        /// <summary>
        /// Awakened takes precedence over everything else. A non-awakened champion that cannot be
        /// awakened is Weak, which matches IsWeak as set in the constructor.
        /// </summary>
        public StarComponent.StarType StarType
        {
            get
            {
                if (Awakened)
                {
                    return StarComponent.StarType.Awakened;
                }

                if (CanBeAwakened == false)
                    return StarComponent.StarType.Weak;


                return StarComponent.StarType.Regular;
            }
        }

        public string NameStrId
        {
            get;
            set;
        }

        public string LeaderSkillDescStrId
        {
            get;
            set;
        }

        public string TypeStrId
        {
            get;
            set;
        }

        public string UniverseBackgroundPath
        {
            get;
            set;
        }

        public float UniverseOffset
        {
            get;
            set;
        }

        /// <summary>
        /// A champion is usable only when none of the six blocking flags is set: rep, locked, in
        /// use, lending, guild war defense or arena defense.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return !IsRep && !IsLocked && !IsInUse && !IsLending && !IsGuildwarDefenseMember && !IsArenaDefenseMember;
            }
        }

        public bool Isdead { get; set; }

        public bool IsFreeMobaChampion { get; set; } = false;

        /// <summary>
        /// When this list has entries, GetPreviewSkills shows it in place of ValidSkills.
        /// </summary>
        public List<SkillVO> SkillOverride { get; set; }

        /// <summary>
        /// heroDef is applied first and heroData second, so when both are given, HeroID comes from
        /// heroData. Either argument may be null; the block for a null argument is skipped and its
        /// properties keep their defaults.
        /// </summary>
        public ChampionVO (HeroData heroData, HeroDef heroDef, RootManager root)
        {
            this.Root = root;
            if (heroDef != null)
            {
                this.UniqueID             = heroDef.Instance;
                this.HeroID               = heroDef.HeroID;
                this.Star                 = heroDef.Star;
                this.Level                = heroDef.Level;
                this.XP                   = heroDef.XP;
                this.IsLocked             = heroDef.IsLocked;
                this.GearUniqueIDs        = heroDef.GearUIDs;
                this.BaseStats            = heroDef.BaseStats.Copy();
                this.PreCombatStats       = heroDef.PreCombatStats.Copy();
                this.MOBAStartBaseStats   = heroDef.MOBAStartBaseStats.Copy();
                this.MOBAStartBonusStats  = heroDef.MOBAStartBonusStats.Copy();
                this.MOBAFinalBaseStats   = heroDef.MOBAFinalBaseStats.Copy();
                this.MOBAFinalBonusStats  = heroDef.MOBAFinalBonusStats.Copy();
                this.EquippedOutfit       = heroDef.EquippedOutfit;
                this.Outfit               = heroDef.Outfit;
            }
            if (heroData != null)
            {
                this.HeroID                 = heroData.HeroID;
                this.Family                 = heroData.Family;
                this.Group                  = heroData.Group;
                this.Type                   = heroData.CharacterClass;
                this.Element                = heroData.Element;
                this.Universe               = heroData.Universe;
                this.Awakened               = heroData.Awakened;
                this.CanBeAwakened          = heroData.CanBeAwakened;
                this.CanBePoweredUp         = heroData.CanBePoweredUp;
                this.CanBeUsedInCombat      = heroData.CanBeUsedInCombat;
                this.TemplatePath           = heroData.TemplatePath;
                this.MinStar                = heroData.ZeroBasedMinStar;
                this.MaxStar                = heroData.ZeroBasedMaxStar;
                this.LocId                  = heroData.LocId;
                this.LeaderTraitStat        = heroData.LeaderTraitStat;
                this.Saga                   = heroData.Saga;
                this.IsMaxEvolution         = heroData.IsMaxEvolution;
                if (LeaderTraitStat.HasValue)
                {
                    if (LeaderTraitStat.Value.IsPercentageStat())
                    {
                        this.LeaderTraitPercentageBoost = heroData.LeaderTraitFlatBoost; 
                    }
                    else
                    {
                        this.LeaderTraitPercentageBoost = heroData.LeaderTraitPercentageBoost;
                    }
                }
                this.IsMOBACompatible       = heroData.MOBACompatible;
                this.Strengths              = heroData.Strengths; 
                this.RecommendedGear        = heroData.RecommandedGear;
                this.CanBeWonInGacha        = heroData.CanBeWonInGacha;
                // Guarantees at least one strength entry by adding a Villain quality with no tag
                // when the template has none.
                if (Strengths.Count == 0)
                {
                    this.Strengths.Add(new HeroStrength() { Quality = QualityType.Villain, Tag = TagType.None });
                }

                // HasLeaderSkill drives the early return in GetLeaderSkillDescriptionText.
                this.HasLeaderSkill = heroData.Skills.ContainsKey(SkillComponent.SkillHudPositionId.LEADERSKILL);
                this.IsWeak         = !heroData.CanBeAwakened && !heroData.Awakened;
                this.NameStrId      = "champions.name_" + this.HeroID;
                // TypeStrId lowercases the enum member name of Type, so the localization key
                // depends on the CharClass member names.
                this.TypeStrId      = "menu.roles_" + Type.ToString().ToLower();
                // Both universe helpers read Universe, so they must run after it is assigned
                // above.
                this.UniverseBackgroundPath = GetUniversePath();
                this.UniverseOffset         = GetUniverseOffset();

                // Portrait is resolved in priority order. First comes the template icon path cut
                // to start at "heroPortraits/" (e.g. "ui/heroPortraits/a.png" gives
                // "heroPortraits/a.png"). Next is a fixed image for ids containing both "tower"
                // and "moba", then the id with the lowercased saga name removed for saga heroes,
                // and finally the plain id.
                if(!string.IsNullOrEmpty(heroData.IconPath))                
                {
                    this.Portrait      = heroData.IconPath.Substring(heroData.IconPath.IndexOf("heroPortraits/"));
                }
                else if(heroData.HeroID.Contains("tower") && heroData.HeroID.Contains("moba"))
                {
                    this.Portrait = "heroPortraits/" + "mobatower_red.png";
                }
                else if (heroData.Saga != Saga.None)
                {
                    this.Portrait      = "heroPortraits/" + heroData.HeroID.Replace(heroData.Saga.ToString().ToLower(), "") + ".png";
                }
                else
                {
                    this.Portrait      = "heroPortraits/" + heroData.HeroID + ".png";
                }
            }
        }

        /// <summary>
        /// A plain cast from index to Stats.Type; no range check is made.
        /// </summary>
        public Stats.Type GetStatType(int index)
        {
            return (Stats.Type) index;
        }

        public string GetStatName(Stats.Type stat)
        {
            return stat.ToString();
        }

        public string GetStatNameText(Stats.Type type)
        {
            return GetStatNameText(type.ToString());
        }
        public string GetStatNameText(string type)
        {
            // Builds the key by prefixing the stat name with "statsName.", e.g. a stat named X
            // uses key "statsName.X".
            return LocalizationManager.FromStringID("statsName." + type);
        }

        public float GetBaseStat(Stats.Type stat)
        {
            // Reads through the lazy BaseStats getter, so this may trigger a bridge fill.
            return BaseStats[stat];
        }

        public List<SkillVO> GetPreviewSkills()
        {
            // Uses SkillOverride when it has entries, otherwise ValidSkills, which may trigger a
            // bridge fill.
            return ((SkillOverride == null) || ( SkillOverride.Count <= 0)) ? ValidSkills : SkillOverride;
        }

        public float GetFinalStat(Stats.Type stat)
        {
            return PreCombatStats[stat];
        }

        /// <summary>
        /// Each of the four MOBA readers indexes its own lazily filled stat block.
        /// </summary>
        public float GetMobaStartBaseStat(Stats.Type stat)
        {
            return MOBAStartBaseStats[stat];
        }

        public float GetMobaStartBonusStat(Stats.Type stat)
        {
            return MOBAStartBonusStats[stat];
        }

        public float GetMobaFinalBaseStat(Stats.Type stat)
        {
            return MOBAFinalBaseStats[stat];
        }

        public float GetMobaFinalBonusStat(Stats.Type stat)
        {
            return MOBAFinalBonusStats[stat];
        }

        public SkillVO GetSkillByID(string skillID)
        {
            // Returns the first matching skill, or null when none matches, because the default
            // KeyValuePair has a null Value.
            return Skills.FirstOrDefault(skill => skill.Value.SkillID == skillID).Value;
        }

        public SkillVO GetValidSkillByID(string skillID)
        {
            return ValidSkills.FirstOrDefault(skill => skill.SkillID == skillID);
        }

        public string GetLeaderSkillDescriptionText()
        {
            // Without a leader skill, the localized "none" text is returned and Skills is never
            // touched.
            if (!HasLeaderSkill)
                return LocalizationManager.FromStringID("menu.common_none");

            // The leader skill sits under its HUD position in Skills. Description variables, when
            // present, are substituted into the text.
            SkillVO leaderSkill = Skills[(int)SkillComponent.SkillHudPositionId.LeaderSkill];
            if (leaderSkill.DescVariables != null)
                return LocalizationManager.ParseStringID(leaderSkill.DescriptionLocId, leaderSkill.DescVariables);
            else
                return LocalizationManager.FromStringID(leaderSkill.DescriptionLocId);
        }

        public SkillVO GetLeaderSkill()
        {
            // Returns the fifth valid skill, or null when ValidSkills has fewer than five entries.
            return ValidSkills.ElementAtOrDefault(4); 
        }

        public string GetUniversePath()
        {
            // Maps pairs of consecutive universe values onto one background. A value of 0 is
            // treated as 1, then floor((u + 1) / 2) sends 1 and 2 to 1 and 3 and 4 to 2. The
            // result is written after a literal 0, as in "..._01_d.tga".
            int universe = (int)Universe;
            if (universe == 0) universe = 1;
            universe = (int)Math.Floor((universe + 1) * 0.5f);
            return string.Format("3d/Menus/Inventory/socialhub_character_background_0{0}_d.tga", universe);
        }

        public string GetUniverseVfxPath()
        {
            string prefix = "3d/VFX/menus/inventory/vfx_menus_inventory_background_";
            switch(Universe)
            {
                case Universe.CyberPunk:    return prefix + "city.bdae";
                case Universe.Desert:  return prefix + "desert.bdae";
                case Universe.EasternFantasy: return prefix + "asia.bdae";
                case Universe.WesternFantasyCastle: return prefix + "castle.bdae";
                case Universe.WesternFantasyForest:  return prefix + "forest.bdae";
                // Any universe without its own case uses the castle effect.
                default:               return prefix + "castle.bdae";
            }
        }

        public float GetUniverseOffset()
        {
            // Companion to GetUniversePath: within each pair sharing a background, the even value
            // gets an offset of 0.5 and the odd value 0. A value of 0 is treated as 1 and so gets
            // 0.
            int universe = (int)Universe;
            if (universe == 0) universe = 1;
            if (universe % 2 <= 0)
            {
                return 0.5f;
            }
            return 0.0f;
        }

        public string GetChampionInfoStrId()
        {
            // Unlike HeroIdUnawakened, this strips "_awk" only when the Awakened flag is set, not
            // whenever the id contains it.
            string heroID = this.HeroID;
            if ((this.Awakened))
            {
                heroID = this.HeroID.Replace("_awk", "");
            }
            return "championinfo."+ heroID + "_desc";
        }

        public bool GetIsTypeChampion()
        {
            // Only the NONE and GUILD classes are excluded; every other class counts as a
            // champion.
            switch(Type)
            {
                case Game.CharacterComponent.CharClass.NONE:
                case Game.CharacterComponent.CharClass.GUILD:
                    return false;
                default:
                    return true;
            }
        }
    }
}
