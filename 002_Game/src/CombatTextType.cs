using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Defines the different types of combat that can trigger combat text events
    /// </summary>
    public enum CombatTextType
    {
        /// <summary>
        /// Damage is zero and the default; None is an explicit value placed last.
        /// </summary>
        Damage,
        CriticalDamage,
        BuffApplied,
        BuffBlocked,
        DebuffApplied,
        DebuffResisted,
        Heal,
        MOBAGold,
        MOBAXP,
        None,
    }
}
