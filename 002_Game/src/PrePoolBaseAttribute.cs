/*
 * Abstract base that PoolHelper looks for on members; each subclass reports the pre-pool settings
 * for a given tagged object.
 */
namespace Game
{
    using System;
    
    [AttributeUsage(AttributeTargets.Property)]
    internal abstract class PrePoolBaseAttribute : System.Attribute
    {
        internal abstract void GetValues(object obj, out bool gameplay, out int increment, out int max, out bool enforceMaximum);
    }
}
