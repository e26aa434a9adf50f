/*
 * Behaviour-tree blocks for enemy logic. Each block caches components from the script owner's
 * GameObject in Init, and Run reports through result. AvoidTower starts from Failed, seeds a
 * position with the character's own position and resolves its MoveTo entry through
 * BT_Action_MoveTo.GetMoveToPosition; it reports Failed on every path. HealthCheck succeeds when
 * the health ratio lies within an inclusive range. ShouldMoveCloser reports Succeeded, meaning the
 * character should move, when it stands inside the blackboard's MoveOutOfAoE zone, when the attack
 * source is Undefined, or when the target is out of reach of the matching skill.
 */
using System; using System.Text;
using System.Collections; using System.Collections.Generic; using System.Linq;
using Ixtarex.Engine; using Ixtarex.Engine.Math;  using Ixtarex.Sequences; using Ixtarex.Util;
using Game;
namespace Ixtarex.Sequences
{
    [SequenceBlock("AvoidTower", "Behaviour Tree/Actions/Movement")]
    class BT_Action_AvoidTower: BT_ActionBlock
    {
        /// <summary>
        /// Passed with the blackboard to GetMoveToPosition. It defaults to "Destination".
        /// </summary>
        [BlockProperty]
        public string MoveTo {get;set;}

        [BlockProperty]
        public float SafeDistance {get;set;}
        
        public BT_Action_AvoidTower()
        {
            this.DefaultName = "AvoidTower";
            this.shortDescription = "TOWER";
            SafeDistance = 0.5f;
            MoveTo = "Destination";
        }
        Vector3 moveTo;
        BlackBoardComponent BB;
        CharacterComponent character;
        public override void Init(IScriptContext context)
        {
            base.Init(context);      
            GameObject go = context.GetScriptOwner().GetGameObject();
            BB = go.GetComponent<BlackBoardComponent>();
            character = go.GetComponent<CharacterComponent>();
        }
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Failed is set before anything else, so each early return reports failure.
            result.Set(outConnection, Ixtarex.Sequences.BehaviorTreeFlowResult.Failed, true);

            if(BB == null)
                return;

            

            var myPos = character.GameObject.WorldPosition;
            // Seeded with the character's own position because GetMoveToPosition takes it by ref;
            // the result stays Failed whatever it writes.
            moveTo = myPos;

