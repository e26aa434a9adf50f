/*
 * Steps through the targets of its out links in order as a behaviour tree composite, driven
 * through the fiber node controller interface. The fiber asks GetCurrent for the child to run and
 * passes that child's result to ProcessResult. ProcessResult keeps the index on Success or Running
 * and moves to the next child on any other result. Run itself only reports Failed on the out
 * connection.
 */
using Game;
using Ixtarex.Engine;
using System.Linq;

namespace Ixtarex.Sequences
{
    [SequenceBlock("SequencerStrict", "Behaviour Tree/Composite")]
    public class SequencerStrictBlock : FlowBlock, Fiber.IFiberNodeController
    {
        private BlackBoardComponent BB;

        public SequencerStrictBlock() : base()
        {
            InConnection = AddFlowInput("in");
            OutConnection = AddFlowOutput("out");
        }

        public Connection InConnection { get; private set; }
        public Connection OutConnection { get; private set; }


        [BlockProperty]
        public BlackBoardComponent.Keys? ResetInput { get; set; }


        BehaviorTreeFlowResult lastFlowResultBT = BehaviorTreeFlowResult.Failed;

        int currentIndex;

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            GameObject go = context.GetScriptOwner().GetGameObject();
            BB = go.GetComponent<BlackBoardComponent>();
        }

        /// <summary>
        /// With three links, the results Failed, Failed, then Success leave currentIndex at 2, so
        /// the third child stays current. Three failures leave it at 3, and GetCurrent then returns
        /// null.
        /// </summary>
        public override BehaviorTreeFlowResult ProcessResult(BehaviorTreeFlowResult flowResult, IScriptContext context)
        {
            lastFlowResultBT = flowResult;
            if (flowResult == BehaviorTreeFlowResult.Success ||
                flowResult == BehaviorTreeFlowResult.Running)
            {
                return flowResult;
            }

            ++currentIndex;

            return BehaviorTreeFlowResult.Failed;
        }

        public override BehaviorTreeFlowResult DefaultResult(IScriptContext context)
        {
            return default(BehaviorTreeFlowResult);
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            result.Set(OutConnection, BehaviorTreeFlowResult.Failed, true);
        }

        /// <summary>
        /// Rewinds to the first child only once every link has been passed; otherwise the index
        /// carries over, so a Running or succeeded child stays current.
        /// </summary>
        void Fiber.IFiberNodeController.Reset()
        {
            if (currentIndex >= OutConnection.LinksList.Count)
            {
                currentIndex = 0;
            }
        }

        /// <summary>
        /// Empty because ProcessResult already advances the index.
        /// </summary>
        void Fiber.IFiberNodeController.MoveNext()
        {
        }

        Connection Fiber.IFiberNodeController.GetCurrent()
        {
            if (currentIndex >= OutConnection.LinksList.Count)
            {
                return null;
            }

            return OutConnection.LinksList[currentIndex].Target;
        }
    }
}
