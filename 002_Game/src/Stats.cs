/*
 * Holds a unit's full set of numeric attributes, with one ProtectedStorage slot per Type kind,
 * indexed by the kind's ordinal. Named properties, the int indexer and the Type indexer all lead
 * into GetIndex and SetIndex. Every write through SetIndex raises a "stats" property change, so
 * bulk operations such as Clear and Add notify once per slot. The constructor creates the slots,
 * then sets the multiplier-style kinds to 1 and MinimumResistanceProbability to 0.15, so a fresh
 * instance differs from a cleared one. MainStats is a detached float snapshot of only the eleven
 * BasicStats kinds; it can be taken from a full Stats or turned back into one.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.AndroidProtection;
using Ixtarex.Sequences;

namespace Game
{
    public partial class Stats : PropertyChanger
    {
        [Scriptable]
        public enum Type
        {
            Health,
            HealthPerSecond,
            Attack,
            Defense,
            AttackSpeed,
            MoveSpeed,
            Range,
            CritRate,
            CritDamage,
            CritResistance,
            Accuracy,
            Resistance,
            DamagePerSecond,
            DamageFlatIncrease,
            DamageFlatReduction,
            DamageReflection,
            DamageDealtMultiplier,
            DamageReceivedMultiplier,
            DOTDamageReceivedMultiplier,
            HealDealtMultiplier,
            HealReceivedMultiplier,
            HealthPassive,
            Glancing,
            Endure,
            EndurePassive,
            MortalWounds,
            Blind,
            Immunity,
            Invulnerability,
            BuffBlocker,
            BuffShield,
            DebuffShield,
            SkillCooldownIncreaseBlocker,
            SkillCooldownReductionBlocker,
            Immobility,
            Evasion,
            BuffTenacity,
            DebuffTenacity,
            SkillCooldownSpeed,
            SkillCooldownSpeed_Tutorial,
            HealthLeech,
            StunRate,
            ApplyBlight,
            RemoveBlight,
            ApplyWithering,
            Silence,
            LegendaryResistance,
            MinimumResistanceProbability,
            PVECharacterAttackSpeedMultiplier,
            SuperDamageMultiplier,
            HyperdriveFillRate,
            BasicSkillDamageMultiplier,
            AllyDefShield,
            DelayDamage,
            SharedDamage,
            MOBARestrictedVision,

            /// <summary>
            /// Count equals the number of real kinds (56 here) and must stay right after the last
            /// one. It sizes the stats array and bounds the loops in Clear, Set and Add.
            /// </summary>
            Count,
            // Kinds the inventory's awakening rows leave out; no stat of this game holds them (negative: Count stays the size).
            InvalidStat = -1,
            AngerImmunity = -2,
        }

        /// <summary>
        /// A plain float copy of the BasicStats kinds, not tied to any Stats instance. Later
        /// changes to the source do not show up here, and writes here raise no change notification.
        /// </summary>
        public class MainStats
        {
            public float this[Type type]
            {
                get { return GetIndex(type); }
                set { SetIndex(type, value); }
            }

            /// <summary>
            /// Any kind outside the eleven basic ones reads as 0 rather than failing; for example,
            /// this[Type.Evasion] is always 0.
            /// </summary>
            float GetIndex(Type idx)
            {
                switch (idx)
                {
                    case Type.Health: return Health;
                    case Type.Attack: return Attack;
                    case Type.Defense: return Defense;
                    case Type.AttackSpeed: return AttackSpeed;
                    case Type.CritRate: return CritRate;
                    case Type.CritDamage: return CritDamage;
                    case Type.Accuracy: return Accuracy;
                    case Type.Resistance: return Resistance;
                    case Type.MoveSpeed: return MoveSpeed;
                    case Type.Range: return Range;
                    case Type.SkillCooldownSpeed: return SkillCooldownSpeed;

                    default: return 0;
                }
            }

            /// <summary>
            /// Writes to kinds without a case are silently dropped. A kind added to BasicStats
            /// therefore also needs a case here and in GetIndex, or it round-trips as 0.
            /// </summary>
            void SetIndex(Type idx, float value)
            {
                switch (idx)
                {
                    case Type.Health: Health = value; break;
                    case Type.Attack: Attack = value; break;
                    case Type.Defense: Defense = value; break;
                    case Type.AttackSpeed: AttackSpeed = value; break;
                    case Type.CritRate: CritRate = value; break;
                    case Type.CritDamage: CritDamage = value; break;
                    case Type.Accuracy: Accuracy = value; break;
                    case Type.Resistance: Resistance = value; break;
                    case Type.MoveSpeed: MoveSpeed = value; break;
                    case Type.Range: Range = value; break;
                    case Type.SkillCooldownSpeed: SkillCooldownSpeed = value; break;
                }
            }

            /// <summary>
            /// Private setters: outside code changes these values only through the Type indexer.
            /// </summary>
            public float Health { get; private set; }
            public float Attack { get; private set; }
            public float Defense { get; private set; }
            public float AttackSpeed { get; private set; }
            public float CritRate { get; private set; }
            public float CritDamage { get; private set; }
            public float Accuracy { get; private set; }
            public float Resistance { get; private set; }
            public float MoveSpeed { get; private set; }
            public float Range { get; private set; }
            public float SkillCooldownSpeed { get; private set; }

            /// <summary>
            /// Leaves all eleven values at 0, including SkillCooldownSpeed, which a new Stats
            /// starts at 1.
            /// </summary>
            public MainStats()
            {
            }

            public MainStats(Stats allStats)
            {
                Set(allStats);
            }

            /// <summary>
            /// Reads each basic kind through the Stats Type indexer and overwrites the same field
            /// here. Kinds outside BasicStats are not copied.
            /// </summary>
            public void Set(Stats allStats)
            {
                foreach (Type type in BasicStats)
                {
                    this[type] = allStats[type];
                }
            }

            public MainStats Copy()
            {
                MainStats result = new MainStats();
                foreach (var type in BasicStats)
                {
                    result[type] = this[type];
                }
                return result;
            }

            /// <summary>
            /// The new Stats keeps its constructor defaults for every non-basic kind (multipliers
            /// 1, MinimumResistanceProbability 0.15). A round trip through MainStats therefore
            /// loses any non-basic values of the original. SkillCooldownSpeed is basic, so it is
            /// overwritten from this snapshot, even when it is 0 in a snapshot built with the
            /// parameterless constructor.
            /// </summary>
            public Stats ToStats()
            {
                Stats result = new Stats(); 
                foreach (var type in BasicStats)
                {
                    result[type] = this[type];
                }
                return result;
            }

        }

        /// <summary>
        /// Each property passes the ordinal of its same-named Type member as a literal (Health is
        /// 0, MOBARestrictedVision is 55). The setters are internal, so code outside the assembly
        /// writes through the public indexers instead.
        /// </summary>
        public float Health
        {
            get { return GetIndex(0); }
            internal set { SetIndex(0, value); }
        }

        public float HealthPerSecond
        {
            get { return GetIndex(1); }
            internal set { SetIndex(1, value); }
        }

        public float Attack
        {
            get { return GetIndex(2); }
            internal set { SetIndex(2, value); }
        }

        public float Defense
        {
            get { return GetIndex(3); }
            internal set { SetIndex(3, value); }
        }

        public float AttackSpeed
        {
            get { return GetIndex(4); }
            internal set { SetIndex(4, value); }
        }

        public float MoveSpeed
        {
            get { return GetIndex(5); }
            internal set { SetIndex(5, value); }
        }

        public float Range
        {
            get { return GetIndex(6); }
            internal set { SetIndex(6, value); }
        }

        public float CritRate
        {
            get { return GetIndex(7); }
            internal set { SetIndex(7, value); }
        }

        public float CritDamage
        {
            get { return GetIndex(8); }
            internal set { SetIndex(8, value); }
        }

        public float CritResistance
        {
            get { return GetIndex(9); }
            internal set { SetIndex(9, value); }
        }

        public float Accuracy
        {
            get { return GetIndex(10); }
            internal set { SetIndex(10, value); }
        }

        public float Resistance
        {
            get { return GetIndex(11); }
            internal set { SetIndex(11, value); }
        }

        public float DamagePerSecond
        {
            get { return GetIndex(12); }
            internal set { SetIndex(12, value); }
        }

        public float DamageFlatIncrease
        {
            get { return GetIndex(13); }
            internal set { SetIndex(13, value); }
        }

        public float DamageFlatReduction
        {
            get { return GetIndex(14); }
            internal set { SetIndex(14, value); }
        }

        public float DamageReflection
        {
            get { return GetIndex(15); }
            internal set { SetIndex(15, value); }
        }

        public float DamageDealtMultiplier
        {
            get { return GetIndex(16); }
            internal set { SetIndex(16, value); }
        }

        public float DamageReceivedMultiplier
        {
            get { return GetIndex(17); }
            internal set { SetIndex(17, value); }
        }

        public float DOTDamageReceivedMultiplier
        {
            get { return GetIndex(18); }
            internal set { SetIndex(18, value); }
        }

        public float HealDealtMultiplier
        {
            get { return GetIndex(19); }
            internal set { SetIndex(19, value); }
        }

        public float HealReceivedMultiplier
        {
            get { return GetIndex(20); }
            internal set { SetIndex(20, value); }
        }

        public float HealthPassive
        {
            get { return GetIndex(21); }
            internal set { SetIndex(21, value); }
        }

        public float Glancing
        {
            get { return GetIndex(22); }
            internal set { SetIndex(22, value); }
        }

        public float Endure
        {
            get { return GetIndex(23); }
            internal set { SetIndex(23, value); }
        }

        public float EndurePassive
        {
            get { return GetIndex(24); }
            internal set { SetIndex(24, value); }
        }

        public float MortalWounds
        {
            get { return GetIndex(25); }
            internal set { SetIndex(25, value); }
        }

        public float Blind
        {
            get { return GetIndex(26); }
            internal set { SetIndex(26, value); }
        }

        public float Immunity
        {
            get { return GetIndex(27); }
            internal set { SetIndex(27, value); }
        }

        public float Invulnerability
        {
            get { return GetIndex(28); }
            internal set { SetIndex(28, value); }
        }

        public float BuffBlocker
        {
            get { return GetIndex(29); }
            internal set { SetIndex(29, value); }
        }

        public float BuffShield
        {
            get { return GetIndex(30); }
            internal set { SetIndex(30, value); }
        }

        public float DebuffShield
        {
            get { return GetIndex(31); }
            internal set { SetIndex(31, value); }
        }

        public float SkillCooldownIncreaseBlocker
        {
            get { return GetIndex(32); }
            internal set { SetIndex(32, value); }
        }

        public float SkillCooldownReductionBlocker
        {
            get { return GetIndex(33); }
            internal set { SetIndex(33, value); }
        }

        public float Immobility
        {
            get { return GetIndex(34); }
            internal set { SetIndex(34, value); }
        }

        public float Evasion
        {
            get { return GetIndex(35); }
            internal set { SetIndex(35, value); }
        }

        public float BuffTenacity
        {
            get { return GetIndex(36); }
            internal set { SetIndex(36, value); }
        }

        public float DebuffTenacity
        {
            get { return GetIndex(37); }
            internal set { SetIndex(37, value); }
        }

        public float SkillCooldownSpeed
        {
            get { return GetIndex(38); }
            internal set { SetIndex(38, value); }
        }

        public float SkillCooldownSpeed_Tutorial
        {
            get { return GetIndex(39); }
            internal set { SetIndex(39, value); }
        }

        public float HealthLeech
        {
            get { return GetIndex(40); }
            internal set { SetIndex(40, value); }
        }

        public float StunRate
        {
            get { return GetIndex(41); }
            internal set { SetIndex(41, value); }
        }

        public float ApplyBlight
        {
            get { return GetIndex(42); }
            internal set { SetIndex(42, value); }
        }

        public float RemoveBlight
        {
            get { return GetIndex(43); }
            internal set { SetIndex(43, value); }
        }

        public float ApplyWithering
        {
            get { return GetIndex(44); }
            internal set { SetIndex(44, value); }
        }

        public float Silence
        {
            get { return GetIndex(45); }
            internal set { SetIndex(45, value); }
        }

        public float LegendaryResistance
        {
            get { return GetIndex(46); }
            internal set { SetIndex(46, value); }
        }

        public float MinimumResistanceProbability
        {
            get { return GetIndex(47); }
            internal set { SetIndex(47, value); }
        }

        public float PVECharacterAttackSpeedMultiplier
        {
            get { return GetIndex(48); }
            internal set { SetIndex(48, value); }
        }

        public float SuperDamageMultiplier
        {
            get { return GetIndex(49); }
            internal set { SetIndex(49, value); }
        }

        public float HyperdriveFillRate
        {
            get { return GetIndex(50); }
            internal set { SetIndex(50, value); }
        }

        public float BasicSkillDamageMultiplier
        {
            get { return GetIndex(51); }
            internal set { SetIndex(51, value); }
        }

        public float AllyDefShield
        {
            get { return GetIndex(52); }
            internal set { SetIndex(52, value); }
        }

        public float DelayDamage
        {
            get { return GetIndex(53); }
            internal set { SetIndex(53, value); }
        }

        public float SharedDamage
        {
            get { return GetIndex(54); }
            internal set { SetIndex(54, value); }
        }

        public float MOBARestrictedVision
        {
            get { return GetIndex(55); }
            internal set { SetIndex(55, value); }
        }

        /// <summary>
        /// One slot per real kind, created in InitStats. The array itself is never replaced, so
        /// indices 0 to Count-1 stay valid for the object's life.
        /// </summary>
        ProtectedStorage[] stats = new ProtectedStorage[(int)Type.Count];

        public Stats()
        {
            // The slots must exist before the property setters below write into them through
            // stats[idx].Value.
            InitStats();

            // These kinds start at 1 and MinimumResistanceProbability at 0.15; every other kind
            // keeps whatever a new ProtectedStorage holds. Each assignment also raises a change
            // notification.
            DamageDealtMultiplier = 1;
            DamageReceivedMultiplier = 1;
            DOTDamageReceivedMultiplier = 1;
            HealDealtMultiplier = 1;
            HealReceivedMultiplier = 1;
            BuffTenacity = 1;
            DebuffTenacity = 1;
            SkillCooldownSpeed = 1;
            SkillCooldownSpeed_Tutorial = 1;
            MinimumResistanceProbability = 0.15f;
            PVECharacterAttackSpeedMultiplier = 1;
            SuperDamageMultiplier = 1;
        }

        void InitStats()
        {
            // Gives each of the Count slots its own ProtectedStorage instance.
            for (int i = 0, length = stats.Length; i < length; i++)
            {
                stats[i] = new ProtectedStorage();
            }
        }

        /// <summary>
        /// Builds a new instance on every read, so a caller can change the result without affecting
        /// any other caller's default.
        /// </summary>
        public static Stats Default { get { return new Stats(); } }

        /// <summary>
        /// The eleven kinds MainStats snapshots. Each one has a case in MainStats.GetIndex and
        /// MainStats.SetIndex.
        /// </summary>
        private static readonly Type[] basicStats = new Type[]
        {
                Type.Health, Type.Attack, Type.Defense, Type.MoveSpeed, Type.AttackSpeed, Type.Range, Type.CritRate, Type.CritDamage, Type.Accuracy, Type.Resistance, Type.SkillCooldownSpeed
            };
        public static IEnumerable<Type> BasicStats
        {
            get
            {
                return basicStats;
            }
        }

        /// <summary>
        /// Takes the raw slot number. Negative values, or values of Count or more, throw
        /// IndexOutOfRangeException from the array access; this includes InvalidStat (-1) and
        /// AngerImmunity (-2) passed through the Type indexer.
        /// </summary>
        public float this[int idx]
        {
            get { return GetIndex(idx); }
            set { SetIndex(idx, value); }
        }
        public float this[Type type]
        {
            get { return GetIndex((int)type); }
            set { SetIndex((int)type, value); }
        }

        /// <summary>
        /// Returns the slot as a float, which relies on a conversion from ProtectedStorage to
        /// float.
        /// </summary>
        float GetIndex(int idx)
        {
            return stats[idx];
        }

        void SetIndex(int idx, float value)
        {

            // Writes into the existing slot rather than replacing it. It then raises the same
            // "stats" notification for every slot, so listeners cannot tell which kind changed.
            stats[idx].Value = value;

            OnPropertyChanged("stats");
        }

        public void Clear()
        {
            // Zeroes every slot, including the multipliers the constructor sets to 1, and raises
            // Count (56) notifications.
            for (int i = 0; i < (int)Type.Count; i++) this[i] = 0;
        }

        /// <summary>
        /// Copies values by position. For example, a 3-element array sets Health, HealthPerSecond
        /// and Attack and leaves the rest unchanged; elements past Count are ignored.
        /// </summary>
        public void Set(float[] values)
        {
            for (int i = 0; i < values.Length; ++i)
            {
                if (i < (int)Type.Count)
                    this[i] = values[i];
            }
        }

        /// <summary>
        /// Clear followed by Add makes this an exact copy of rhs. A null rhs leaves every slot at
        /// 0, not at the constructor defaults.
        /// </summary>
        public void Set(Stats rhs)
        {
            Clear();
            Add(rhs);
        }

        /// <summary>
        /// A null rhs is a no-op. Otherwise each slot is read and written back through the indexer,
        /// so Attack 10 plus an rhs Attack of 5 gives 15. Multipliers add too, so 1 plus 1 gives 2.
        /// </summary>
        public void Add(Stats rhs)
        {
            if (rhs == null)
                return;

            for (int i = 0; i < (int)Type.Count; ++i)
            {
                // Each += reads then writes through SetIndex, so one Add raises 56 notifications.
                this[i] += rhs[i];
            }
        }

        public Stats Copy()
        {
            // Set overwrites the constructor defaults, so the copy matches this in every slot.
            Stats result = new Stats();
            result.Set(this);
            return result;
        }

        /// <summary>
        /// Computes each slot as to minus from. For example, Attack going from 10 to 15 gives 5,
        /// and unchanged multipliers give 0.
        /// </summary>
        public static Stats Delta(Stats from, Stats to)
        {
            Stats result = new Stats();
            for (int i = 0; i < result.stats.Length; i++)
            {
                // Writes straight into result's slots without SetIndex, so no change notification
                // fires while the delta is built.
                result.stats[i].Value = to.stats[i] - from.stats[i];
            }
            return result;
        }
    }

}
