/*
 * Plays a skill animation chosen by a numeric index on the owner's SkillComponent and then
 * continues on the out connection. The index is 20 unless the block property sets another value.
 * The component is looked up once in Init(IScriptContext) and kept for every later Run.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks {
    [SequenceBlock("Play Recall Animation", "Skills")]
    public class SkillPlayRecallAnimationBlock : ActionBlock {
        private SkillComponent skill;

        public SkillPlayRecallAnimationBlock()
        {
            InConnection = AddInput("in");
            OutConnection = AddOutput("out");
        }

        public override string Text { get { return "PlayRecallAnimation()"; } }
        [BlockProperty]
        public int RecallAnimationIndex { get; set; } = 20;

        public Connection InConnection { get; private set; }
        public Connection OutConnection { get; private set; }

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            var robot = context.GetScriptOwner().GetGameObject();
            // This is null when the owner has no game object or no SkillComponent.
            skill = robot?.GetComponent<SkillComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result) {
            skill.PlaySkillAnimation(RecallAnimationIndex);

            result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded);
        }
    }
}
