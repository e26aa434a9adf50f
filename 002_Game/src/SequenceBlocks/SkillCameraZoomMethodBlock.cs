/*
 * Skills sequence block "Camera Zoom"; its constructor sets the inherited ClassName to
 * SkillCameraZoomComponent's full type name.
 */
namespace Game.SequenceBlocks {
    using Ixtarex.Sequences;

    [SequenceBlock("Camera Zoom", DisplayPath = "Skills")]
    class SkillCameraZoomMethodBlock : SkillMethodBlock {
        public SkillCameraZoomMethodBlock() {
            ClassName = typeof(SkillCameraZoomComponent).FullName;
        }
    }
}