            BT_Action_MoveTo.GetMoveToPosition(BB, MoveTo, ref moveTo);
        }
    }


    [SequenceBlock("HealthCheck", "Behaviour Tree/Conditionals")]
    class BT_Action_HealthCheck : BT_ActionBlock
    {
        [BlockProperty]
        public float minRatio {get;set;}

        /// <summary>
        /// With minRatio at 0 and this at 1, any ratio from 0 to 1 passes. Both bounds are
        /// inclusive: 0 to 0.3 succeeds at 0.25 and fails at 0.5.
        /// </summary>
        [BlockProperty]
        public float maxRatio {get;set;} = 1f;

        HealthComponent health;
        public BT_Action_HealthCheck()
        {
            this.DefaultName = "HealthCheck";
            this.shortDescription = "HP";
        }
        public override void Init(IScriptContext context)
        {
            base.Init(context);      
            var seq = context.GetScriptOwner();
            GameObject go = seq.GetGameObject();
            health = go.GetComponent<Game.HealthComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            var ratio = health.HealthRatio;
            var cond = minRatio <= ratio && ratio <= maxRatio;
            result.Set(outConnection, cond? Ixtarex.Sequences.BehaviorTreeFlowResult.Succeeded : Ixtarex.Sequences.BehaviorTreeFlowResult.Failed, true);
        }
    }



    [SequenceBlock("ShouldMoveCloser", "Behaviour Tree/Actions/Movement")]
    class BT_Action_ShouldMoveCloser : BT_ActionBlock
    {
        public BT_Action_ShouldMoveCloser()
        {
            this.DefaultName = "ShouldMoveCloser";
            this.shortDescription = "SH MOV";
        }
        BlackBoardComponent BB;
        CharacterComponent character;
        List<SkillComponent> skills;
        public override void Init(IScriptContext context)
        {
            base.Init(context);      
            GameObject go = context.GetScriptOwner().GetGameObject();
            character = go.GetComponent<CharacterComponent>();
            // Snapshot of the character's skills ordered by HUD position, taken once at Init.
            skills = character.SkillManager.Skills.OrderBy(s => s.SkillHudPosition.ToInt()).ToList();
            BB = go.GetComponent<BlackBoardComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Failed is the default, so being in range, having no matching skill or lacking a
            // blackboard all mean no move is needed.
            result.Set(outConnection, Ixtarex.Sequences.BehaviorTreeFlowResult.Failed, true);

            if(BB == null)
                return;


            // A character that cannot move always reports Failed.
            if(character.CanMove == false) return;


            //
            // check for 'MoveOutOfAoE'
            //
            bool dontCountRange = false;
            BlackBoardComponent.Knowledge moveOutOfAoE_knowledge;
            if(BB.TryGetValue("MoveOutOfAoE", out moveOutOfAoE_knowledge))
            {
                // When the MoveOutOfAoE entry holds a zone and the character is outside it,
                // dontCountRange is set, and the range check below uses the skill's full range
                // without the closing margin.
                if(moveOutOfAoE_knowledge.obj != null && moveOutOfAoE_knowledge.obj is ZoneComponent)
                {
                    var zone = moveOutOfAoE_knowledge.obj as ZoneComponent;

                    // succeeds if we are inside the zone
                    if(character.ZonesEntered.Contains(zone))
                    {
                        result.FlowResult = BehaviorTreeFlowResult.Succeeded;
                        return;
                    }
                    
                    // we are outside the zone: normal check
                    dontCountRange = true;
                }
            }

            
            

            //
            // get target and attack source from BB
            //
            BlackBoardComponent.Knowledge target_knowledge;
            BlackBoardComponent.Knowledge attackSource_knowledge;

            if(BB.TryGetValue("AttackTarget", out target_knowledge))
            {
                if(target_knowledge.obj != null && target_knowledge.obj is Target)
                {
                    var target = target_knowledge.obj as Target;

                    if(BB.TryGetValue("AttackSource", out attackSource_knowledge))
                    {
                        // Expects the stored object to be a SkillHudPositionId value.
                        var attackSourceID = (SkillComponent.SkillHudPositionId)attackSource_knowledge.obj;
                        // An undefined attack source reports Succeeded without any range check.
                        if(attackSourceID == SkillComponent.SkillHudPositionId.Undefined)
                        {
                            result.FlowResult = BehaviorTreeFlowResult.Succeeded;
                            return;
                        }



                        // Only the first skill whose HUD position matches is checked, because both
                        // branches break; with no match the result stays Failed.
                        foreach (var skill in skills) 
                        {    
                            if(skill.SkillHudPosition == attackSourceID)
                            {


                                //
                                // single target case
                                //
                                if(target.IsSingleTarget())
                                {
                                    float range = skill.GetRange();
                                    

                                    // Normally the character must come ClosingRange nearer than
                                    // the skill's reach: range 10 with ClosingRange 2 means within
                                    // 8.
                                    if(dontCountRange == false)
                                    {
                                        range = range - skill.ClosingRange;
                                    }

                                    var singleTarget = target.GetSingleTarget();
                                    // A null single target counts as in range, so no move is asked
                                    // for.
                                    if(singleTarget == null || skill.IsInRange(range, singleTarget))
                                    {
                                        // everything is good
                                    }
                                    else
                                    {
                                        result.FlowResult = BehaviorTreeFlowResult.Succeeded;
                                        return;
                                    }
                                    break;
                                }



                                //
                                // targeting a location
                                //
                                else
                                {
                                    // For a location target, only the horizontal distance counts,
                                    // because Y is zeroed before measuring.
                                    var dirToTarget = target.targetPos; 
                                    
                                    dirToTarget -= character.GameObject.WorldPosition;
                                    dirToTarget = dirToTarget.WithY(0);
                                    var distSqrXZ = dirToTarget.LengthSq;

                                    // The radius is the target's offset, or 0.1 when that is 0 or
                                    // below. For example, 3 units away with offset 2 gives 9 > 4,
                                    // so the result is Succeeded.
                                    var sqr = target.offset > 0? target.offset: 0.1f;

                                    if(distSqrXZ <= sqr * sqr)
                                    {
                                        // everything is good
                                    }
                                    else
                                    {
                                        result.FlowResult = BehaviorTreeFlowResult.Succeeded;
                                        return;
                                    }

                                    break;
                                }

                                
                            }
                        }
                    }
                }
            }
        }
    }

}
