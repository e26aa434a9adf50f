/*
 * Keeps one countdown per GameObject, each created stopped at the shared StartValue on first
 * access. Only started timers tick in Update. A timer reaching zero raises TimerFinishedEvent with
 * its object and is removed, so the next access recreates it at StartValue and stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;

namespace Game
{
    public class TimerFinishedEventArgs : EventArgs
    {
        public GameObject Context;
    }

    /// <remarks>
    /// Not thread safe
    /// </remarks>
    internal class SkillTimer
    {
        #region ctor
        /// <summary>
        /// A positive start value with a context creates that timer at once, stopped.
        /// </summary>
        public SkillTimer(GameObject defaultContext, Time startValue)
        {
            StartValue = startValue;
            if (StartValue > Time.Zero && defaultContext != null)
                GetTimer(defaultContext);
        }
        #endregion

        #region public properties
        /// <summary>
        /// Callers can skip Update while this is false.
        /// </summary>
        public bool ShouldUpdate
        {
            get
            {
                if (timers.Count > 0)
                {
                    return timers.Any(x => x.Value.TimerStarted);
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        #region public methods
        public void Update(Time dt)
        {
            List<GameObject> finishedTimers = null;

            foreach (var kvp in timers)
            {
                // A timer already at or below zero is neither ticked nor finished here. This can
                // happen after SetTimer(0).
                if (kvp.Value.TimerStarted && kvp.Value.CurrentValue > Time.Zero)
                {
                    kvp.Value.CurrentValue -= dt;
                    // The event fires inside the loop, so handlers must not create or remove
                    // timers here or enumeration throws.
                    if (CheckTimerCompletion(kvp.Key, kvp.Value))
                    {
                        if (kvp.Value.CurrentValue <= Time.Zero)
                        {
                            if (finishedTimers == null)
                                finishedTimers = new List<GameObject>();

                            finishedTimers.Add(kvp.Key);
                        }
                    }
                }
            }

            // Removal waits until after the loop because changing a dictionary while enumerating
            // it throws. Example: start 3s with dt 1s finishes on the third Update.
            if (finishedTimers != null && finishedTimers.Count > 0)
                finishedTimers.ForEach(x => timers.Remove(x));
        }

        public event EventHandler<TimerFinishedEventArgs> TimerFinishedEvent;

        public void StartTimer(GameObject context)
        {
            GetTimer(context).TimerStarted = true;
        }

        public void StopTimer(GameObject context)
        {
            GetTimer(context).TimerStarted = false;
        }

        public void SetTimer(float seconds, GameObject context)
        {
            var timer = GetTimer(context);
            // Neither starts the timer nor checks completion.
            timer.CurrentValue = Time.FromSeconds(seconds);
        }

        public void AddTime(float seconds, GameObject context)
        {
            var timer = GetTimer(context);
            timer.CurrentValue += Time.FromSeconds(seconds);
        }

        public void RemoveTime(float seconds, GameObject context)
        {
            var timer = GetTimer(context);
            timer.CurrentValue -= Time.FromSeconds(seconds);

            // Only a started timer completes here. A stopped timer driven to zero stays without an
            // event.
            if (timer.TimerStarted && CheckTimerCompletion(context, timer))
            {
                if (timer.CurrentValue <= Time.Zero)
                {
                    timers.Remove(context);
                }
            }
        }

        public void ResetTime(GameObject context, Time startValue)
        {
            var timer = GetTimer(context);
            // Uses the given value rather than StartValue and keeps the started flag.
            timer.CurrentValue = startValue;
        }

        public float GetCurrentValueInSeconds(GameObject context)
        {
            // Queries pass false so they never create timers. An unknown context yields 0 or
            // false.
            var timer = GetTimer(context, false);
            return timer != null ? timer.CurrentValue.Seconds : 0;
        }

        public bool IsTimerStarted(GameObject context)
        {
            var timer = GetTimer(context, false);
            return timer != null && timer.TimerStarted;
        }
        #endregion        

        private bool CheckTimerCompletion(GameObject context, TimerData timer)
        {
            if (timer.CurrentValue <= Time.Zero)
            {
                TimerFinishedEvent?.Invoke(this, new TimerFinishedEventArgs { Context = context });
                return true;
            }

            return false;
        }

        private TimerData GetTimer(GameObject context, bool shouldCreate = true)
        {
            TimerData timer;
            if (!timers.TryGetValue(context, out timer) && shouldCreate)
            {
                timer = new TimerData
                {
                    CurrentValue = StartValue,
                    TimerStarted = false
                };

                timers.Add(context, timer);
            }

            return timer;
        }

        public string TimerName;
        /// <summary>
        /// Changing this affects only timers created afterwards.
        /// </summary>
        public Time StartValue;
        private Dictionary<GameObject, TimerData> timers = new Dictionary<GameObject, TimerData>();

        /// <summary>
        /// A class, so edits through GetTimer's reference persist in the dictionary.
        /// </summary>
        class TimerData
        {
            public Time CurrentValue;
            public bool TimerStarted { get; set; }
        }
    }
}
