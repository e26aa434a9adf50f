/*
 * Waits for a named Morpheme discrete event while a skill animation plays, then fires the "event"
 * output once. Init gets the owner's SkillComponent and connects EventTriggered to the script
 * context. Run subscribes to the animator's Morpheme events on first use and marks the block as
 * waiting. OnStop removes that subscription, so the next Run subscribes again.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Wait for Animation Event", Category = "Skills/Waits")]
    class SkillWaitForAnimationEventBlock : ActionBlock
    {
        SkillComponent skill;
        MorphemeComponent morpheme;

        public event EventTriggeredEventHandler EventTriggered;

        /// <summary>
        /// Non-null only between Run and the matching event, so each Run fires the output at most
        /// once.
        /// </summary>
        IScriptContext waitingContext = null;

        [BlockProperty]
        public string AnimationEvent { get; set; }

        /// <summary>
        /// A null AnimationEvent shows as an empty name.
        /// </summary>
        public override string Text => $"Wait for {AnimationEvent ?? ""}";

        public SkillWaitForAnimationEventBlock()
        {
            InConnection = AddInput("in");
            AnimationEventConnection = AddEventOutput("event");
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);
            skill = context.GetScriptOwner().GetGameObject().GetComponent<SkillComponent>();

            EventTriggered += new EventTriggeredEventHandler(context.scriptContext_EventTriggered);
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Subscribes on the first run after init or stop, because the Morpheme component is only fetched
            // here.
            if(null == morpheme)
            {
                morpheme = skill.Animator.Morpheme;

                morpheme.OnDiscreteEvent += new EventHandler<MorphemeEventArgs>(OnDiscreteEvent);
            }

            // A later Run replaces any earlier waiting context.
            waitingContext = context;
            result.Set(null, BehaviorTreeFlowResult.Running, true);
        }

        public override void OnStop(IScriptContext context)
        {
            base.OnStop(context);

            if(null != morpheme)
            {
                morpheme.OnDiscreteEvent -= OnDiscreteEvent;
                // Cleared so the next Run fetches the Morpheme component again and subscribes
                // again.
                morpheme = null;
            }
        }



        void OnDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            // Events arriving when no Run is waiting, when no skill animation is playing, or with
            // another name are ignored. The name must match exactly, case included.
            if (null != waitingContext && skill.IsSkillAnimationPlaying && e.EventName == AnimationEvent)
            {
                EventTriggered?.Invoke(this, new EventTriggeredEventArgs(AnimationEventConnection, null, new Dictionary<Connection, object>()));
                // Cleared after firing, so further events are ignored until the next Run.
                waitingContext = null;
            }
        }

        public Connection InConnection { get; private set; }
        public Connection AnimationEventConnection { get; private set; }
    }
}
