/*
 * Queues gold drop spawns and releases at most one per Update call, each after its own delay,
 * while a level parameter allows gold drops. SpawnInSequence enqueues; Update advances a shared
 * timer, dequeues the head once the timer reaches its delay, starts SpawnImmediately without
 * waiting for it and resets the timer. SpawnImmediately loads the template under the world root
 * and sets the drop's amplitude, gold count and collection callback.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixtarex.Engine;
    using Ixtarex.Util;

    class GoldDropSpawner
    {
        /// <summary>
        /// Delay is counted from the previous release, or from the moment the entry arrived in an
        /// empty queue.
        /// </summary>
        private class ToDrop
        {
            public Time              Delay;
            public string            Template;
            public Vector3           StartPosition;
            public Quaternion        StartRotation;
            public float             Amplitude;
            public int               NumberOfGold;
            public System.Action     WhenCollected;
        }

        private Queue<ToDrop>          toDrop    = new Queue<ToDrop>();
        private Ixtarex.Engine.Time   goldDropTimer;
        private LevelParametersComponent levelParameters;

        public GoldDropSpawner(LevelParametersComponent levelParameters)
        {
            this.levelParameters = levelParameters;
        }

        public void SpawnInSequence(Time delay, string template, Vector3 startPosition, Quaternion startRotation, float amplitude, int numberOfGold, Action whenCollected = null)
        {
            toDrop.Enqueue(new ToDrop
            {
                Delay         = delay,
                Template      = template,
                StartPosition = startPosition,
                StartRotation = startRotation,
                Amplitude     = amplitude,
                NumberOfGold  = numberOfGold,
                WhenCollected = whenCollected
            });

            // Resets the timer only when the queue was empty, so adding entries behind a waiting
            // head doesn't restart the head's delay.
            if (toDrop.Count == 1)
            {
                this.goldDropTimer = Ixtarex.Engine.Time.Zero;
            }
        }

        public async Task SpawnImmediately(CancellationToken ct, World world, string template, Vector3 startPosition, Quaternion startRotation, float amplitude, int numberOfGold, Action whenCollected = null)
        {
            var newGoldDrop = await world.Root.AddGameObjectFromFileAsync(template,
                                                                      null,
                                                                      startPosition,
                                                                      startRotation,
                                                                      CreateOptions.CreateSimulationOnly,
                                                                      ct);
            // Stops before configuring the new object if the level was cancelled during loading.
            ct.ThrowIfCancellationRequested();
            
            
            var goldDropComponent             = newGoldDrop.GetComponent<GoldDropComponent>();
            goldDropComponent.ImpulseAmplitude  = amplitude;
            goldDropComponent.NumberOfGold    = numberOfGold;
            goldDropComponent.WhenCollected   = whenCollected;
        }

        public void Update(Time dt, World world)
        {
            // While GoldDrop is false the timer is frozen and the queue kept, so drops resume
            // later rather than being lost.
            if (toDrop.Count > 0 && levelParameters.GoldDrop)
            {
                goldDropTimer += dt;
                if (goldDropTimer >= toDrop.Peek().Delay)
                {
                    var goldToDrop = toDrop.Dequeue();
                    // Update doesn't wait for loading, so several spawns may be in flight at once.
                    MoreAsync.FireAndForgetTask(SpawnImmediately(world.LevelCancellationToken, world,
                                        goldToDrop.Template, goldToDrop.StartPosition, goldToDrop.StartRotation,
                                        goldToDrop.Amplitude, goldToDrop.NumberOfGold, goldToDrop.WhenCollected));
                    // Any overshoot is discarded: with a 1 s delay reached at 1.03 s, the next
                    // entry's delay counts from 0, not 0.03.
                    this.goldDropTimer = Ixtarex.Engine.Time.Zero;
                }
            }
        }
    }
}
