using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    public class BuffAddedEventArgs : SkillEventArgs
    {
        /// <summary>
        /// The GameObject of the entity that had the buff added
        /// </summary>
        public GameObject AffectedObject { get; set; }
        
        /// <summary>
        /// Identifies which buff was added to AffectedObject.
        /// </summary>
        public string BuffID { get; set; }
    }
}
