using System;

namespace Game.Data
{
    /// <summary>
    /// a Test Type is used to determine how to run the test flow
    /// </summary>
    public enum TestTypes
    {
        Undefined,        
        Normal,      
        Progression,
        Healers,
        DamageDealers,
        /// <summary>
        /// Count must stay last; Undefined is the default value.
        /// </summary>
        Count,
    }


   
}
