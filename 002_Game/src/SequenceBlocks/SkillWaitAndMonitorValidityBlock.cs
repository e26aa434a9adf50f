/*
 * Sequence action block for skills that waits a set time while watching a GameObject's IValidity
 * component. It continues on "delay" if the time passes first, or on "invalid" if the object turns
 * invalid first or is already invalid. Each run adds a pending record; whichever of
 * OnValidityChanged or OnDelayExpired finds it first unsubscribes, cancels the delayed call and
 * removes the record, so a record ends with only one outcome. The monitored object is written to
 * "outGO" before either event when that result is connected, and Init(context) requires a
 * SkillComponent and routes EventTriggered to the context.
 */
namespace Game.SequenceBlocks {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using Connection = Ixtarex.Sequences.Connection;

    [SequenceBlock("Wait and Monitor Validity", DisplayPath = "Skills/Waits")]
    class SkillWaitAndMonitorValidityBlock : ActionBlock {
        public Connection InConnection { get; private set; }
        public Connection DelayOutConnection { get; private set; }
        public Connection InvalidOutConnection { get; private set; }
        public Connection InMonitorValidityConnection { get; private set; }
        public Connection OutMonitorValidityConnection { get; private set; }

        /// <summary>
        /// Pending waits: the monitored object, the delayed call to cancel, and the context that
        /// outGO is written into; lookups match on the object.
        /// </summary>
        List<Tuple<GameObject, SkillComponent.SkillDelayedCall, IScriptContext>> callsInProgress = new List<Tuple<GameObject, SkillComponent.SkillDelayedCall, IScriptContext>>();

        SequenceProperty<float> timeProperty;

        SkillComponent skill;

        public event EventTriggeredEventHandler EventTriggered;

        public SkillWaitAndMonitorValidityBlock() {
            InConnection = AddInput("in");
            DelayOutConnection = AddEventOutput("delay");
            InvalidOutConnection = AddEventOutput("invalid");
            InMonitorValidityConnection = AddParameter("monitorValidity", typeof(GameObject), false);
            OutMonitorValidityConnection = AddResult("outGO", typeof(GameObject));
            timeProperty = AddProperty<float>("time", true, true);

            Text = "Skill Wait and Monitor Validity";
        }

        public override void Init(IScriptContext context) {
            base.Init(context);

            skill = context.GetScriptOwner().GetGameObject().GetComponent<SkillComponent>();
            if (skill == null) {
                throw new SequenceException("A SkillWaitAndMonitorValidityBlock must only by used in a Skill sequence.");
            }

            EventTriggered += context.scriptContext_EventTriggered;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result) {
            var gameObject = InMonitorValidityConnection.GetValue(context) as GameObject;
            // Only the first IValidity component found is watched.
            var validity = gameObject?.Components.OfType<IValidity>().FirstOrDefault();

            // A null input, an object without IValidity, or one already invalid goes straight to
            // "invalid" without any delay.
            if (validity != null && validity.IsValid) {
                // Subscribed before the delay starts so an invalidation during the wait is seen.
                validity.ValidityChangedEvent += OnValidityChanged;

                var delayed = skill.AddDelay(Time.FromSeconds(timeProperty.Evaluate(context)), args: () => {
                    OnDelayExpired(validity);
                });

                callsInProgress.Add(Tuple.Create(gameObject, delayed, context));
            } else {
                // Passes the validity's GameObject, which is null when no IValidity was found, so
                // outGO then receives null.
                TriggerInvalidConnection(validity?.GameObject, context);
            }

            result.Set(null, BehaviorTreeFlowResult.WAITING);
        }

        void OnValidityChanged(object sender, EventArgs e) {
            // Changes to valid are ignored; only a switch to invalid ends the wait.
            if (sender is IValidity validity && !validity.IsValid) {
                var call = callsInProgress.FirstOrDefault(x => x.Item1 == validity.GameObject);
                if (call != null) {
                    validity.ValidityChangedEvent -= OnValidityChanged;

                    // Cancelled so the delay callback cannot also fire "delay".
                    skill.RemoveDelayedCall(call.Item2);

                    callsInProgress.Remove(call);

                    TriggerInvalidConnection(validity.GameObject, call.Item3);
                }
            }
        }

        void OnDelayExpired(IValidity monitoredValidity) {
            var call = callsInProgress.FirstOrDefault(x => x.Item1 == monitoredValidity.GameObject);
            // No record means this wait already ended through invalidation, so nothing fires.
            if (call != null) {
                monitoredValidity.ValidityChangedEvent -= OnValidityChanged;

                skill.RemoveDelayedCall(call.Item2);

                callsInProgress.Remove(call);

                // Written before the event so blocks after "delay" can read the monitored object.
                if (OutMonitorValidityConnection.Connected) {
                    OutMonitorValidityConnection.SetValue(monitoredValidity.GameObject, call.Item3);
                }

                EventTriggered?.Invoke(this, new EventTriggeredEventArgs(DelayOutConnection, null, new Dictionary<Connection, object>()));
            }
        }

        void TriggerInvalidConnection(GameObject gameObject, IScriptContext context) {
            if (OutMonitorValidityConnection.Connected) {
                OutMonitorValidityConnection.SetValue(gameObject, context);
            }

            EventTriggered?.Invoke(this, new EventTriggeredEventArgs(InvalidOutConnection, null, new Dictionary<Connection, object>()));
        }
    }
}
