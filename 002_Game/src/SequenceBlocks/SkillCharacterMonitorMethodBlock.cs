/*
 * Registers a Skills sequence block whose constructor sets the inherited ClassName to the full
 * type name of SkillCharacterMonitorComponent, with no further behaviour of its own.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Character Monitor", Category = "Skills")]
    class SkillCharacterMonitorMethodBlock : SkillMethodBlock
    {
        public SkillCharacterMonitorMethodBlock() : base()
        {
            ClassName = typeof(SkillCharacterMonitorComponent).FullName;
        }
    }
}
