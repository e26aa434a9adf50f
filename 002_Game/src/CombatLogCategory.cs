using Ixtarex.Engine;
using Ixtarex.Sequences;
using Newtonsoft.Json;
using System;

namespace Game
{
    /// <summary>
    /// List the different categories of combat log
    /// </summary>
    [Flags]
    enum CombatLogCategory
    {
        /// <summary>
        /// Each category is one bit, so a log filter can mix them.
        /// </summary>
        Skill = 1 << 0,
        Health = 1 << 1,
        Buff = 1 << 2,
        ElementalRelation = 1 << 3,
        Crit = 1 << 4,
        DamageCalculation = 1 << 5,

        /// <summary>
        /// Must be extended whenever a new category bit is added.
        /// </summary>
        All = Skill | Health | Buff | ElementalRelation | Crit | DamageCalculation,
    }
}
