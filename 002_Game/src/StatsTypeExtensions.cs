/*
 * Extension methods that sort stat types into three flags: percentage stats, decimal stats and
 * capped stats. Each answers false for any type not listed.
 */
using System;

namespace Game
{
    public static class StatsTypeExtensions
    {
        public static bool IsPercentageStat(this Stats.Type statsType)
        {
            switch (statsType)
            {
                case Stats.Type.CritRate:
                case Stats.Type.CritDamage:
                case Stats.Type.Accuracy:
                case Stats.Type.Resistance:
                    return true;
                // Every other type is not a percentage stat, AttackSpeed included.
                default:
                    return false;
            }
        }

        public static bool IsDecimalStat(this Stats.Type statsType)
        {
            return statsType == Stats.Type.AttackSpeed;
        }

        public static bool IsCappedStat(this Stats.Type statsType)
        {
            switch (statsType)
            {
                // The capped set is the percentage set without CritDamage, so crit damage is a
                // percentage stat with no cap.
                case Stats.Type.CritRate:
                case Stats.Type.Accuracy:
                case Stats.Type.Resistance:
                    return true;
                default:
                    return false;
            }
        }
    }
}
