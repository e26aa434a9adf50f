/*
 * Plays a different skill animation each time it runs, cycling through up to five animation
 * indices set in the block's slots. A slot holding -1 is unused. Init gathers the filled slots in
 * slot order and resets the position, and each Run plays the current one on the owner's
 * SkillComponent, then advances and wraps back to the start.
 */
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Templates;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Play Sequential Skill Animation", "Skills")]
    public class SkillPlaySequentialAnimationBlock : SkillPlayAnimationBlock
    {
        private const int NumberOfAnimations = 5;
        private int[] validAnimations;
        private int currentIndex = 0;
        private new int AnimationName { get; set; }
        /// <summary>
        /// All five slots start at -1, so a new block has no animation to play until a slot is set.
        /// </summary>
        private int[] animationNames = Enumerable.Repeat(-1, NumberOfAnimations).ToArray();
        
        public SkillPlaySequentialAnimationBlock()
        {
            AnimationFile = "3d/Animations/Morpheme/attack_index.json";
        }

        [Choice("AnimationName_Values")]
        [BlockProperty]
        public int AnimationName1
        {
            get => animationNames[0];
            set => animationNames[0] = value;
        }
        
        [BlockProperty]
        [Choice("AnimationName_Values")]
        public int AnimationName2
        {
            get => animationNames[1];
            set => animationNames[1] = value;
        }
        
        [BlockProperty]
        [Choice("AnimationName_Values")]
        public int AnimationName3
        {
            get => animationNames[2];
            set => animationNames[2] = value;
        }
        
        [Choice("AnimationName_Values")]
        [BlockProperty]
        public int AnimationName4
        {
            get => animationNames[3];
            set => animationNames[3] = value;
        }
        
        [Choice("AnimationName_Values")]
        [BlockProperty]
        public int AnimationName5
        {
            get => animationNames[4];
            set => animationNames[4] = value;
        }

        public override string Text => "PlaySequentialAnimation";


        public override void Init(IScriptContext context)
        {
            base.Init(context);
            // Built once at Init, so slot changes made afterwards are not seen until the next
            // Init. If every slot is -1 this is empty and Run plays nothing.
            validAnimations = animationNames.Where(x => x != -1).ToArray();
            // Every Init restarts the cycle at the first filled slot.
            currentIndex = 0;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            GameObject gameObject = context.GetScriptOwner().GetGameObject();
            if (validAnimations.Length > 0)
            {
                // With no game object or no SkillComponent nothing plays, but the position still
                // advances.
                gameObject?.GetComponent<SkillComponent>()?.PlaySkillAnimation(validAnimations[currentIndex]);
                // With slots 3, -1, 7, -1, -1 the list is {3, 7}, and runs play 3, 7, 3, 7 as the
                // index goes 0, 1, 0, 1.
                currentIndex = (currentIndex + 1) % validAnimations.Length;
            }

            // Flow continues on the out connection whether or not anything played.
            result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded);
        }
    }
}
