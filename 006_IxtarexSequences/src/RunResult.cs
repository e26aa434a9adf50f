/*
 * Mutable outcome that a block fills in when run: where flow goes next, whether the step completed
 * or terminated, a behaviour-tree result, and whether to end a coroutine. Set rewrites all five
 * fields, while setTerminate and setPending touch only the flow fields and leave FlowResult and
 * EndCoroutine as they were.
 */
namespace Ixtarex.Sequences
{
    public class RunResult
    {
        public bool Completed;
        public Connection NextConnection;
        public bool Terminated;
        public BehaviorTreeFlowResult FlowResult;
        public bool EndCoroutine;
        public RunResult()
        {
            NextConnection = null;
            Completed = false;
            Terminated = false;
            FlowResult = BehaviorTreeFlowResult.Undefined;
        }

        /// <summary>
        /// The defaults describe a completed, non-terminated step.
        /// </summary>
        public RunResult(Connection nextConnection, bool completed = true, bool terminated = false, BehaviorTreeFlowResult flowResult = BehaviorTreeFlowResult.Undefined)
        {
            NextConnection = nextConnection;
            Completed = completed;
            Terminated = terminated;
            FlowResult = flowResult;
        }

        public void Set(Connection nextConnection, BehaviorTreeFlowResult flowResult = BehaviorTreeFlowResult.Undefined, bool completed = true, bool terminated = false, bool endCoroutine = false)
        {
            EndCoroutine = endCoroutine;
            NextConnection = nextConnection;
            Completed = completed;
            Terminated = terminated;
            FlowResult = flowResult;
        }

        public void setTerminate()
        {
            Completed = true;
            Terminated = true;
            NextConnection = null;
        }

        public void setPending()
        {
            Completed = false;
            Terminated = false;
            NextConnection = null;
        }

        /// <summary>
        /// These static forms build new objects instead of reusing an existing result; EndCoroutine
        /// stays false.
        /// </summary>
        public static RunResult Terminate()
        {
            return new RunResult(null, true, true, BehaviorTreeFlowResult.Undefined);
        }

        public static RunResult Pending()
        {
            return new RunResult(null, false, false, BehaviorTreeFlowResult.Undefined);
        }
    }
}
