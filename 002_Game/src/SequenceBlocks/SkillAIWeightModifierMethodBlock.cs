/*
 * Registers a Skills sequence block whose constructor sets the inherited ClassName to the full
 * type name of SkillAIWeightModifierComponent.
 */
using Ixtarex.Sequences;

namespace Game.SequenceBlocks
{
    [SequenceBlock("AI Weight Modifier", Category = "Skills")]
    class SkillAIWeightModifierMethodBlock : SkillMethodBlock
    {
        public SkillAIWeightModifierMethodBlock() : base()
        {
            ClassName = typeof(SkillAIWeightModifierComponent).FullName;
        }
    }
}
