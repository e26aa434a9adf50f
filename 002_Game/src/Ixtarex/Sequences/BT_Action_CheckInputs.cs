/*
 * Conditional block that detects the start of player movement input by comparing it with the
 * previous Run.
 */
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
	[SequenceBlock("CheckInputs", "Behaviour Tree/Conditionals")]
	class BT_Action_CheckInputs : BT_ActionBlock
	{
		private Game.CharacterComponent charCmp;
		private bool buttonPressed;

		public BT_Action_CheckInputs()
		{
			DefaultName = "CheckInputs";
			shortDescription = "Input";
		}

		public override void Init(IScriptContext context)
		{
			base.Init(context);
			Ixtarex.Engine.GameObject actor = context.GetScriptOwner().GetGameObject();
			charCmp = actor.GetComponent<Game.CharacterComponent>();
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.Set(outConnection, BehaviorTreeFlowResult.Running);
			bool pressed = charCmp.IsMovedByPlayer(true);
			if (pressed)
			{
				// For input over three runs of false, true, true the results are Running, Success,
				// Failure. Success comes only on the first pressed run, and buttonPressed stores
				// each run's state.
				result.FlowResult = buttonPressed ? BehaviorTreeFlowResult.Failure : BehaviorTreeFlowResult.Success;
			}
			buttonPressed = pressed;
		}
	}
}
