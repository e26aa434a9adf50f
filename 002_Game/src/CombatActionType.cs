using Ixtarex.Sequences;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// List the different types of actions
    /// </summary>
    enum CombatActionType
    {
        /// <summary>
        /// Damage is the zero default for an unset action.
        /// </summary>
        Damage,
        Heal,
        BuffAdded,
        BuffRemoved,
        DebuffAdded,
        DebuffRemoved,
    }
}
