/*
 * Registers a Skills sequence block whose constructor sets the inherited ClassName to the full
 * type name of SkillCameraShakeComponent.
 */
using Ixtarex.Sequences;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Camera Shake", Category = "Skills")]
    class SkillCameraShakeMethodBlock : SkillMethodBlock
    {
        public SkillCameraShakeMethodBlock() : base()
        {
            ClassName = typeof(SkillCameraShakeComponent).FullName;
        }
    }
}
