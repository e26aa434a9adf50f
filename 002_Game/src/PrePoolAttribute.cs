/*
 * Pre-pool attribute whose increment, maximum, gameplay and enforce-maximum values are fixed at
 * declaration; GetValues ignores the tagged object and returns them unchanged.
 */
namespace Game
{
    using System;
    
    [AttributeUsage(AttributeTargets.Property)]
    internal class PrePoolAttribute : PrePoolBaseAttribute
    {
        public int Max { get; private set; }
        public int Increment { get; private set; }
        public bool Gameplay { get; private set; }
        public bool EnforceMaximum { get; private set; }

        /// <summary>
        /// gameplay defaults to false, so a member tagged without it is skipped on headless worlds.
        /// </summary>
        public PrePoolAttribute(int increment, int max, bool gameplay = false, bool enforceMaximum = false)
        {
            Increment = increment;
            Max = max;
            Gameplay = gameplay;
            EnforceMaximum = enforceMaximum;
        }

        internal override void GetValues(object obj, out bool gameplay, out int increment, out int max, out bool enforceMaximum)
        {
            gameplay = this.Gameplay;
            increment = this.Increment;
            max = this.Max;
            enforceMaximum = this.EnforceMaximum;
        }
    }
}
