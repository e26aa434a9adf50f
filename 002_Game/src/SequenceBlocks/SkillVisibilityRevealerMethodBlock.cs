/*
 * Skills sequence block "Visibility Revealer"; its constructor sets the inherited ClassName to
 * SkillVisibilityRevealerComponent's full type name.
 */
namespace Game.SequenceBlocks {
    using Ixtarex.Sequences;

    [SequenceBlock("Visibility Revealer", DisplayPath = "Skills")]
    class SkillVisibilityRevealerMethodBlock : SkillMethodBlock {
        public SkillVisibilityRevealerMethodBlock() {
            ClassName = typeof(SkillVisibilityRevealerComponent).FullName;
        }
    }
}
