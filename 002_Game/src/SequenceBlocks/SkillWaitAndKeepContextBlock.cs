/*
 * Sequence action block for skills that captures the values on its input parameters when run,
 * waits for the time property through SkillComponent.AddDelay, then writes those values to the
 * matching output results before raising its "out" event. NumberOfInputs sets how many
 * input/output pairs exist; changing it rebuilds the connections through the Changed handler and
 * Init(). Init(context) requires a SkillComponent on the owner and routes EventTriggered to the
 * context, which is how the delayed "out" continues the sequence.
 */
namespace Game.SequenceBlocks {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Sequences;

    [SequenceBlock("Wait and Keep Context", DisplayPath = "Skills/Waits")]
    class SkillWaitAndKeepContextBlock : ActionBlock {
        public Connection InConnection { get; private set; }
        public Connection DelayOutConnection { get; private set; }

        /// <summary>
        /// Matched by index with OutputContextConnections: entry i of one pairs with entry i of the
        /// other.
        /// </summary>
        public List<Connection> InputContextConnections { get; private set; } = new List<Connection>();
        public List<Connection> OutputContextConnections { get; private set; } = new List<Connection>();

        [BlockProperty]
        public int NumberOfInputs {
            get => numberOfInputs;
            set {
                // Only a real change raises OnChanged, which leads to the rebuild.
                if (numberOfInputs != value) {
                    numberOfInputs = value;

                    OnChanged();
                }
            }
        }

        int numberOfInputs = 1;

        SequenceProperty<float> timeProperty;

        SkillComponent skill;

        public event EventTriggeredEventHandler EventTriggered;

        public SkillWaitAndKeepContextBlock() {
            InConnection = AddInput("in");
            DelayOutConnection = AddEventOutput("out");
            timeProperty = AddProperty<float>("time", true, true);

            Changed += BlockChanged;

            Text = "Skill Wait and Keep Context";
        }

        public override void Init() {
            base.Init();

            var connections = new List<Connection> { InfoConnection, InConnection, DelayOutConnection };

            // The time connection is kept only when the property has one.
            if (timeProperty.Connection != null) {
                connections.Add(timeProperty.Connection);
            }

            for (var i = 0; i < numberOfInputs; i++) {
                // The first pair is unnumbered: with NumberOfInputs 3 the names are input/output,
                // input1/output1 and input2/output2.
                var number = i != 0 ? i.ToString() : "";
                connections.Add(AddParameter($"input{number}", typeof(object)));
                connections.Add(AddResult($"output{number}"));
            }

            RefreshConnections(connections);

            // The lists are cleared before AddRange, so each rebuild replaces the existing entries.
            // Indices pair inputs with outputs only while the lists hold one entry per pair.
            InputContextConnections.Clear();
            OutputContextConnections.Clear();
            // The time connection is excluded so only the input values are captured.
            InputContextConnections.AddRange(Connections.Where(x => x.Type == ConnectionType.PARAMETER && x != timeProperty.Connection));
            OutputContextConnections.AddRange(Connections.Where(x => x.Type == ConnectionType.RESULT));
        }

        public override void Init(IScriptContext context) {
            base.Init(context);

            skill = context.GetScriptOwner().GetGameObject().GetComponent<SkillComponent>();
            if (skill == null) {
                throw new SequenceException("A SkillWaitAndKeepContextBlock must only by used in a Skill sequence.");
            }

            // The delayed continuation reaches the sequence only through this event.
            EventTriggered += context.scriptContext_EventTriggered;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result) {
            // Values are read now, at Run time; each run keeps its own list in the closure, so
            // overlapping waits do not overwrite each other.
            var objectsToRemember = InputContextConnections.Select(x => x.GetValue(context)).ToList();

            skill.AddDelay(Ixtarex.Engine.Time.FromSeconds(timeProperty.Evaluate(context)), args: () => {
                OnDelayExpired(objectsToRemember, context);
            });

            // No output is followed yet; the flow resumes when OnDelayExpired raises
            // EventTriggered.
            result.Set(null, BehaviorTreeFlowResult.WAITING);
        }

        void OnDelayExpired(List<object> objectsToRemember, IScriptContext context) {
            for (var i = 0; i < objectsToRemember.Count; i++) {
                // Outputs are written before the event so blocks after "out" can read the captured
                // values; unconnected outputs are skipped.
                if (OutputContextConnections[i].Connected) {
                    OutputContextConnections[i].SetValue(objectsToRemember[i], context);
                }
            }

            EventTriggered?.Invoke(this, new EventTriggeredEventArgs(DelayOutConnection, null, new Dictionary<Connection, object>()));
        }

        void BlockChanged(object sender, EventArgs e) {
            // Detached while Init runs so a change raised during the rebuild does not re-enter it.
            Changed -= BlockChanged;

            Init();

            Changed += BlockChanged;
        }
    }
}
