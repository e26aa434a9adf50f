/*
 * Sequence block that, when run, fires an event on each of its numbered action outputs in turn and
 * then completes with no next connection. The Count property sets how many outputs Init builds,
 * and a Changed handler rebuilds them when the block is edited.
 */
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Util.SequenceBlocks
{
    [SequenceBlock("Fiber Sequencer", "Action")]
    class FiberSequencerBlock : ActionBlock
    {
        [BlockProperty]
        public int Count { get; set; } = 1;

        private Connection inConnection;
        private IEnumerable<Connection> outConnections;
        public event EventTriggeredEventHandler EventTriggered;

        public FiberSequencerBlock()
        {
            Text = "Fiber Sequencer";

            this.inConnection = AddInput("in");
            outConnections = new List<Connection>();

            Changed += FiberSequencerBlock_Changed;
        }

        private void FiberSequencerBlock_Changed(object sender, EventArgs e)
        {
            // The handler is detached while Init runs so that a Changed raised during the rebuild
            // does not re-enter it, then attached again.
            Changed -= FiberSequencerBlock_Changed;
            Init();
            Changed += FiberSequencerBlock_Changed;
        }

        public override void Init()
        {
            base.Init();

            List<Connection> connections = new List<Connection>() { InfoConnection, inConnection };
            // Outputs are named "1" to Count; a Count of 0 or less builds none, so Run fires
            // nothing.
            for (int i = 1; i <= Count; i++)
            {
                connections.Add(new Connection(i.ToString(), this, ConnectionType.Action));
            }

            RefreshConnections(connections);
            // Where is deferred, so the filter runs again on each Run over whatever Connections
            // holds then. It keeps every Action connection, not only the ones built here.
            outConnections = Connections.Where(c => c.Type == ConnectionType.Action);
        }

        public override void Init(IScriptContext context)
        {
            // Each call adds one more subscription to the given context's handler.
            EventTriggered += context.scriptContext_EventTriggered;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            foreach (var c in outConnections)
            {
                // Events are raised in connection order, each with an empty value map.
                EventTriggered?.Invoke(this, new EventTriggeredEventArgs(c, null, new Dictionary<Connection, object>()));
            }

            result.Set(null, BehaviorTreeFlowResult.Completed, true);
        }
    }
}
