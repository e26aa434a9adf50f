/*
 * Sequence action block that sends each run to one of Count event outputs, named "0" up to
 * Count-1, chosen with the skill's Random. Setting Count raises CountChanged and OnChanged, and
 * the Changed handler rebuilds the connections through Init(), which replaces the output list.
 * Init(context) fetches the SkillComponent whose Random Run draws from.
 */
namespace Game.SequenceBlocks {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using Connection = Ixtarex.Sequences.Connection;

    [SequenceBlock("Random switch", DisplayPath = "Skills")]
    public class SkillRandomSwitchBlock : ActionBlock {
        SkillComponent skill;

        int count;
        Connection inConnection;
        IEnumerable<Connection> outConnections;

        public SkillRandomSwitchBlock() {
            Text = "Random switch";
            inConnection = AddInput("in");
            outConnections = new List<Connection>();
            // The handler is attached only after this assignment, so this first Count does not
            // reach RandomSwitchBlock_Changed.
            Count = 1;
            Changed += RandomSwitchBlock_Changed;
        }

        public override void Init(IScriptContext context) {
            base.Init(context);
            skill = context.GetScriptOwner().GetGameObject().GetComponent<SkillComponent>();
        }

        void RandomSwitchBlock_Changed(object sender, EventArgs e) {
            // Detached during Init so a change raised while rebuilding does not call Init again.
            Changed -= RandomSwitchBlock_Changed;
            Init();
            Changed += RandomSwitchBlock_Changed;
        }

        public event EventHandler<EventArgs> CountChanged;

        protected virtual void OnCountChanged() {
            CountChanged?.Invoke(this, EventArgs.Empty);
            OnChanged();
        }

        [BlockProperty]
        public int Count {
            get { return count; }
            set {
                count = value;
                OnCountChanged();
            }
        }

        public override void Init() {
            base.Init();

            List<Connection> connections = new List<Connection> { InfoConnection, inConnection };

            for (int i = 0; i < Count; i++) {
                connections.Add(new Connection(i.ToString(), this, ConnectionType.EVENT_OUTPUT));
            }

            RefreshConnections(connections);

            // A deferred query, evaluated again on each Run, so it always reflects the current
            // Connections.
            outConnections = Connections.Where(c => c.Type == ConnectionType.EVENT_OUTPUT);
        }

        public override void Run(Connection input, IScriptContext context, RunResult result) {
            // The upper bound is exclusive: with Count 3, rnd is 0, 1 or 2, picking an event
            // output by its position.
            int rnd = skill.Random.Next(0, Count);
            result.Set(outConnections.ElementAt(rnd), BehaviorTreeFlowResult.WAITING, endCoroutine: true);
        }

    }
}
