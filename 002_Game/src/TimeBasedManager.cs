/*
 * Schedules one-shot and recurring events against world server time with a single
 * System.Threading.Timer. Every add, cancel or firing sorts the event list by next trigger and
 * arms the timer as a one-shot for the earliest event. On the timer thread, Callback handles only
 * that first event: it raises OnEventTriggered, then advances the event's trigger or removes it.
 * The timer object doubles as the lock for the list, which the game thread and the timer thread
 * both touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Game
{
    internal class TimeBasedManager : Ixtarex.Engine.Component
    {
        /// <summary>
        /// For a one-shot event, count is 1. For a recurring event, it is the number of whole
        /// periods since Start: a 10 s period with 35 s elapsed gives 3.
        /// </summary>
        public delegate void EventTriggered(Event evt, int count);
        public event EventTriggered OnEventTriggered;

        private List<Event> TimeEvents { get; set; } = new List<Event>();

        public TimeBasedManager() : base()
        {
            // A timer built from only a callback does not fire until CheckCallback arms it with
            // Change.
            timer = new Timer(Callback);
        }

        internal Event CreateEvent(DateTime time)
        {
            Event evt = new Event()
            {
                Manager = this,
                Id = eventIdGenerator++,
                NextTrigger = time,
            };

            lock (timer)
            {
                TimeEvents.Add(evt);
                CheckCallback();
            }

            return evt;
        }

        /// <summary>
        /// The fixed TimeSpan is added to NextTrigger on each firing.
        /// </summary>
        internal Event CreateEvent(DateTime time, TimeSpan recurringSpan)
        {
            Event evt = new Event()
            {
                Manager = this,
                Id = eventIdGenerator++,
                NextTrigger = time,
                IsRecurring = true,
                Period = recurringSpan
            };

            lock (timer)
            {
                TimeEvents.Add(evt);
                CheckCallback();
            }

            return evt;
        }

        /// <summary>
        /// The step is stored as a DateTime offset from the FileTime epoch, which lets a step be
        /// counted in calendar months and years.
        /// </summary>
        internal Event CreateEvent(DateTime firstTrigger, DateTime recurringSpan)
        {
            Event evt = new Event()
            {
                Manager = this,
                Id = eventIdGenerator++,
                NextTrigger = firstTrigger,
                IsRecurring = true,
                RecurringSpan = recurringSpan
            };

            lock (timer)
            {
                TimeEvents.Add(evt);
                CheckCallback();
            }

            return evt;
        }

        /// <summary>
        /// A monthly step is expressed as a DateTime one month past the FileTime epoch.
        /// </summary>
        internal Event CreateMonthlyEvent(DateTime firstTrigger)
        {
            return CreateEvent(firstTrigger, DateTime.FromFileTimeUtc(0).AddMonths(1));
        }

        /// <summary>
        /// Returns false when no event has the id, and re-arms the timer only when something was
        /// removed.
        /// </summary>
        internal bool CancelEvent(int id)
        {
            lock (timer)
            {
                bool success = TimeEvents.RemoveAll(x => x.Id == id) > 0;

                if (success)
                    CheckCallback();

                return success;
            }
        }

        int eventIdGenerator;
        Timer timer;

        internal class Event
        {
            internal TimeBasedManager Manager { get; set; }
            internal int Id { get; set; }
            internal DateTime Start { get; set; }
            internal DateTime NextTrigger { get; set; }
            internal bool IsRecurring { get; set; }
            internal DateTime? RecurringSpan { get; set; }
            internal TimeSpan? Period { get; set; }
        }

        public void Callback(object state)
        {
            // The timer thread and the game thread share the list, so both go through the lock.
            // A shot already on its way when the list changed finds nothing due, and re-arms.
            lock (timer)
            {
                // A shot that comes early or finds the list empty just re-arms. When several
                // events are overdue, each one gets its own zero-delay shot.
                if (TimeEvents.Count == 0 || TimeEvents.First().NextTrigger > World.GetWorldServerTime())
                {
                    CheckCallback();
                    return;
                }

                Event currentEvent = TimeEvents.First();

                int count = 1;

                if(currentEvent.IsRecurring)
                {
                    double ms = (World.GetWorldServerTime() - currentEvent.Start).TotalMilliseconds;
                    // p starts equal to ms, so an event with neither Period nor RecurringSpan gets
                    // a count of 1.
                    double p = ms;

                    if(currentEvent.Period != null)
                    {
                        p = currentEvent.Period.Value.TotalMilliseconds;
                    }
                    else if(currentEvent.RecurringSpan != null)
                    {
                        // For the monthly span this is the length of the epoch's first month, 31
                        // days, whatever month the event is actually in.
                        p = (currentEvent.RecurringSpan.Value - DateTime.FromFileTimeUtc(0)).TotalMilliseconds;
                    }

                    count = (int)(ms / p);                
                }

                // Handlers run on the timer thread while the lock is held.
                OnEventTriggered?.Invoke(currentEvent, count);

                if (currentEvent.IsRecurring)
                {
                    if (currentEvent.RecurringSpan != null)
                    {
                        var time = currentEvent.RecurringSpan.Value;
                        // Each field of RecurringSpan past the FileTime epoch is added as a calendar
                        // offset, year first, so a month step follows the actual month lengths.
                        currentEvent.NextTrigger = currentEvent.NextTrigger.AddYears(time.Year - DateTime.FromFileTimeUtc(0).Year);
                        // For the monthly span, time.Month is 2 and the other fields give zero
                        // offsets, so the net step is AddMonths(1).
                        currentEvent.NextTrigger = currentEvent.NextTrigger.AddMonths(time.Month - 1);
                        currentEvent.NextTrigger = currentEvent.NextTrigger.AddDays(time.Day - 1);
                        currentEvent.NextTrigger = currentEvent.NextTrigger.AddHours(time.Hour);
                        currentEvent.NextTrigger = currentEvent.NextTrigger.AddMinutes(time.Minute);
                        currentEvent.NextTrigger = currentEvent.NextTrigger.AddSeconds(time.Second);
                    }

                    // Each CreateEvent overload sets only one of Period and RecurringSpan, so only
                    // one of these two advances applies.
                    if (currentEvent.Period != null)
                    {
                        currentEvent.NextTrigger += currentEvent.Period.Value;
                    }
                }
                else
                {
                    // After firing, a one-shot event is dropped so that the next sort re-arms for
                    // the following event.
                    TimeEvents.Remove(currentEvent);
                }

                CheckCallback();
            }
        }

        void CheckCallback()
        {
            if(TimeEvents.Count > 0)
            {
                // OrderBy is stable, so events with equal triggers keep the order they were
                // created in.
                TimeEvents = TimeEvents.OrderBy(x => x.NextTrigger).ToList();
                // The due time is the gap from server time to the earliest trigger. A period of -1
                // ms disables repeating, so each call arms a single shot. A trigger already in the
                // past is due at once.
                timer.Change(TimeSpan.FromTicks(Math.Max(0, (TimeEvents.First().NextTrigger - World.GetWorldServerTime()).Ticks)), new TimeSpan(0, 0, 0, 0, -1));
            }
            else
            {
                // With no events left, the timer is stopped rather than left armed.
                timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }
    }
}
