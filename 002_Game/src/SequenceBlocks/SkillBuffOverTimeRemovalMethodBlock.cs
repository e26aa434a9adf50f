/*
 * Registers a Skills sequence block whose constructor sets the inherited ClassName to the full
 * type name of SkillBuffOverTimeRemovalComponent.
 */
using Ixtarex.Sequences;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Buff Over Time Removal", Category = "Skills")]
    class SkillBuffOverTimeRemovalMethodBlock : SkillMethodBlock
    {
        public SkillBuffOverTimeRemovalMethodBlock() : base()
        {
            ClassName = typeof(SkillBuffOverTimeRemovalComponent).FullName;
        }
    }
}
