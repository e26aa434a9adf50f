using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    public class BuffAbsorbedEventArgs : SkillEventArgs
    {
        /// <summary>
        /// The GameObject of the entity that had the buff absorbed or extended
        /// </summary>
        public GameObject AffectedObject { get; set; }
        /// <summary>
        /// Whether the absorb or extend took effect on AffectedObject.
        /// </summary>
        public bool Success { get; set; }
    }
}
