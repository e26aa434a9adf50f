/*
 * Waits until a timer runs out or a monitored object's health reaches death, whichever comes
 * first, and then fires the matching event output. Run checks the input object and subscribes to
 * its DeathEvent. It also starts a delay on the owner's SkillComponent and records the pending run
 * in a list. Whichever handler resolves a run first removes its entry, ends the timer and the
 * subscription, and writes the object to the outGO result. The handler that fires later finds no
 * entry and does nothing. Init must run first to find the SkillComponent and connect
 * EventTriggered to the script context.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Linq;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Wait and Monitor Health", Category = "Skills/Waits")]
    class SkillWaitAndMonitorHealthBlock : ActionBlock
    {
        SkillComponent skill;
        SequenceProperty<float> timeProperty;
        /// <summary>
        /// One entry per pending run: the monitored object, its timer (null if the object was
        /// already dead), and the context of that run.
        /// </summary>
        List<Tuple<GameObject, SkillComponent.SkillDelayedCall, IScriptContext>> callsInProgress = new List<Tuple<GameObject, SkillComponent.SkillDelayedCall, IScriptContext>>();

        public event EventTriggeredEventHandler EventTriggered;

        public SkillWaitAndMonitorHealthBlock()
        {
            InConnection = AddInput("in");
            DelayOutConnection = AddEventOutput("delay");
            DeadOutConnection = AddEventOutput("dead");
            InMonitorHealthConnection = AddParameter("monitorHealth", typeof(GameObject), false);
            OutMonitorHealthConnection = AddResult("outGO", typeof(GameObject));
            timeProperty = AddProperty<float>("time", true, true);
            Text = "Skill Wait and Monitor Health";
        }
        public override void Init(IScriptContext context)
        {
            base.Init(context);
            skill = context.GetScriptOwner().GetGameObject().GetComponent<SkillComponent>();
            if (null == skill)
                throw new SequenceException("A SkillWaitAndMonitorHealthBlock must only by used in a Skill sequence.");

            // Outputs are fired through this event rather than through Run's result, because they
            // happen after Run has returned.
            EventTriggered += new EventTriggeredEventHandler(context.scriptContext_EventTriggered);
        }
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Throws for a missing input, or for an input without a HealthComponent.
            GameObject healthComponentOwner = InMonitorHealthConnection.GetValue(context) as GameObject;
            if (null == healthComponentOwner)
                throw new SequenceException("A SkillWaitAndMonitorHealthBlock must receive a GameObject to monitor");

            HealthComponent health = healthComponentOwner.GetComponent<HealthComponent>();
            if (null == health)
                throw new SequenceException("The GameObject to monitor does not have a HealthComponent");

            if (health.Alive)
            {
                health.DeathEvent += OnDeathEvent;
                // The timer callback captures the HealthComponent and this run's entry, so the
                // expiry resolves its own run and unsubscribes from the same component.
                Tuple<GameObject, SkillComponent.SkillDelayedCall, IScriptContext> entry = null;
                SkillComponent.SkillDelayedCall call = skill.AddDelay(Time.FromSeconds(timeProperty.Evaluate(context)), false, () => OnDelayExpired(health, entry));
                entry = Tuple.Create(healthComponentOwner, call, context);
                callsInProgress.Add(entry);
            }
            else
            {
                // An object that is already dead is recorded and then resolved at once, so the
                // "dead" output fires within this Run.
                callsInProgress.Add(Tuple.Create(healthComponentOwner, (SkillComponent.SkillDelayedCall)null, context));
                OnDeathEvent(health, null);
            }

            // No output is given here; the run stays pending until an event fires.
            result.Set(null, BehaviorTreeFlowResult.Running, true);
        }

        void OnDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            HealthComponent health = sender as HealthComponent;
            if (null != health)
            {
                // Finds the first pending entry for the dying object, so one death event resolves
                // one entry.
                var call = callsInProgress.FirstOrDefault(x => x.Item1 == health.GameObject);

                if (null != call)
                {
                    health.DeathEvent -= OnDeathEvent;
                    skill.RemoveDelayedCall(call.Item2);
                    callsInProgress.Remove(call);
                    if( OutMonitorHealthConnection.Connected)
                    {
                        // The object is written into the context of the run being resolved, not
                        // the current one.
                        OutMonitorHealthConnection.SetValue(health.GameObject, call.Item3);
                    }

                    EventTriggered?.Invoke(this, new EventTriggeredEventArgs(DeadOutConnection, null, new Dictionary<Connection, object>()));
                }
            }
        }

        void OnDelayExpired(HealthComponent monitoredHealth, Tuple<GameObject, SkillComponent.SkillDelayedCall, IScriptContext> call)
        {
            // An entry no longer listed means the death handler already resolved this run, so a
            // late timer does nothing.
            if (null != call && callsInProgress.Contains(call))
            {
                // Uses the component captured by the timer, so the same component is unsubscribed
                // that Run subscribed to.
                monitoredHealth.DeathEvent -= OnDeathEvent;
                skill.RemoveDelayedCall(call.Item2);
                callsInProgress.Remove(call);
                if (OutMonitorHealthConnection.Connected)
                {
                    OutMonitorHealthConnection.SetValue(monitoredHealth.GameObject, call.Item3);
                }

                EventTriggered?.Invoke(this, new EventTriggeredEventArgs(DelayOutConnection, null, new Dictionary<Connection, object>()));
            }
        }


        public Connection InConnection { get; private set; }
        public Connection DelayOutConnection { get; private set; }
        public Connection DeadOutConnection { get; private set; }
        public Connection InMonitorHealthConnection { get; private set; }
        public Connection OutMonitorHealthConnection { get; private set; }
    }
}
