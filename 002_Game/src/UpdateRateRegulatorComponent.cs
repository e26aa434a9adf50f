/*
 * Spreads a component's work so that it runs once every N frames, with start frames staggered
 * across instances. OnUpdate counts down and sets a per-frame flag, which callers read through
 * ShouldUpdate. Time passed to those callers is multiplied by N to cover the skipped frames. An
 * optional callback can change N on any frame.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    class UpdateRateRegulatorComponent : Component
    {
        public int NumberOfFramesBetweenUpdates { get; set; } = 1;

        public override void OnStart()
        {
            base.OnStart();

            ID = NextID++;
            // N must be at least 1 because of the modulo. For N=4 and ID 5: 4 - (5 % 4) = 3 frames
            // before the first update.
            numberOfFramesBeforeNextUpdate = NumberOfFramesBetweenUpdates - (ID % NumberOfFramesBetweenUpdates);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (UpdateNumberOfFramesBetweenUpdates != null)
            {
                int newNumberOfFramesBetweenUpdates = UpdateNumberOfFramesBetweenUpdates();

                if (newNumberOfFramesBetweenUpdates < NumberOfFramesBetweenUpdates)
                {
                    // When N shrinks, the frames already waited are taken off the countdown. With
                    // N=4 and a countdown of 1, 3 frames have passed, so the countdown becomes -2
                    // and the update fires this frame.
                    numberOfFramesBeforeNextUpdate -= (NumberOfFramesBetweenUpdates - numberOfFramesBeforeNextUpdate);
                }

                NumberOfFramesBetweenUpdates = newNumberOfFramesBetweenUpdates;
            }         
            
            numberOfFramesBeforeNextUpdate--;
            if (numberOfFramesBeforeNextUpdate <= 0)
            {
                shouldUpdateThisFrame = true;
                // The countdown restarts from the current N.
                numberOfFramesBeforeNextUpdate = NumberOfFramesBetweenUpdates;
            }
            else
            {
                shouldUpdateThisFrame = false;
            }
        }

        public bool ShouldUpdate()
        {
            return shouldUpdateThisFrame;
        }

        public bool ShouldUpdate(ref Time dt)
        {
            if (!shouldUpdateThisFrame)
            {
                return false;
            }

            AdjustDt(ref dt);

            return true;
        }

        public void AdjustDt(ref Time dt)
        {
            // For example, with N=3 a 16 ms frame becomes 48 ms, the time since the last update.
            dt = dt * NumberOfFramesBetweenUpdates;
        }

        public Time GetDt()
        {
            // This scales the current frame's delta, not the deltas actually summed since the last
            // update.
            return World.DeltaTime * NumberOfFramesBetweenUpdates;
        }

        private int numberOfFramesBeforeNextUpdate;
        private bool shouldUpdateThisFrame;
        private int ID;
        /// <summary>
        /// The counter is static, so IDs, and with them the staggered start offsets, are shared
        /// across all instances.
        /// </summary>
        private static int NextID;
        public Func<int> UpdateNumberOfFramesBetweenUpdates;
    }
}
