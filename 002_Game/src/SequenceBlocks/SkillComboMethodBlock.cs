/*
 * Registers a Skills sequence block whose constructor sets the inherited ClassName to the full
 * type name of SkillComboComponent.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Combo", Category = "Skills")]
    class SkillComboMethodBlock : SkillMethodBlock
    {
        public SkillComboMethodBlock() : base()
        {
            ClassName = typeof(SkillComboComponent).FullName;
        }
    }
}
