/*
 * Runs one encounter wave. StartWave arms it, and OnConstantUpdate then counts time and moves from
 * WaitingToStart to Running once WaveDelay has passed. While running, each tick hands waiting
 * spawn descriptors either, as a team group, to a free formation zone or, one by one, to a free
 * spawn point after their own delay. The spawns run as fire-and-forget tasks that mark each
 * descriptor as a success or a failure, and when every descriptor is marked the state becomes
 * SpawnCompleted. InitPawn hooks each pawn's health, buff and AI events so the handlers can update
 * spawn, death and wake-up counters against CompletionCondition, while health-threshold and
 * encounter-wide conditions are polled each tick. Every path ends in SetWaveCompletion, which
 * raises CompletionConditionMetEvent at most once.
 */
using Ixtarex.Engine;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Newtonsoft.Json;
using Ixtarex.Engine.Math;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.DeltaDNA;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Scriptable]
    [Component("Gameplay/Encounter/Wave", false)]
    class WaveComponent : Component, IWave, IFactionHealOrReviveCondition
    {
        public enum SpawnModeType
        {
            Spawn,
            Prespawn
        }

        /// <summary>
        /// Selects which free spawn point AssignPawnToSpawnPoint picks relative to the initiator's
        /// position; with no initiator every choice falls back to random.
        /// </summary>
        public enum SpawnProximityType
        {
            Random,
            Farthest,
            Closest
        }

        /// <summary>
        /// Some of these are checked in event handlers as counters change (deaths, spawns,
        /// wake-ups) and the rest are polled in OnConstantUpdate (health thresholds, encounter-wide
        /// deaths).
        /// </summary>
        public enum WaveCompletionCondition
        {
            OneTaggedEnemyDead,
            AllTaggedEnemyDead,
            AllEnemiesDead,
            OneEnemyHaveSpawned,
            AllEnemiesHaveSpawned,
            OneTaggedEnemyHealthBelowTreshold,
            AllTaggedEnemiesHealthBelowTreshold,
            OneEnemyLeftPreSpawn,
            AllEnemiesLeftPreSpawn,
            PercentageOfEnemiesAreDead,
            AllEncounterEnemiesDead // need to be last in the list
        }

        // set by designers ==============
        public WaveComponent.WaveCompletionCondition CompletionCondition { get; set; }
        public float WaveDelay { get; set; }
        public int WaveOrder { get; set; }
        /// <summary>
        /// Compared with &lt;=, so a pawn whose ratio equals the threshold already counts as low.
        /// </summary>
        public float HealthRatioThresold { get; set; } = 1.0f; // this is a multiplier within [0.0f, 1.0f] that is used to test pawn health vs WaveCompletionCondition.OneTaggedEnemyHealthBelowTreshold.
        /// <summary>
        /// Multiplied by the descriptor count and compared with &gt;=: with 10 descriptors and 0.5,
        /// the fifth counted death completes the wave.
        /// </summary>
        public float PercentageOfDeadThreshold { get; set; } = 1.0f; // pourcentage d'ennemi tu jeu pour completer la wave
        /// <summary>
        /// Replaced wholesale by UpdateWaveSpawnDescriptors; its Count is the total that the "all"
        /// conditions compare against, including descriptors whose spawn failed.
        /// </summary>
        private List<WaveSpawnDescriptor> waveSpawnDescriptors = new List<WaveSpawnDescriptor>();
        public WaveComponent.WaveState CurrentState { get; private set; }
        public bool HealPlayerPartyWhenFinished { get; set; }
        public bool RevivePlayerPartyWhenFinished { get; set; }
        public IEnumerable<WaveSpawnDescriptor> WaveSpawnDescriptors => waveSpawnDescriptors;

        // declared ===============
        List<WaveSpawnPointComponent> SpawnPoints = new List<WaveSpawnPointComponent>();
        List<WaveSpawnFormationZoneComponent> SpawnFormationZones = new List<WaveSpawnFormationZoneComponent>();
        List<GameObject> WavePawns = new List<GameObject>();
        /// <summary>
        /// Incremented once per pawn passed to InitPawn, whether it came from a point or a
        /// formation zone.
        /// </summary>
        int currentPawnSpawnCount;
        /// <summary>
        /// Only deaths of pawns still linked to one of this wave's descriptors are counted here.
        /// </summary>
        int currentPawnDeathCount;
        int currentTaggedPawnDeathCount;
        int totalTaggedPawn;
        int currentWokenUpPawnCount;
        /// <summary>
        /// Position reference for Farthest and Closest spawn point selection; set by StartWave.
        /// </summary>
        GameObject initiater;
        GameRandom random;
        /// <summary>
        /// Seconds since StartWave, compared with WaveDelay to leave WaitingToStart.
        /// </summary>
        float currentWaveTime;
        [TemplateIgnore(true)]
        public bool CompletionConditionMet { get; private set; }
        [TemplateIgnore(true)]
        public EncounterComponent Encounter { get; set; }
        /// <summary>
        /// Polled by other waves under AllEncounterEnemiesDead; requires one counted death per
        /// descriptor while spawning or spawned.
        /// </summary>
        public bool AllDead => (this.CurrentState == WaveState.Running || this.CurrentState == WaveState.SpawnCompleted) && currentPawnDeathCount == waveSpawnDescriptors.Count;

        public event EventHandler CompletionConditionMetEvent;
        public event EventHandler<PawnEventArgs> PawnSpawnedEvent;
        public event EventHandler<PawnEventArgs> PawnDamagedEvent;
        public event EventHandler<PawnEventArgs> PawnDeathEvent;
        public event EventHandler<BuffComponent.BuffEventArgs> PawnRemovedBuffEvent;
        public event EventHandler<BuffComponent.BuffEventArgs> PawnAddedBuffEvent;

        public WaveComponent()
            : base()
        {
            // Each wave owns its own random source for picking spawn points.
            random = new GameRandom();
        }

        public override void OnStart()
        {
            base.OnStart();

            // Collected once at start, so points or zones added afterwards are not candidates.
            SpawnPoints = World.Root.AllComponents.OfType<WaveSpawnPointComponent>().ToList();
            SpawnFormationZones = World.Root.AllComponents.OfType<WaveSpawnFormationZoneComponent>().ToList();

            // Descriptors must exist before StartWave, which counts the tagged ones.
            UpdateWaveSpawnDescriptors();

            // Don't sync the tree directly, Encounter will sync it for all of the clients BEFORE it enables everything
            // Note that there are multiple sub trees being synced here. If one of them ticks late we are off
            // I didn't change it to be all in the same tree because it would require a heavy level rework
            // I made it the second best situation in regards to deterministic behavior
            if (World.IsMultiplayerServer())
            {
                World.Synchronization.AllowSynchronization(GameObject, false);
            }

            // Deactivate for the clients to avoid issues with the host
            Enabled = World.IsServerOrClientOffline();
        }

        /// <summary>
        /// Fixed-step tick; the formation pass runs before the per-point pass so that grouped
        /// descriptors are already Spawning when the second filter is evaluated.
        /// </summary>
        public override void OnConstantUpdate()
        {
            base.OnConstantUpdate();

            if (CurrentState != WaveState.Idle)
            {
                // Keeps advancing in every non-Idle state, not only while waiting.
                currentWaveTime += World.ConstantDeltaTime.Seconds;
            }

            // With WaveDelay 2 and a 0.1 s step, the twentieth tick after StartWave switches to
            // Running.
            if (CurrentState == WaveState.WaitingToStart && currentWaveTime >= WaveDelay)
            {
                CurrentState = WaveState.Running;
            }

            if (CurrentState == WaveState.Running)
            {
                // Waiting descriptors are grouped by team and each group goes in one call to the
                // first available zone of that team; a group with no free zone is left Waiting for
                // the per-point pass below.
                WaveSpawnDescriptors.Where(x => x.SpawnState == WaveSpawnDescriptor.State.Wait)
                                    .GroupBy(x => x.SpawnTeam)
                                    .ForEach(x =>
                {
                    var destination = SpawnFormationZones.FirstOrDefault(y => y.SpawnPointTeamName == x.Key && y.IsAvailable);

                    if (destination != null)
                    {
                        x.ForEach(sd =>
                        {
                            sd.wakeUpTransmitter = Encounter;
                            // Setting Spawning here removes these descriptors from the Wait filter
                            // of the second pass, which is evaluated after this loop.
                            sd.SpawnState = WaveSpawnDescriptor.State.Spawning;
                        });

                        // The task is not awaited; its outcome comes back only through descriptor
                        // states, and the level token cancels it on teardown.
                        SpawnPawnsInFormation(World.LevelCancellationToken, x.ToList(), destination)
                            .FireAndForgetTask();
                    }
                });

                WaveSpawnDescriptors.Where(x => x.SpawnState == WaveSpawnDescriptor.State.Wait)
                                    .ForEach(x =>
                {
                    // A descriptor first claims a point and only starts its countdown on a later
                    // tick; if no point of its team is free it stays Waiting and retries next
                    // tick.
                    if (x.SpawnPoint == null)
                    {
                        x.SpawnPoint = AssignPawnToSpawnPoint(x);

                        if (x.SpawnPoint != null)
                        {
                            // Marking the point taken prevents another descriptor later in this
                            // same loop from claiming it.
                            x.SpawnPoint.IsAvailable = false;
                        }
                    }
                    else
                    {
                        // With SpawnDelay 0.5 and a 0.1 s step, the spawn starts on the fifth tick
                        // after the point was assigned.
                        x.SpawnDelay -= World.ConstantDeltaTime.Seconds;

                        // SpawnDelayCancelled skips whatever delay remains.
                        if (x.SpawnDelayCancelled || x.SpawnDelay <= 0.0f)
                        {
                            x.wakeUpTransmitter = Encounter;
                            x.SpawnState = WaveSpawnDescriptor.State.Spawning;
                            SpawnPawn(World.LevelCancellationToken, x).FireAndForgetTask();
                        }
                    }
                });

                // spawn completion
                if (waveSpawnDescriptors.All(x => x.SpawnState == WaveSpawnDescriptor.State.SpawnedSuccess || x.SpawnState == WaveSpawnDescriptor.State.SpawnedFailure))
                {
                    // All() is true on an empty list, so a wave without descriptors reaches this
                    // on its first Running tick and completes immediately below.
                    CurrentState = WaveState.SpawnCompleted;

                    if (waveSpawnDescriptors.Count == 0)
                    {
                        SetWaveCompletion();
                    }
                }
            }

            if (CurrentState == WaveState.Running || CurrentState == WaveState.SpawnCompleted)
            {
                switch (CompletionCondition)
                {
                    case WaveCompletionCondition.OneTaggedEnemyHealthBelowTreshold:
                    case WaveCompletionCondition.AllTaggedEnemiesHealthBelowTreshold:
                        // A tagged descriptor counts if spawned and either its pawn was cleared on
                        // death or its health ratio is at or under the threshold; e.g. three
                        // tagged, one dead and one at 0.2 with threshold 0.25 gives 2, enough for
                        // One but not All.
                        var lowHealthTaggedPawnCount = waveSpawnDescriptors.Count(x => x.SpawnState == WaveSpawnDescriptor.State.SpawnedSuccess && x.IsTagged &&
                            (x.Pawn == null || x.Pawn.GetComponent<HealthComponent>().HealthRatio <= HealthRatioThresold));

                        if ((CompletionCondition == WaveCompletionCondition.OneTaggedEnemyHealthBelowTreshold && lowHealthTaggedPawnCount > 0) ||
                            (lowHealthTaggedPawnCount == totalTaggedPawn && CompletionCondition == WaveCompletionCondition.AllTaggedEnemiesHealthBelowTreshold))
                        {
                            SetWaveCompletion();
                        }
                        break;
                    case WaveCompletionCondition.AllEncounterEnemiesDead:
                        // Checks every wave of the encounter, this one included, so Encounter must
                        // be set before the wave runs.
                        if (Encounter.Waves.All(x => x.AllDead))
                        {
                            SetWaveCompletion();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Resets time and death counters and counts tagged descriptors from the list as it stands
        /// now, so any UpdateWaveSpawnDescriptors call has to come first for the tagged total to
        /// match.
        /// </summary>
        public void StartWave(GameObject go)
        {
            initiater = go;
            currentWaveTime = 0;
            currentPawnDeathCount = 0;
            currentTaggedPawnDeathCount = 0;
            totalTaggedPawn = WaveSpawnDescriptors.Count(x => x.IsTagged);
            CurrentState = WaveComponent.WaveState.WaitingToStart;
        }

        WaveSpawnPointComponent AssignPawnToSpawnPoint(WaveSpawnDescriptor sd)
        {
            // Only free points of the descriptor's team are candidates; null is returned when none
            // exist, leaving the descriptor Waiting.
            var spawnPoints = SpawnPoints.Where(x => x.SpawnPointTeamName == sd.SpawnTeam && x.IsAvailable).ToList();
            WaveSpawnPointComponent destination = null;

            if (spawnPoints.Count > 0)
            {
                if (sd.SpawnProximity == SpawnProximityType.Random || initiater == null)
                {
                    destination = spawnPoints[random.Next(0, spawnPoints.Count)];
                }
                else if (sd.SpawnProximity == SpawnProximityType.Farthest)
                {
                    // Squared distance is enough for ordering and avoids a square root.
                    destination = spawnPoints.OrderByDescending(x => x.GameObject.WorldPosition.DistanceSq(initiater.WorldPosition)).First();
                }
                else if (sd.SpawnProximity == SpawnProximityType.Closest)
                {
                    destination = spawnPoints.OrderBy(x => x.GameObject.WorldPosition.DistanceSq(initiater.WorldPosition)).First();
                }
            }

            return destination;
        }

        async Task<bool> SpawnPawn(CancellationToken ct, WaveSpawnDescriptor sd)
        {
            var success = await sd.SpawnPoint.CreatePawn(ct, sd, true);
            // On cancellation the task throws here, before touching the pawn or the descriptor
            // state.
            ct.ThrowIfCancellationRequested();

            if (success)
            {
                InitPawn(sd.SpawnPoint.CurrentPawn, sd);
            }

            sd.SpawnState = success ? WaveSpawnDescriptor.State.SpawnedSuccess : WaveSpawnDescriptor.State.SpawnedFailure;
            // The reference is only used by the per-point pass for Waiting descriptors, so it is
            // dropped once the outcome is recorded.
            sd.SpawnPoint = null;
            return success;
        }

        /// <summary>
        /// Formation variant: the zone is claimed at once so later ticks cannot pick it again, and
        /// spawned pawns are matched back to descriptors through their Pawn field.
        /// </summary>
        async Task<bool> SpawnPawnsInFormation(CancellationToken ct, List<WaveSpawnDescriptor> spawnDescriptors, WaveSpawnFormationZoneComponent spawnFormationZone)
        {
            bool success = false;
            List<GameObject> spawnedPawns = new List<GameObject>();

            spawnFormationZone.IsAvailable = false;

            success = await spawnFormationZone.CreatePawnsInFormation(ct, spawnDescriptors, true);
            spawnedPawns = spawnFormationZone.CurrentPawns;

            ct.ThrowIfCancellationRequested();

            if (success)
            {
                foreach (var pawn in spawnedPawns)
                {
                    // A pawn with no matching descriptor reaches InitPawn with null and is
                    // reported as untagged.
                    var sd = spawnDescriptors.FirstOrDefault(x => x.Pawn == pawn);
                    InitPawn(pawn, sd);
                }
            }

            // Outcome is taken per descriptor from its Pawn, not from the overall success flag, so
            // only descriptors left without a pawn are marked failed.
            spawnDescriptors.ForEach(x => x.SpawnState = x.Pawn != null ? WaveSpawnDescriptor.State.SpawnedSuccess : WaveSpawnDescriptor.State.SpawnedFailure);

            return success;
        }

        /// <summary>
        /// Announces the pawn, then subscribes to its health and buff events, which OnPawnDeath
        /// later removes; the pawn must carry a CharacterComponent.
        /// </summary>
        void InitPawn(GameObject pawn, WaveSpawnDescriptor spawnDescriptor)
        {
            PawnSpawnedEvent?.Invoke(this, new PawnEventArgs(spawnDescriptor?.IsTagged ?? false, pawn, spawnDescriptor));

            var character = pawn.GetComponent<CharacterComponent>();
            var health = character.Health;
            var buff = character.Buff;

            if (health != null)
            {
                health.DeathEvent += OnPawnDeath;
                health.DamageReceivedEvent += OnPawnDamaged;
            }

            if (buff != null)
            {
                buff.OnBuffAdded += OnPawnBuffAdded;
                buff.OnBuffRemoved += OnPawnBuffRemoved;
            }

            AIControllerComponent ai = character.AIController;

            if (ai != null)
            {
                // Only neutral AIs, those waiting to wake up, are watched; their wake-up feeds the
                // LeftPreSpawn conditions.
                if (ai.IsNeutral == true)
                    ai.PropertyChanged += OnPawnAIControllerPropertyChanged;
            }

            currentPawnSpawnCount += 1;

            switch (CompletionCondition)
            {
                case WaveCompletionCondition.OneEnemyHaveSpawned:
                    if (currentPawnSpawnCount == 1)
                    {
                        SetWaveCompletion();
                    }
                    break;
                case WaveCompletionCondition.AllEnemiesHaveSpawned:
                    // Compared with the full descriptor count, so this fires only if every
                    // descriptor produced an initialised pawn.
                    if (currentPawnSpawnCount == waveSpawnDescriptors.Count)
                    {
                        SetWaveCompletion();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handlers are removed first so that a repeated death event from the same component is not
        /// counted again.
        /// </summary>
        void OnPawnDeath(object sender, DamageReceivedEventArgs args)
        {
            if (sender is HealthComponent)
            {
                var healthComp = (HealthComponent)sender;
                healthComp.DeathEvent -= OnPawnDeath;
                healthComp.DamageReceivedEvent -= OnPawnDamaged;

                // The lookup must run before sd.Pawn is cleared at the end of this method.
                var sd = waveSpawnDescriptors.FirstOrDefault(x => x.Pawn == healthComp.GameObject);
                var buff = healthComp.GameObject.GetComponent<CharacterComponent>()?.Buff;

                if (buff != null)
                {
                    buff.OnBuffAdded -= OnPawnBuffAdded;
                    buff.OnBuffRemoved -= OnPawnBuffRemoved;
                }

                // A pawn no longer linked to a descriptor adds no death but is still reported
                // below with a null descriptor.
                if (sd != null)
                {
                    currentPawnDeathCount += 1;

                    if (sd.IsTagged)
                    {
                        currentTaggedPawnDeathCount += 1;
                    }

                    switch (CompletionCondition)
                    {
                        case WaveCompletionCondition.OneTaggedEnemyDead:
                            // Equality fires only on the exact transition; later deaths do not
                            // re-trigger, and SetWaveCompletion ignores repeats anyway.
                            if (currentTaggedPawnDeathCount == 1)
                            {
                                SetWaveCompletion();
                            }
                            break;
                        case WaveCompletionCondition.AllTaggedEnemyDead:
                            if (currentTaggedPawnDeathCount == totalTaggedPawn)
                            {
                                SetWaveCompletion();
                            }
                            break;
                        case WaveCompletionCondition.AllEnemiesDead:
                            if (currentPawnDeathCount == waveSpawnDescriptors.Count)
                            {
                                SetWaveCompletion();
                            }
                            break;
                        case WaveCompletionCondition.PercentageOfEnemiesAreDead:
                            // With a threshold of 0 the first counted death already satisfies
                            // this.
                            if (currentPawnDeathCount >= waveSpawnDescriptors.Count * PercentageOfDeadThreshold)
                            {
                                SetWaveCompletion();
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Listeners still see the descriptor linked to the dead pawn; the link is cleared
                // only afterwards.
                PawnDeathEvent?.Invoke(this, new PawnEventArgs(sd?.IsTagged ?? false, healthComp.GameObject, sd));

                if (sd != null)
                {
                    // Clearing makes the health-threshold poll count this tagged descriptor as low
                    // and makes KillWaveEnemies skip it.
                    sd.Pawn = null;
                }
            }
        }

        /// <summary>
        /// Relays the pawn's buff event with the wave as sender; subscribed in InitPawn and removed
        /// on death.
        /// </summary>
        private void OnPawnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
        {
            PawnRemovedBuffEvent?.Invoke(this, e);
        }

        private void OnPawnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
        {
            PawnAddedBuffEvent?.Invoke(this, e);
        }

        void OnPawnDamaged(object sender, DamageReceivedEventArgs e)
        {
            // Zero or negative amounts are not reported.
            if (e.Amount > 0f)
            {
                var sd = waveSpawnDescriptors.FirstOrDefault(x => x.Pawn == (sender as HealthComponent).GameObject);

                if (sd != null)
                    PawnDamagedEvent?.Invoke(this, new PawnEventArgs(sd.IsTagged, sd.Pawn, sd));
            }
        }

        void OnPawnAIControllerPropertyChanged(Component sender, string propertyName)
        {
            // The property is matched by name as a string.
            if (propertyName == "IsNeutral")
            {
                var ai = sender as AIControllerComponent;

                if (ai.IsNeutral == false)
                {
                    // Unsubscribing on the first wake-up ensures each AI adds one to the count
                    // only once.
                    ai.PropertyChanged -= OnPawnAIControllerPropertyChanged;
                    currentWokenUpPawnCount += 1;

                    switch (CompletionCondition)
                    {
                        case WaveCompletionCondition.OneEnemyLeftPreSpawn:
                            if (currentWokenUpPawnCount == 1)
                            {
                                SetWaveCompletion();
                            }
                            break;
                        case WaveCompletionCondition.AllEnemiesLeftPreSpawn:
                            // Compared with all descriptors, so every descriptor's pawn must have
                            // started neutral and woken for this to fire.
                            if (currentWokenUpPawnCount == waveSpawnDescriptors.Count)
                            {
                                SetWaveCompletion();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Latch: the first caller sets the flag and raises the event, and every later call does
        /// nothing.
        /// </summary>
        void SetWaveCompletion()
        {
            if (CompletionConditionMet == false)
            {
                CompletionConditionMet = true;
                CompletionConditionMetEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public void UpdateWaveSpawnDescriptors()
        {
            // Replaces the list outright; counters already set by StartWave still refer to the
            // previous list.
            waveSpawnDescriptors = this.GetWaveSpawnDescriptors();
        }

        /// <summary>
        /// Kills all the enemies currently spawned with this wave.
        /// </summary>
        [Scriptable]
        public void KillWaveEnemies()
        {
            // Descriptors whose pawn has not spawned or has already died hold null and are
            // skipped.
            foreach (var pawn in WaveSpawnDescriptors.Select(y => y.Pawn))
            {
                var hc = pawn?.GetComponent<HealthComponent>();

                if (hc != null && hc.Alive)
                {
                    hc.Kill(true);
                }
            }
        }

        /// <summary>
        /// In the code above the state advances Idle, WaitingToStart, Running, SpawnCompleted.
        /// </summary>
        public enum WaveState
        {
            Idle,
            WaitingToStart,
            Running,
            SpawnCompleted,
            Completed
        }
    }
}
