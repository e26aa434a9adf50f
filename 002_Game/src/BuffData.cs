using Ixtarex.Util;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Holds type of buff information for Data Driven Objects.
    /// </summary>
    public static class BuffTypeExtensions
    {
        /// <summary>
        /// All beneficial buff types: plain, passive and legendary.
        /// </summary>
        public readonly static BuffType Buffs = BuffType.Buff | BuffType.PassiveBuff | BuffType.LegendaryBuff;

        /// <summary>
        /// All harmful buff types: plain, passive and legendary.
        /// </summary>
        public readonly static BuffType Debuffs = BuffType.Debuff | BuffType.PassiveDebuff | BuffType.LegendaryDebuff;

        /// <summary>
        /// Buff types that are actively applied, including legendary ones.
        /// </summary>
        public readonly static BuffType Active = BuffType.Buff | BuffType.Debuff | BuffType.LegendaryBuff | BuffType.LegendaryDebuff;

        /// <summary>
        /// Passive buff types.
        /// </summary>
        public readonly static BuffType Passive = BuffType.PassiveBuff | BuffType.PassiveDebuff;

        /// <summary>
        /// Legendary buff types.
        /// </summary>
        public readonly static BuffType Legendary = BuffType.LegendaryBuff | BuffType.LegendaryDebuff;
    }

    /// <summary>
    /// Represents a buff/debuff/effect that characters can have.
    /// </summary>
    public class BuffData : IHasId<string>
    {
        public string Id { get; set; }
        public string Category { get; set; }
        public BuffType Type { get; set; }
        public StackingType StackingType { get; set; }
        /// <summary>
        /// Defaults to Champion unless the table gives another character type.
        /// </summary>
        public CharacterType ValidKillerTransferCharacterType { get; set; } = CharacterType.Champion;
        public CharacterType AffectedCharacterTypeFlag { get; set; }
        public bool Internal { get; set; }
        public string Opposite { get; set; }
        public bool CharacterSpecific { get; set; }
        public bool NeedAliveAffecter { get; set; }
        public bool ResistDeath { get; set; }
        public bool TransferedToKiller { get; set; }
        /// <summary>
        /// Null leaves the stack count uncapped by this record.
        /// </summary>
        public int? MaximumNumberOfStacks { get; set; } // could be null
        public string Icon { get; set; }
        public string DisplayLocId { get; set; }

        public bool VFXByElement { get; set; }
        public bool UseAffecterElement { get; set; }
        [PrePoolDynamic(nameof(VFXNumberOfInstancesToPrePool), nameof(VFXNumberOfInstancesToPrePool), null, false)]
        public string VFXTemplate { get; set; }
        /// <summary>
        /// Defaults to 5 and is used both as the count and the limit passed to the pre-pool
        /// attribute for VFXTemplate.
        /// </summary>
        public int VFXNumberOfInstancesToPrePool { get; set; } = 5;
        public string VFXQueue { get; set; }
        public int? VFXPriority { get; set; }
        public bool VFXForceDisplay { get; set; }
        public bool VFXScaleWithAffectedObject { get; set; }
        public bool VFXFireAndForget { get; set; }

        [Sound]
        public string SFXLabel { get; set; }

        public float? DefaultDuration { get; set; }
        /// <summary>
        /// Starts as an empty list so callers can iterate it without a null check.
        /// </summary>
        public List<StatValue> AffectedStats { get; set; } = new List<StatValue>();

        /// <summary>
        /// Used by the buff HUD and stat bonus sources.
        /// </summary>
        public bool Stackable
        {
            get
            {
                // Only SimpleStacking and StackAndReset count as stackable; every other stacking
                // type reports false.
                return this.StackingType == Game.StackingType.SimpleStacking || this.StackingType == Game.StackingType.StackAndReset;
            }
        }

        string IHasId<string>.GetId()
        {
            return Id;
        }

        /// <summary>
        /// Buffs are equal when their Ids match, so two records with the same Id count as one buff
        /// in sets and dictionaries.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is BuffData))
            {
                return false;
            }
            return Id == (obj as BuffData).Id;
        }

        /// <summary>
        /// Hashes the Id to stay consistent with Equals; a null Id throws here.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
