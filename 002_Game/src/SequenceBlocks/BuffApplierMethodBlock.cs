using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game.SequenceBlocks
{
    // sequence block that allows us to call a certain method in a skill component
    [SequenceBlock("Buff", "Self Contained Zones")]
    internal class BuffApplierMethodBlock : SkillMethodBlock
    {
        public BuffApplierMethodBlock()
        {
            // Same Buff component call as the Skills category block, listed under Self Contained
            // Zones.
            this.ClassName = typeof(SkillBuffComponent).FullName;
        }
    }
}
