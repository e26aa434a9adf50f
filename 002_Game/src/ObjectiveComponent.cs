/*
 * Defines objective components that each latch a completed flag and raise a completion event once,
 * when some game signal arrives. Most concrete objectives subscribe in OnStart to an event on a
 * referenced encounter, faction or guild-war spawner, unsubscribe in OnStop, and pass the signal
 * to OnObjectiveCompleted. The level-finished objective is completed by a scriptable call instead.
 * Groups listen to their child objectives' completion events and can nest, while the timer counts
 * down on the HUD and raises its own end event rather than completing itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Game.Logic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Aspects = Ixtarex.Aspects;
using Templates = Ixtarex.Templates;

namespace Game
{
    [Aspects.Aspect]
    abstract class ObjectiveComponent : Component
    {
        [Templates.TemplateIgnore(true)]
        public bool ObjectiveCompleted { get; private set; } = false;
        public event EventHandler ObjectiveCompletedEvent;
        /// <summary>
        /// Completion is one-way: the flag is set before the event fires and is never cleared, so
        /// later calls do nothing and handlers already see ObjectiveCompleted as true.
        /// </summary>
        protected void OnObjectiveCompleted()
        {
            if (ObjectiveCompleted == false)
            {
                ObjectiveCompleted = true;
                ObjectiveCompletedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool PlayVictoryAnimationWhenCompleted { get; set; } = true;
    }

    [Component("Gameplay/Objectives/ObjectiveGroup", isCastable: false), Aspects.Aspect]
    class ObjectiveGroupComponent : ObjectiveComponent
    {
        public enum Condition
        {
            Any,
            All
        }

        public Condition CompletionCondition { get; set; } = Condition.All;
        public List<ObjectiveComponent> Objectives { get; set; } = new List<ObjectiveComponent>();

        public override void OnStart()
        {
            base.OnStart();

            // Only children in the list when the group starts are subscribed. An empty list means
            // no event ever arrives, so the group never completes, even under All.
            Objectives.ForEach(x => x.ObjectiveCompletedEvent += OneMonitoredObjectiveCompleted);
        }
        public override void OnStop()
        {
            base.OnStop();

            Objectives.ForEach(x => x.ObjectiveCompletedEvent -= OneMonitoredObjectiveCompleted);
        }
        private void OneMonitoredObjectiveCompleted(object sender, EventArgs e)
        {
            switch (CompletionCondition)
            {
                case Condition.Any:
                    {
                        // The first child to complete completes the group, and the latch ignores
                        // later children.
                        OnObjectiveCompleted();
                    }
                    break;
                case Condition.All:
                    {
                        // Every child is re-checked on each notification. With three children, the
                        // first two events still find an incomplete child, so only the third
                        // completes the group.
                        if (Objectives.All(x => x.ObjectiveCompleted) == true)
                        {
                            OnObjectiveCompleted();
                        }
                    }
                    break;
            }
        }
    }

    [Component("Gameplay/Objectives/EncounterFinished", isCastable: false), Aspects.Aspect]
    class EncounterFinishedObjectiveComponent : ObjectiveComponent
    {
        public EncounterComponent Encounter { get; set; }

        public override void OnStart()
        {
            base.OnStart();

            // Encounter must be set before start, since it is dereferenced here without a check.
            Encounter.AllWavesCompletedEvent += EncounterFinished;
        }

        public override void OnStop()
        {
            base.OnStop();

            Encounter.AllWavesCompletedEvent -= EncounterFinished;
        }

        private void EncounterFinished(object sender, EventArgs e)
        {
            OnObjectiveCompleted();
        }
    }

    [Component("Gameplay/Objectives/LevelFinished", isCastable: false), Aspects.Aspect, Scriptable]
    class LevelFinishedObjectiveComponent : ObjectiveComponent
    {
        [Scriptable]
        public void LevelFinished()
        {
            OnObjectiveCompleted();
        }
    }

    [Component("Gameplay/Objectives/AllCharactersInFactionAreDead", isCastable: false), Aspects.Aspect]
    class AllCharactersInFactionDeadObjectiveComponent : ObjectiveComponent
    {
        public FactionComponent Faction { get; set; }

        public override void OnStart()
        {
            base.OnStart();

            Faction.AllCharactersDead += AllCharactersInFactionAreDead;
        }

        public override void OnStop()
        {
            base.OnStop();

            Faction.AllCharactersDead -= AllCharactersInFactionAreDead;
        }

        private void AllCharactersInFactionAreDead(object sender, EventArgs e)
        {
            OnObjectiveCompleted();
        }
    }

    [Component("Gameplay/Objectives/Timer", isCastable: false), Scriptable]
    class TimerObjectiveComponent : ObjectiveComponent
    {
        HudComponent hud;
        /// <summary>
        /// Seconds remaining. It is negative after a reset and zero after expiry, and the timer
        /// &gt; 0 test in OnUpdate stops ticking in both cases.
        /// </summary>
        float timer;
        bool isRunning;

        public float TimeLimit { get; set; } = 30.0f;

        public override void OnStart()
        {
            base.OnStart();

            hud = World.GetGlobalComponent<HudComponent>();
            // ResetTimer uses hud, so it must come after the lookup. The timer stays stopped until
            // StartTimer is called.
            this.ResetTimer();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (this.isRunning == true && this.timer > 0.0f)
            {
                var previousValue = this.timer;
                var newValue = this.timer - World.DeltaTime.Seconds;

                if (newValue <= 0.0f)
                {
                    hud.ShowTimer(0.0f);
                    this.timer = 0.0f;

                    // Raised only on this tick, once per countdown. The timer then sits at 0 with
                    // isRunning still true, so nothing more happens until StartTimer.
                    TimerEndEvent?.Invoke(this, new EventArgs());

                    return;
                }

                // The HUD is refreshed only when the whole-second part changes, and it shows that
                // part plus one, which is the remaining time rounded up. Going from 28.2 to 27.9
                // shows 28.
                var previousIntValue = (int)this.timer;
                var newIntValue = (int)newValue;

                if (newIntValue != previousIntValue)
                {
                    hud.ShowTimer(newIntValue + 1);
                }

                this.timer = newValue;
            }
        }

        [Scriptable]
        public void StartTimer()
        {
            this.isRunning = true;
            // Always restarts from the full limit, so time left from before a PauseTimer is
            // discarded rather than resumed.
            this.timer = TimeLimit - 0.000001f;
            hud.ShowTimer(TimeLimit);
        }

        [Scriptable]
        public void ResetTimer()
        {
            this.isRunning = false;
            this.timer = -1f;
            hud.ShowTimer(TimeLimit);
        }

        [Scriptable]
        public void PauseTimer()
        {
            // Keeps the remaining time, but StartTimer overwrites it, so a pause can only be
            // followed by a full restart.
            this.isRunning = false;
        }

        [Scriptable]
        public event EventHandler<EventArgs> TimerEndEvent;
    }

    [Component("Gameplay/Objectives/GuildWar", isCastable: false), Scriptable]
    class GuildWarOutOfLivesObjectiveComponent : ObjectiveComponent
    {
        public GuildWarSpawnerComponent GuildWarSpawner { get; set; }

        public override void OnStart()
        {
            base.OnStart();

            // Running out of lives counts as this objective's completion.
            GuildWarSpawner.OutOfLivesEvent += SpawnerOutOfLivesEvent;
        }

        public override void OnStop()
        {
            base.OnStop();

            GuildWarSpawner.OutOfLivesEvent -= SpawnerOutOfLivesEvent;
        }

        private void SpawnerOutOfLivesEvent(object sender, EventArgs e)
        {
            OnObjectiveCompleted();
        }
    }
}
