/*
 * Runs timed, repeating spawn waves for one encounter on the authority (server or offline client),
 * spawning every descriptor of each wave in a formation zone or one by one at spawn points.
 * StartSpawn sets Looping, and then OnUpdate counts Timer down and calls SpawnWave when it reaches
 * zero. SpawnWave sends formation zones a team's descriptors together and queues the rest, which
 * OnUpdate spawns one at a time using each descriptor's own delay. Every spawned pawn that has a
 * HealthComponent is tracked in spawnedHealth until it dies. Those deaths, or SpawnWave itself,
 * re-arm Timer by SpawnDelay depending on SpawnCondition.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using Ixtarex.Templates;
    using Ixtarex.Util;
using Component = Ixtarex.Engine.Component;
    using GameObject = Ixtarex.Engine.GameObject;

    [Component("Gameplay/Encounter/Looping Spawner", false)]
    [Scriptable]
    internal class LoopingSpawnerComponent : Component, IWave, IWakeUpTransmitter
    {
        #region Delegates

        public class PawnEventArgs : EventArgs
        {
            public GameObject Pawn { get; set; }
        }

        public class PawnDeathEventArgs : PawnEventArgs
        {
            public GameObject Inflictor { get; set; }
        }

        #endregion Delegates

        #region Members

        /// <summary>
        /// Chooses what re-arms Timer after a wave. PreviousWaveSpawned re-arms as soon as a wave
        /// starts, PreviousWaveDead when the last tracked pawn dies, and EachPawnDead on a death
        /// while Timer has run out. Manual never counts Timer down, so waves come only from
        /// ManualSpawn.
        /// </summary>
        public enum WaveSpawnCondition
        {
            PreviousWaveSpawned,
            PreviousWaveDead,
            EachPawnDead,
            Manual
        }

        public WaveSpawnCondition SpawnCondition { get; set; }

        /// <summary>
        /// When set, each wave only refills descriptors whose Pawn was cleared by a death, so
        /// living pawns are not spawned twice.
        /// </summary>
        public bool OnlyRespawnDeadPawns { get; set; }

        /// <summary>
        /// The time before spawning or between spawns
        /// </summary>
        [Scriptable]
        [TemplateIgnore(true)]
        public Time Timer { get; private set; }

        /// <summary>
        /// Added to Timer to schedule the next wave; any overshoot below zero carries over, so
        /// -0.02 s plus 10 s gives 9.98 s.
        /// </summary>
        public Time SpawnDelay { get; set; } = Time.FromSeconds(10.0f);

        public int Order { get; set; }

        /// <summary>
        /// Zero or less means no cap; a positive value limits pawns alive at once, counted by
        /// NumberOfPawnSpawned.
        /// </summary>
        public int MaximumNumberOfPawns { get; set; } = -1;

        public bool UseMaximumNumberOfPawns
        {
            get
            {
                return this.MaximumNumberOfPawns > 0;
            }
        }

        public bool DoNotUseMaximumNumberOfPawns
        {
            get
            {
                return !this.UseMaximumNumberOfPawns;
            }
        }

        /// <summary>
        /// Counts live tracked pawns, not a running total: OnPawnDeath removes entries, and pawns
        /// without a HealthComponent are never added.
        /// </summary>
        public int NumberOfPawnSpawned
        {
            get
            {
                return spawnedHealth?.Count ?? 0;
            }
        }

        [VisibleIf("DoNotUseMaximumNumberOfPawns")]
        public int NumberOfEachInstanceToPrePool { get; set; }

        private bool shouldWakeUp = false;

        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool ShouldWakeUp
        {
            get
            {
                return shouldWakeUp;
            }
            // Raises WakeUpEvent only on a false-to-true change, so repeated WakeUp calls fire
            // once until SpawnWave resets the flag when a wave starts spawning.
            set
            {
                if (value && shouldWakeUp == false)
                {
                    WakeUpEvent?.Invoke(this, EventArgs.Empty);
                }

                shouldWakeUp = value;
            }
        }

        [Scriptable]
        public void WakeUp()
        {
            ShouldWakeUp = true;
        }

        private List<WaveSpawnDescriptor> waveSpawnDescriptors;
        /// <summary>
        /// Descriptors picked for the wave in progress; currentSpawnDescriptor indexes this list,
        /// not waveSpawnDescriptors, and -1 means no one-by-one spawning is pending.
        /// </summary>
        private List<WaveSpawnDescriptor> usedSpawnDescriptorsForCurrentWave;
        private int currentSpawnDescriptor = -1;
        public IEnumerable<WaveSpawnDescriptor> WaveSpawnDescriptors
        {
            get
            {
                return waveSpawnDescriptors;
            }
        }

        [TemplateIgnore(true)]
        public bool Looping { get; private set; }

        /// <summary>
        /// Countdown to the next one-by-one spawn, loaded from the current descriptor's SpawnDelay
        /// in seconds.
        /// </summary>
        private Time spawnTimer;
        private List<WaveSpawnPointComponent> waveSpawnPoints;
        private List<WaveSpawnFormationZoneComponent> waveSpawnFormationZones;
        private List<HealthComponent> spawnedHealth;
        private GameRandom random = new GameRandom();
        private MainCharacterManagerComponent mainCharacterManager;
        /// <summary>
        /// Cap on how many times Timer may trigger SpawnWave; -1 removes the cap.
        /// </summary>
        private int LoopingSpawnerMaxCount = -1;
        private int loopingSpawnerCounter = 0;

        [Scriptable]
        public event EventHandler<PawnEventArgs> PawnSpawnedEvent;

        [Scriptable]
        public event EventHandler<PawnDeathEventArgs> PawnDeathEvent;

        [Scriptable]
        public event EventHandler<PawnEventArgs> PawnDamagedEvent;

        [Scriptable]
        public event EventHandler WakeUpEvent;

        #endregion Members

        #region Built-in Ways

        public override void OnStart()
        {
            base.OnStart();

            waveSpawnDescriptors = this.GetWaveSpawnDescriptors();
            // Gives each descriptor a back-reference to this spawner as its wake-up transmitter.
            waveSpawnDescriptors.ForEach(delegate (WaveSpawnDescriptor x)
            {
                x.wakeUpTransmitter = this;
            });
            usedSpawnDescriptorsForCurrentWave = new List<WaveSpawnDescriptor>(waveSpawnDescriptors.Count);
            this.spawnedHealth = new List<HealthComponent>(waveSpawnDescriptors.Count);
            // Spawn points and formation zones are gathered once here, so ones added to the world
            // later are not used.
            this.waveSpawnPoints = World.Root.AllComponents.OfType<WaveSpawnPointComponent>().ToList();
            this.waveSpawnFormationZones = World.Root.AllComponents.OfType<WaveSpawnFormationZoneComponent>().ToList();
            // A 1 ms timer makes the first wave come on the first update after StartSpawn, unless
            // StartSpawn supplies a positive remaining time.
            Timer = Time.FromMilliseconds(1.0f);

            if (World.IsMultiplayerServer())
            {
                World.Synchronization.AllowSynchronization(GameObject, false);
            }

            FightManagerComponent fmc = World.GetGlobalComponent<FightManagerComponent>();
            if (fmc != null)
            {
                fmc.FightOverEvent += OnFightOver;
            }
            // Only the server or an offline client runs updates, so clients in a multiplayer
            // session never spawn.
            Enabled = World.IsServerOrClientOffline();
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            // Done in OnPostStart so the character manager is looked up after other components
            // have started; it may stay null, which FindAvailableSpawnPoint handles.
            this.mainCharacterManager = World.EnumerateActiveComponents<MainCharacterManagerComponent>().FirstOrDefault();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (Looping)
            {
                // Timer only counts while positive; once it reaches zero it stays there until a
                // SpawnDelay is added by SpawnWave or OnPawnDeath.
                if ((Timer > Time.Zero) && (SpawnCondition != WaveSpawnCondition.Manual))
                {
                    Timer -= World.DeltaTime;

                    if (Timer <= Time.Zero)
                    {
                        if ((LoopingSpawnerMaxCount == -1) || (loopingSpawnerCounter < LoopingSpawnerMaxCount))
                        {
                            SpawnWave();

                            loopingSpawnerCounter++;
                        }
                    }
                }

                // One-by-one spawning runs after the wave timer, so a wave queued this frame
                // starts its first descriptor's delay on the same update.
                if (currentSpawnDescriptor != -1)
                {
                    spawnTimer -= World.DeltaTime;

                    if (spawnTimer <= Time.Zero)
                    {
                        // Marked Spawning before the spawn point search, so if no point is free
                        // this frame the descriptor stays current and is retried next update with
                        // spawnTimer already at or below zero.
                        usedSpawnDescriptorsForCurrentWave[currentSpawnDescriptor].SpawnState = WaveSpawnDescriptor.State.Spawning;

                        WaveSpawnPointComponent freeSpawnPoint = FindAvailableSpawnPoint(usedSpawnDescriptorsForCurrentWave[currentSpawnDescriptor]);

                        if ((freeSpawnPoint != null) && freeSpawnPoint.IsAvailable)
                        {
                            // A maximum of zero or less means no cap, as in SpawnInFormation.
                            if ((MaximumNumberOfPawns <= 0) || (NumberOfPawnSpawned < MaximumNumberOfPawns))
                            {
                                freeSpawnPoint.ResetSpawner();

                                // SpawnAtSpawnPoint reads currentSpawnDescriptor before its first
                                // await, so the descriptor is taken before the index is advanced
                                // below.
                                SpawnAtSpawnPoint(freeSpawnPoint, World.LevelCancellationToken).FireAndForgetTask();
                            }

                            // Advances even when the pawn cap skipped the spawn, so a capped
                            // descriptor is dropped for this wave instead of blocking the queue;
                            // -1 ends the sequence.
                            currentSpawnDescriptor = usedSpawnDescriptorsForCurrentWave.FindIndex(currentSpawnDescriptor + 1, (WaveSpawnDescriptor x) => { return x.SpawnState == WaveSpawnDescriptor.State.Wait; });
                            if (currentSpawnDescriptor != -1)
                            {
                                spawnTimer = Time.FromSeconds(usedSpawnDescriptorsForCurrentWave[currentSpawnDescriptor].SpawnDelay);
                            }
                        }
                    }
                }
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            this.spawnedHealth?.ForEach((x) =>
            {
                x.DeathEvent -= this.OnPawnDeath;
                x.DamageReceivedEvent -= this.OnPawnDamaged;
            });
            FightManagerComponent fmc = World.GetGlobalComponent<FightManagerComponent>();
            if (fmc != null)
            {
                fmc.FightOverEvent -= OnFightOver;
            }
        }

        #endregion Built-in Ways

        #region Spawn

        private void SpawnWave()
        {
            if (waveSpawnDescriptors.Count == 0)
            {
                return;
            }

            // A new wave is built only once the previous sequence has finished; otherwise the call
            // does nothing.
            if (currentSpawnDescriptor == -1)
            {
                usedSpawnDescriptorsForCurrentWave.Clear();

                if (OnlyRespawnDeadPawns)
                {
                    usedSpawnDescriptorsForCurrentWave.AddRange(waveSpawnDescriptors.Where(x => x.Pawn == null));
                }
                else
                {
                    usedSpawnDescriptorsForCurrentWave.AddRange(waveSpawnDescriptors);
                }

                // Every chosen descriptor starts as Wait; later steps set it to Spawning once it
                // is handled, so only Wait entries are still pending.
                usedSpawnDescriptorsForCurrentWave.ForEach((x) => { x.SpawnState = WaveSpawnDescriptor.State.Wait; });

                if (waveSpawnFormationZones.Count > 0)
                {
                    usedSpawnDescriptorsForCurrentWave
                    .Where(x => x.SpawnState == WaveSpawnDescriptor.State.Wait)
                    .GroupBy(x => x.SpawnTeam)
                    .ForEach(x =>
                    {
                        // Each team's waiting descriptors go as one group to the first available
                        // zone with a matching team name; teams with no free zone stay Wait and
                        // fall through to spawn points.
                        WaveSpawnFormationZoneComponent formationZone = this.waveSpawnFormationZones.FirstOrDefault(y => (y.SpawnPointTeamName == x.Key) && y.IsAvailable);
                        if (formationZone != null)
                        {
                            x.ForEach(z => z.SpawnState = WaveSpawnDescriptor.State.Spawning);

                            ShouldWakeUp = false;
                            formationZone.ResetSpawners();
                            SpawnInFormation(formationZone, x.ToArray(), World.LevelCancellationToken).FireAndForgetTask();
                        }
                    });
                }

                // Whatever no formation zone took is queued for one-by-one spawning, starting
                // after the first remaining descriptor's own delay.
                int firstAvailableSDIndex = usedSpawnDescriptorsForCurrentWave.FindIndex((x) =>
                {
                    return x.SpawnState == WaveSpawnDescriptor.State.Wait;
                });
                if (firstAvailableSDIndex != -1)
                {
                    ShouldWakeUp = false;
                    currentSpawnDescriptor = firstAvailableSDIndex;
                    spawnTimer = Time.FromSeconds(usedSpawnDescriptorsForCurrentWave[currentSpawnDescriptor].SpawnDelay);
                }

                // In this mode the next wave is timed from when this one starts, not from deaths.
                if (SpawnCondition == WaveSpawnCondition.PreviousWaveSpawned)
                {
                    Timer += SpawnDelay;
                }
            }
        }

        private async Task<bool> SpawnAtSpawnPoint(WaveSpawnPointComponent waveSpawnPoint, CancellationToken ct)
        {
            try
            {
                // Blocks FindAvailableSpawnPoint from choosing this point while its pawn is being
                // created; the finally block reopens it even on failure or cancellation.
                waveSpawnPoint.IsAvailable = false;

                bool SpawnSuccessfull = await waveSpawnPoint.CreatePawn(ct, usedSpawnDescriptorsForCurrentWave[currentSpawnDescriptor], false);

                // Stops after a level cancellation so no spawn event or health subscription is
                // made for a torn-down level.
                ct.ThrowIfCancellationRequested();

                if (SpawnSuccessfull)
                {
                    TriggerSpawnEvent(waveSpawnPoint.CurrentPawn);
                }

                return SpawnSuccessfull;
            }
            finally
            {
                waveSpawnPoint.IsAvailable = true;
            }
        }

        private async Task<bool> SpawnInFormation(WaveSpawnFormationZoneComponent waveSpawnFormationZone, WaveSpawnDescriptor[] spawnDescriptors, CancellationToken ct)
        {
            try
            {
                waveSpawnFormationZone.IsAvailable = false;

                IEnumerable<WaveSpawnDescriptor> spawnDescriptorsEnumerable;

                if (MaximumNumberOfPawns <= 0)
                {
                    spawnDescriptorsEnumerable = spawnDescriptors;
                }
                else
                {
                    // Fills only the free slots: with a maximum of 5 and 3 live pawns, at most 2
                    // descriptors are passed; Max with 0 keeps Take from getting a negative count.
                    spawnDescriptorsEnumerable = spawnDescriptors.Take(GameMath.Max(0, MaximumNumberOfPawns - NumberOfPawnSpawned));
                }

                bool SpawnSuccessfull = await waveSpawnFormationZone.CreatePawnsInFormation(ct, spawnDescriptorsEnumerable, false);

                ct.ThrowIfCancellationRequested();

                if (SpawnSuccessfull)
                {
                    // Null slots in the zone's pawn list are skipped so events are only raised for
                    // pawns that exist.
                    foreach (GameObject pawn in waveSpawnFormationZone.CurrentPawns.Where(x => x != null))
                    {
                        TriggerSpawnEvent(pawn);
                    }
                }

                return SpawnSuccessfull;
            }
            finally
            {
                waveSpawnFormationZone.IsAvailable = true;
            }
        }

        private void TriggerSpawnEvent(GameObject pawn)
        {
            PawnSpawnedEvent?.Invoke(this, new PawnEventArgs() { Pawn = pawn });

            // Pawns without a HealthComponent still raise PawnSpawnedEvent but are not tracked, so
            // they never count toward the cap or death-based timing.
            HealthComponent pawnHealth = pawn.GetComponent<HealthComponent>();
            if (pawnHealth != null)
            {
                pawnHealth.DeathEvent += OnPawnDeath;
                pawnHealth.DamageReceivedEvent += OnPawnDamaged;
                spawnedHealth.Add(pawnHealth);
            }
        }

        private WaveSpawnPointComponent FindAvailableSpawnPoint(WaveSpawnDescriptor sd)
        {
            // Only points of the descriptor's team that are not busy are candidates; an empty
            // result returns null and OnUpdate retries.
            List<WaveSpawnPointComponent> availableSpawnPoints = waveSpawnPoints.Where((x) => { return (x.SpawnPointTeamName == sd.SpawnTeam) && x.IsAvailable; }).ToList();

            WaveSpawnPointComponent freeSpawnPoint = null;

            if (availableSpawnPoints.Count > 0)
            {
                // Multiplayer, and offline play that simulates online, always takes the first
                // candidate instead of a random or distance-based choice.
                if (World.IsServerOrClientMultiplayer() || World.GetGlobalComponent<MultiplayerComponent>().SimulateOnline)
                {
                    freeSpawnPoint = availableSpawnPoints[0];
                }
                else
                {
                    // Random proximity, or having no followed character to measure from, picks
                    // uniformly among candidates.
                    if ((sd.SpawnProximity == WaveComponent.SpawnProximityType.Random) || (mainCharacterManager?.CharacterFollowed == null))
                    {
                        freeSpawnPoint = availableSpawnPoints[random.Next(0, availableSpawnPoints.Count)];
                    }
                    else
                    {
                        if (sd.SpawnProximity == WaveComponent.SpawnProximityType.Farthest)
                        {
                            // Distances are compared squared, which keeps the same order as true
                            // distances without a square root.
                            freeSpawnPoint = availableSpawnPoints.OrderByDescending(x =>
                            {
                                return x.GameObject.WorldPosition.DistanceSq(mainCharacterManager.CharacterFollowed.GameObject.WorldPosition);
                            }).First();
                        }
                        else
                        {
                            if (sd.SpawnProximity == WaveComponent.SpawnProximityType.Closest)
                            {
                                freeSpawnPoint = availableSpawnPoints.OrderBy(x =>
                                {
                                    return x.GameObject.WorldPosition.DistanceSq(mainCharacterManager.CharacterFollowed.GameObject.WorldPosition);
                                }).First();
                            }
                        }
                    }
                }
            }

            // A proximity value other than Random, Farthest or Closest leaves this null.
            return freeSpawnPoint;
        }

        #endregion Spawn

        #region Events

        private void OnPawnDeath(object sender, DamageReceivedEventArgs e)
        {
            HealthComponent health = sender as HealthComponent;

            // Unsubscribes first so a pawn is counted once and spawnedHealth holds only live pawns
            // before the count checks below.
            health.DeathEvent -= OnPawnDeath;
            health.DamageReceivedEvent -= OnPawnDamaged;
            spawnedHealth.Remove(health);

            switch (SpawnCondition)
            {
                case WaveSpawnCondition.PreviousWaveDead:
                    {
                        // The delay starts only when the last tracked pawn dies, e.g. after 3
                        // deaths from a wave of 3.
                        if (spawnedHealth.Count == 0)
                        {
                            Timer += SpawnDelay;
                        }
                        break;
                    }
                case WaveSpawnCondition.EachPawnDead:
                    {
                        // Only re-arms a countdown that has run out, so several deaths during one
                        // countdown do not stack extra delay.
                        if (Timer <= Time.Zero)
                        {
                            Timer += SpawnDelay;
                        }
                        break;
                    }
            }

            PawnDeathEvent?.Invoke(this, new PawnDeathEventArgs() { Pawn = health.GameObject, Inflictor = e.Inflictor });

            // Clearing the descriptor's Pawn lets the next wave pick it, since SpawnWave selects
            // descriptors whose Pawn is null.
            if (OnlyRespawnDeadPawns)
            {
                WaveSpawnDescriptor sd = waveSpawnDescriptors.FirstOrDefault((x) => x.Pawn == health.GameObject);
                if (sd != null)
                {
                    sd.Pawn = null;
                }
            }
        }

        private void OnPawnDamaged(object sender, DamageReceivedEventArgs e)
        {
            // Zero or negative amounts raise nothing, so only real damage is reported.
            if (e.Amount > 0)
            {
                PawnDamagedEvent?.Invoke(this, new PawnEventArgs() { Pawn = (sender as HealthComponent).GameObject });
            }
        }

        private void OnFightOver(object sender, FightOverEventArgs e)
        {
            StopSpawn();
        }

        [Scriptable]
        public void StartSpawn(Time? remainingTime = null)
        {
            // A missing or non-positive time keeps the current Timer, which is 1 ms after OnStart
            // or whatever value a stopped spawner left.
            if (remainingTime.HasValue && (remainingTime.Value > Time.Zero))
            {
                Timer = remainingTime.Value;
            }
            Looping = true;
        }

        [Scriptable]
        public void StopSpawn()
        {
            // Only stops further updates; spawns already in flight and pawns already alive are not
            // affected.
            Looping = false;
        }

        [Scriptable]
        public void ManualSpawn()
        {
            // StartSpawn sets Looping so OnUpdate will run the one-by-one queue SpawnWave builds;
            // in Manual mode Timer never counts down, so this call is what starts each wave.
            if (World.IsServerOrClientOffline() && (SpawnCondition == WaveSpawnCondition.Manual))
            {
                StartSpawn();
                SpawnWave();
            }
        }

        #endregion Events
    }
}
