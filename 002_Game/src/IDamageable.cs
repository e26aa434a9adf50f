/*
 * Gathers what code acting on a damageable target reads: its faction, health, transform and game
 * object, a health bar offset and a dead flag.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Define an interface for damageable object
    /// </summary>
    public interface IDamageable
    {
        FactionComponent Faction { get; }
        HealthComponent Health { get; }
        TransformComponent Transform { get; }
        GameObject GameObject { get; }
        Vector3 HealthBarPositionOffset { get; }
        bool IsDead { get; }
    }         
}
