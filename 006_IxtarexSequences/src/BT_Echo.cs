/*
 * Behaviour-tree action that writes its Text to the script owner's game log and reports success.
 */
namespace Ixtarex.Sequences
{
    [SequenceBlock("Log", "Behaviour Tree/Actions/Debug")]
    public class BT_Echo : BT_ActionBlock
    {
        [BlockProperty]
        public string Text { get; set; }
        public BT_Echo()
            : base()
        {
            DefaultName = "Echo";
            shortDescription = "ECHO";
            Text = "";
        }

        override
        public void Run(Connection input, IScriptContext context, RunResult result)
        {
            context.GetScriptOwner().GameLog(Text);
            // Completed with Success and no next connection, without terminating.
            result.Set(null, BehaviorTreeFlowResult.Success, true, false);
        }
    }
}
