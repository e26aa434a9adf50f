/*
 * Action that wipes the actor's AI target and path and takes the actor out of FindAttackTarget's
 * queues.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	[SequenceBlock("ClearAI", "Behaviour Tree/Actions/AI")]
	class BT_Action_ClearAI : BT_ActionBlock
	{
		private Game.BlackBoardComponent BB;
		public BT_Action_ClearAI()
		{
			DefaultName = "ClearAI";
			shortDescription = "Clear";
		}

		public override void Init(IScriptContext context)
		{		
			base.Init(context);
			Ixtarex.Engine.GameObject actor = context.GetScriptOwner().GetGameObject();
			BB = actor.GetComponent<Game.BlackBoardComponent>();
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// The result stays Running only when Init found no blackboard on the actor. Otherwise
			// it is always Success.
			result.Set(outConnection, BehaviorTreeFlowResult.Running, true);
			if (BB != null)
			{
				BB.ClearTargetAndPath();
				BT_Action_FindAttackTarget.RemoveFromQueues(BB.GameObject);
				result.FlowResult = BehaviorTreeFlowResult.Success;
			}
		}
	}
}
