/*
 * Skills sequence block "Enabler"; its constructor sets the inherited ClassName to
 * SkillEnablerComponent's full type name.
 */
namespace Game.SequenceBlocks {
    using Ixtarex.Sequences;

    [SequenceBlock("Enabler", DisplayPath = "Skills")]
    class SkillEnablerMethodBlock : SkillMethodBlock {
        public SkillEnablerMethodBlock() {
            ClassName = typeof(SkillEnablerComponent).FullName;
        }
    }
}
