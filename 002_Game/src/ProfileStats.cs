/*
 * Data types for gear: rarity, new sub-stat counts per level, stat definitions, gear sets, and the
 * bonus a set gives for a number of pieces, plus the main and sub stat values on a piece. Stat
 * values are kept in ProtectedStorage fields and converted to and from float on every get and set.
 * GearStats and its two subclasses derive from PropertyChanger and route every property change
 * through NotifySet; the other classes raise no notifications.
 */
using Ixtarex.Engine.AndroidProtection;

namespace Game
{
    public class Rarity
    {
        public enum Type 
        {
            Common, 
            Magic, 
            Rare, 
            Hero,
            Legendary
        };

        public Type RarityType { get; set; }
        public string Color { get; set; }
        public int NumSubStats { get; set; }
    }
    
    #region Gear

    public class LevelSubStatsData
    {
        public int Level { get; set; } = 0;
        public int NumNewSubStats { get; set; } = 0;
    }
    public class GearStatsDefinition
    {
        public GearStatsType Type { get; set; }
        public Stats.Type GameStatsType { get; set; }
        public StatsFormatType FormatType { get; set; }
        public StatsDataType DataType { get; set; }
        public string Desc { get; set; } = "";
        public string Icon { get; set; } = "";
    }
    
    public class GearSetData
    {
        public enum Type
        {
            // No set: a gear filter's any set.
            NONE = -1,
            Energy = 0,
            Fatal,
            Swift,
            Blade,
            Focus,
            Rage,
            Guard,
            Endure,

            Despair,
            Vampire,
            Violent,
            Hallowed,
            Resilient,
            Withering,
            Blighted,

            Mai,
            Kyo,

            Martial,
            Enduring,
            Potent,
            
            Stalwart,
            
            /// <summary>
            /// Not a set: its value, 21, is the number of real sets from Energy = 0 to Stalwart =
            /// 20, while NONE lies outside that range. New sets must go before Count for this to
            /// hold.
            /// </summary>
            Count
        };

        public Type GearSetType { get; set; } 
        public string Icon { get; set; } = "";
    }

    public class GearSetEffect
    {
        /// <summary>
        /// Starts from 0f, so StatsValue reads 0 until it is set; StatsValue converts through this
        /// field without raising any change notification.
        /// </summary>
        private ProtectedStorage statsValueProtection = (ProtectedStorage)0f;

        public GearSetData.Type GearSetType { get; set; }
        public int NumGear { get; set; }
        public GearStatsType StatsType { get; set; }
        public float StatsValue
        {
            get { return (float)statsValueProtection; }
            set { statsValueProtection = (ProtectedStorage)value; }
        }
        public string Icon { get; set; }
        public string GearSetSkillTemplate { get; set; }
        public bool UniqueGearSetSkill { get; set; }
        public string SellCategory { get; set; }
    }

    public abstract class GearStats : PropertyChanger
    {
        /// <summary>
        /// Each subclass keeps its own ProtectedStorage field behind this float.
        /// </summary>
        public abstract float Value { get; set; }
        protected GearStats()
        { }

        private GearStatsType type;
        public GearStatsType Type
        {
            get { return type; } 
            set { NotifySet(ref type, value); }
        }
    }

    public class MainStats : GearStats
    {
        private ProtectedStorage val;
        [Ixtarex.Templates.TemplateIgnore(true)]
        public override float Value 
        {
            get { return (float)val;} 
            // The float is converted to ProtectedStorage before it is passed to NotifySet.
            set { NotifySet(ref val, (ProtectedStorage)value ); }
        }

        public MainStats()
        {
        }

        /// <summary>
        /// Type is set before Value, and both go through their notifying setters.
        /// </summary>
        public MainStats(GearStatsType type, float value)
        {
            Type = type;
            Value = value;
        }
    }

    public class SubStats : GearStats
    {
        private ProtectedStorage val;
        private bool upgradable = false;

        public override float Value 
        {
            get { return (float)val;} 
            set { NotifySet(ref val, (ProtectedStorage)value); }  
        }        

        public bool Upgradable
        {
            get { return upgradable; } 
            set { NotifySet(ref upgradable, value); } 
        }

        public SubStats()
        {
        }        

        public SubStats(GearStatsType type, float value, bool upgradable)
        {
            Type = type;
            Value = value;
            Upgradable = upgradable;
        }

        /// <summary>
        /// Copies through the setters, so NotifySet runs for Type, Value and Upgradable on the new
        /// object; the source object is not changed.
        /// </summary>
        public SubStats(SubStats subStats)
        {
            this.Type = subStats.Type;
            this.Value = subStats.Value;
            this.Upgradable = subStats.Upgradable;
        }
    }
    #endregion
}
