/*
 * Skills sequence block "Destructible Spawner"; its constructor sets the inherited ClassName to
 * SkillSpawnDestructibleComponent's full type name.
 */
namespace Game.SequenceBlocks {
    using Ixtarex.Sequences;

    [SequenceBlock("Destructible Spawner", DisplayPath = "Skills")]
    class SkillSpawnDestructibleMethodBlock : SkillMethodBlock {
        public SkillSpawnDestructibleMethodBlock() {
            ClassName = typeof(SkillSpawnDestructibleComponent).FullName;
        }
    }
}
