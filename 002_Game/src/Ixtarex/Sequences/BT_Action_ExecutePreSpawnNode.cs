/*
 * Holds a character at its current pre-spawn node, read from the blackboard's CurrentNode key,
 * until the node reports it is done or a timed or damage-triggered exit fires. Init caches the
 * character, animator and blackboard. When LeaveNodeWhenHit is set, Init also subscribes to the
 * health component's DamageReceivedEvent, and OnStop removes that subscription. Each Run fires the
 * node's arrival callback when the node object changes, keeps a NodeExitTime deadline on the
 * blackboard, faces and animates the character as the node asks, and returns Running while the
 * character should stay. LeaveNode is the shared exit path that resets per-stay state.
 */
using Game;
using Ixtarex.Collections;
using Ixtarex.Engine;
using System;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Execute Pre-spawn Node", "Behaviour Tree/Actions/PreSpawn")]
    internal class BT_Action_ExecutePreSpawnNode : BT_ActionBlock
    {
        CharacterComponent charComp;
        Game.CharacterAnimatorComponent characterAnimator;
        Game.BlackBoardComponent BB;
        IPreSpawnAnimationData node;
        /// <summary>
        /// Set by OnDamageReceived between runs and consumed by the next Run, which acts on it only
        /// when the blackboard has a NodeList entry.
        /// </summary>
        bool mustLeaveNode;
        /// <summary>
        /// True from the first Run at a node until LeaveNode; it gates both reading nodeDuration
        /// and reacting to damage.
        /// </summary>
        bool hasArrived;
        float nodeDuration;

        [BlockProperty]
        public bool LeaveNodeWhenHit { get; set; }

        [BlockProperty]
        public bool ImmuneToKnockbackBetweenNodes { get; set; }

        public BT_Action_ExecutePreSpawnNode()
        {
            Text = "Execute prespawn node";
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);
            GameObject mainGO = context.GetScriptOwner().GetGameObject();
            charComp = mainGO.GetComponent<Game.CharacterComponent>();
            characterAnimator = charComp.GetAnimator<Game.CharacterAnimatorComponent>();
            if(LeaveNodeWhenHit)
            {
                var health = charComp.Health;
                if(health != null)
                {
                    health.DamageReceivedEvent += OnDamageReceived;
                }
            }
            BB = charComp.BlackBoard;
            node = null;
        }

        public override void OnStop(IScriptContext context)
        {
            base.OnStop(context);
            if (LeaveNodeWhenHit)
            {
                var health = charComp.Health;
                if (health != null)
                {
                    health.DamageReceivedEvent -= OnDamageReceived;
                }
            }
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // A null connection with Success is the default outcome, and it also covers every
            // return after LeaveNode.
            result.Set(null, BehaviorTreeFlowResult.Success);
            
            if (BB.TryGetValue(Game.BlackBoardComponent.Keys.CurrentNode, out Game.BlackBoardComponent.Knowledge knowledge) && knowledge.obj != null)
            {
                // Movement is allowed while at a node; LeaveNode turns it off again between nodes.
                if(ImmuneToKnockbackBetweenNodes)
                {
                    charComp.CanBeMoved = true;
                }
                Game.IPreSpawnAnimationData nextNode = (Game.IPreSpawnAnimationData)knowledge.obj;
                // Arrival is detected only by a change of node reference, and LeaveNode does not
                // reset node, so staying on the same node object, or returning straight to it,
                // does not call OnObjectArrived again.
                if(node != nextNode)
                {
                    // entering a new node
                    node = nextNode;
                    node.OnObjectArrived(charComp.GameObject);
                }

                if(!hasArrived)
                {
                    // The duration is read once per stay; later changes to TimeSpentAtNode do not
                    // affect the current stay.
                    nodeDuration = node.TimeSpentAtNode;
                }
                hasArrived = true;

                // exit queue if there are any limits on how much time have I have been in this node
                if(BB.ContainsKey(Game.BlackBoardComponent.Keys.NodeList))
                {
                    // Timed and damage exits apply only when the blackboard has a NodeList entry;
                    // otherwise the stay ends only through IsDone.
                    if(mustLeaveNode)
                    {
                        mustLeaveNode = false;
                        LeaveNode();
                        return;
                    }
                    else
                    {
                        // LeaveNode writes null here, so after leaving this check fails and a
                        // fresh deadline is computed on the next stay.
                        if (BB.TryGetValue(Game.BlackBoardComponent.Keys.NodeExitTime, out Game.BlackBoardComponent.Knowledge knowledgeTime) && knowledgeTime.obj != null)
                        {
                            float time = (float)knowledgeTime.obj;
                            if (charComp.GameObject.World.TotalTime.Seconds >= time)
                            {
                                LeaveNode();
                                return;
                            }
                        }
                        else
                        {
                            // A zero duration leaves on the first run at the node, before any
                            // facing or animation.
                            if (nodeDuration == 0f)
                            {
                                LeaveNode();
                                return;
                            }
                            else
                            {
                                // A negative duration gives a deadline 24 * 3600 = 86400 seconds
                                // ahead. For example, a duration of 5 at world time 100 stores
                                // 105, and the first run at or after 105 seconds leaves.
                                float time = (nodeDuration < 0 ? 24 * 3600 : nodeDuration) + charComp.GameObject.World.TotalTime.Seconds;
                                BB.AddKnowledge(Game.BlackBoardComponent.Keys.NodeExitTime, time);
                            }
                        }
                    }
                }
                
                // turn to face node, if specified
                if(node.OrientWithGameObject)
                {
                    charComp.FaceCharacterInADirection(node.GameObject.Front);
                }

                switch(node.PreSpawnAnimation)
                {
                    case Game.PreSpawnAnimation.Attack:
                        // Each animation message is sent only when its tag is not already active,
                        // so repeated runs do not restart it.
                        if (!characterAnimator.Morpheme.IsTagActive("IsAttack"))
                        {
                            characterAnimator.SendMorphemeMessage(Game.MorphemeMessage.Attack);
                        }
                        break;
                    case Game.PreSpawnAnimation.Skill:
                        if (!characterAnimator.Morpheme.IsTagActive("IsSkill") && node.SkillIndex >= 0)
                        {
                            // The skill index is set before the Skill message is sent; a negative
                            // index skips the skill entirely.
                            characterAnimator.SetFloat(Game.MorphemeID.SkillIndex, node.SkillIndex);
                            characterAnimator.SendMorphemeMessage(Game.MorphemeMessage.Skill);
                        }
                        break;
                    case Game.PreSpawnAnimation.Stun:
                        if (!characterAnimator.Morpheme.IsTagActive("IsStun"))
                        {
                            characterAnimator.SendMorphemeMessage(Game.MorphemeMessage.Stun);
                        }
                        break;
                }

                // When IsDone ends the stay, the block still returns Success after leaving; until
                // then, Running makes the tree run this block again.
                if(node.IsDone(charComp.GameObject))
                {
                    // leave node
                    LeaveNode();
                }
                else
                {
                    // request same node again
                    result.FlowResult = BehaviorTreeFlowResult.Running;
                }
            }
            else
            {
                result.FlowResult = BehaviorTreeFlowResult.Failure;
            }
        }

        void OnDamageReceived(System.Object sender, Game.DamageReceivedEventArgs e)
        {
            // Damage taken before arrival or after leaving is ignored.
            if(hasArrived)
            {
                mustLeaveNode = true;
            }
        }

        /// <summary>
        /// Leaving clears NodeExitTime on the blackboard, so the next arrival sets its own exit time.
        /// </summary>
        void LeaveNode()
        {
            if(ImmuneToKnockbackBetweenNodes)
            {
                charComp.CanBeMoved = false;
            }
            hasArrived = false;
            BB.AddKnowledge(Game.BlackBoardComponent.Keys.NodeExitTime, null);
        }
    }
}
