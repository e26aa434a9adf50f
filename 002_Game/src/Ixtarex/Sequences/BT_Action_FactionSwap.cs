/*
 * Sets the owning character's faction by name, preferring the WakeUpFaction blackboard entry over
 * the NewFaction property. The block fails only when the object has no CharacterComponent.
 */
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlock("FactionSwap", "Behaviour Tree/Actions/AI")]
    class BT_Action_FactionSwap : BT_ActionBlock
    {
        Game.CharacterComponent character;
        [BlockProperty]
        public string NewFaction { get; set; }

        public BT_Action_FactionSwap()
        {
            DefaultName = "FactionSwap";
			shortDescription = "Faction";
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);
            GameObject mainGO = context.GetScriptOwner().GetGameObject();
            character = mainGO.GetComponent<Game.CharacterComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            result.Set(this.outConnection, BehaviorTreeFlowResult.Failure);

            if(character != null)
            {
                // NewFaction is the fallback, used only when the blackboard has no WakeUpFaction
                // entry.
                string value = NewFaction;
                if(character.BlackBoard.TryGetValue(Game.BlackBoardComponent.Keys.WakeUpFaction, out Game.BlackBoardComponent.Knowledge knowledg))
                {
                    // When the entry exists its value is used even if it is not a string; in that
                    // case `as` yields null, and null is passed on.
                    value = knowledg.obj as string;
                }
                character.SetFactionWithName(value);
                
                result.FlowResult = BehaviorTreeFlowResult.Success;
            }
        }
    }
}
