/*
 * Conditional block that gates on the character's CanMove flag, using the character component
 * cached in Init.
 */
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
	[SequenceBlock("CanMove", "Behaviour Tree/Conditionals")]
	class BT_Action_CanMove : BT_ActionBlock
	{
		private Game.CharacterComponent character;

		public BT_Action_CanMove()
		{
			DefaultName = "CanMove";
			shortDescription = "CanMove";
		}

		public override void Init(IScriptContext context)
		{
			base.Init(context);
			Ixtarex.Engine.SequenceComponent sequenceComponent = context.GetScriptOwner();
			Ixtarex.Engine.World world = sequenceComponent.World;
			Ixtarex.Engine.GameObject actor = sequenceComponent.GetGameObject();
			character = actor.GetComponent<Game.CharacterComponent>();
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// Success when the character can move, Running otherwise. This block never reports
			// Failure.
			result.Set(outConnection, character.CanMove ? BehaviorTreeFlowResult.Success : BehaviorTreeFlowResult.Running, true);
		}
	}
}
