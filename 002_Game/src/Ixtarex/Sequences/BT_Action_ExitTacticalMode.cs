/*
 * Takes the AI out of tactical mode in three cases: when forced, when the controller no longer
 * asks tactical mode for auto-attack, or when the blackboard target is missing or is a single
 * target with no object. The block always reports Running, and leaving the mode is a side effect
 * of Run.
 */
using Ixtarex.Engine;
using System.Linq;

namespace Ixtarex.Sequences
{
    [SequenceBlock("ExitTacticalMode", "Behaviour Tree/Actions/AI")]
    class BT_Action_ExitTacticalMode : BT_ActionBlock
    {
        Game.AIControllerComponent aiController = null;
        Game.BlackBoardComponent BB = null;

        public BT_Action_ExitTacticalMode()
        {
            DefaultName = "ExitTacticalMode";
            shortDescription = "X TACTIC";
        }

        [BlockProperty]
        public bool ForceExit { get; set; }

        public override void Init(IScriptContext context)
        {
            base.Init(context);
            GameObject mainGO = context.GetScriptOwner().GetGameObject();
            // Takes the first AIControllerComponent on the object, or null when there is none.
            this.aiController = mainGO.AllComponents.OfType<Game.AIControllerComponent>().FirstOrDefault();
            BB = mainGO.GetComponent<Game.BlackBoardComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            result.Set(this.outConnection, BehaviorTreeFlowResult.Running);
            if (ForceExit || !aiController.IsAutoattackRequestedByTacticalMode())
            {
                ExitTacticalMode();
            }
            else
            {
                Game.Target knowledge = BB.GetTarget();
                if (knowledge == null || (knowledge.IsSingleTarget() && knowledge.GetSingleTarget() == null))
                {
                    ExitTacticalMode();
                }
            }
        }

        void ExitTacticalMode()
        {
            // The blackboard is cleared only when DisableTacticalMode returns true, so a refused
            // exit keeps the existing knowledge.
            if (aiController.DisableTacticalMode())
            {
                BB.Clear();
            }
        }
    }
}
