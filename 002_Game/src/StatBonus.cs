/*
 * Holds one bonus to a stat: which stat type it targets, its amount, and whether that amount is a
 * percentage rather than flat.
 */
using System;
using Ixtarex.Logs;

namespace Game
{
    internal class StatBonus
    {
        internal StatBonus()
        {
            // Without a given type, Type starts as Stats.Type.Count.
            this.Type = Stats.Type.Count;
            this.Value = 0f;
            this.IsPercent = false;
        }

        internal StatBonus(Stats.Type type)
        {
            this.Type = type;
            this.Value = 0f;
            this.IsPercent = false;
        }

        internal Stats.Type Type { get; set; }
        internal float Value { get; set; }
        internal bool IsPercent { get; set; }
    }
}
