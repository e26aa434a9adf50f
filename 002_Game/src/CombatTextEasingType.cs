using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Defines the type of easing for combat text
    /// </summary>
    public enum CombatTextEasingTypes
    {
        /// <summary>
        /// Linear is zero, so an unset easing means linear; None is a separate, explicit choice.
        /// </summary>
        Linear = 0,
        Sine,
        Quadratic,
        Cubic,
        Quartic,
        Quintic,
        Exponential,
        Circular,
        Back,
        Elastic,
        Bounce,
        None,
    }

    /// <summary>
    /// Defines easer behavior (in, out, inout, none)
    /// </summary>
    public enum CombatTextEasingBehaviorTypes
    {
        /// <summary>
        /// EaseIn is zero, so it is the default behaviour.
        /// </summary>
        EaseIn = 0,
        EaseOut,
        EaseInOut,
        None,
    }
}
