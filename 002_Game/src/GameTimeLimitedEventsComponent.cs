/*
 * On the server, keeps the player profile's cached time-limited game events in step with the
 * events this component holds. When events are received, start or finish, ProcessEventChanges runs
 * in the background without being awaited: it cleans finished cached entries, merges the given
 * events into the cache, reorders it by priority and reapplies each entry. IsProcessingEvents is
 * reliably synchronized and blocks a second run while one is under way; each run that gets past
 * that check ends by notifying clients through a remote call and raising OnEventsProcessed
 * locally.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Game
{
    [Component("Game Specific/Meta/Time Limited Events")]
    public class GameTimeLimitedEventsComponent : TimeLimitedEventsComponent
    {
        #region Network Data

        [SyncReliable]
        [TemplateIgnore]
        public bool IsProcessingEvents
        {
            get => isProcessingEvents;
            set => NotifySet(ref isProcessingEvents, value, nameof(IsProcessingEvents));
        }

        #endregion

        private bool isProcessingEvents = false;
        private NonConcurrentTask<bool> processEventsAsync = new NonConcurrentTask<bool>(1);

        public event EventHandler OnEventsProcessed;

        public override bool SynchronizeForConnection(Connection connection)
        {
            // Synchronizes on every client; on a server, only when the server component is not
            // flagged IsGS. An unknown IsServer value counts as not a server.
            return !this.World.IsServer.GetValueOrDefault(false) || !(this.World.Server as GameServerComponent).IsGS;
        }

        public override void OnStart()
        {
            base.OnStart();
            OnEventsReceived += TimeLimitedEventsComponent_OnEventsReceived;
            OnEventsStarted += TimeLimitedEventsComponent_OnEventsStarted;
            OnEventsFinished += TimeLimitedEventsComponent_OnEventsFinished;
            // If the events were already loaded before the handlers were attached, the received
            // handler is called directly so the first processing still happens.
            if (!IsLoadingEvents)
                TimeLimitedEventsComponent_OnEventsReceived(this, EventArgs.Empty);
        }

        public override void OnStop()
        {
            base.OnStop();

            OnEventsReceived -= TimeLimitedEventsComponent_OnEventsReceived;
            OnEventsStarted -= TimeLimitedEventsComponent_OnEventsStarted;
            OnEventsFinished -= TimeLimitedEventsComponent_OnEventsFinished;
        }

        private void TimeLimitedEventsComponent_OnEventsReceived(object sender, EventArgs e)
        {
            if (World.IsServer())
            {
                //async call, to not wait for profile
                ProcessEventChanges(Session, GetEvents<GameTimeLimitedEvent>(), CancellationToken).FireAndForgetTask();
            }
        }

        private void TimeLimitedEventsComponent_OnEventsFinished(object sender, IEnumerable<TimeLimitedEvent> events)
        {
            // Any finished game event triggers a reprocess of all current game events, not only
            // the finished ones.
            if (World.IsServer())
                if (events.Any(x => x is GameTimeLimitedEvent))
                    ProcessEventChanges(Session, GetEvents<GameTimeLimitedEvent>(), CancellationToken).FireAndForgetTask();
        }

        private void TimeLimitedEventsComponent_OnEventsStarted(object sender, IEnumerable<TimeLimitedEvent> newEvents)
        {
            if (World.IsServer())
            {
                var gameEvents = newEvents.OfType<GameTimeLimitedEvent>().Cast<GameTimeLimitedEvent>();
                // Only the newly started game events are merged here; finished cached entries are
                // still cleaned first.
                if (gameEvents.Any())
                    ProcessEventChanges(Session, gameEvents, CancellationToken).FireAndForgetTask();
            }
        }

        protected async Task<bool> ProcessEventChanges(Session session, IEnumerable<GameTimeLimitedEvent> newEvents, CancellationToken ct)
        {
            // This return sits outside the try, so the flag is left as is and no notification is
            // sent for the skipped call.
            if (IsProcessingEvents)
                return false;

            try
            {
                IsProcessingEvents = true;
                return await processEventsAsync.RunTask(async () =>
                {
                    // With no profile for FedId nothing in the cache changes and the result is
                    // false.
                    var profile = World.Profile.GetUserComponent<PlayerProfileComponent>(FedId);
                    if (profile != null)
                    {
                        ProcessFinishedEvents(profile);

                        // Cleanup of finished entries always completes; cancellation only skips
                        // the merge of new events.
                        if (ct.IsCancellationRequested)
                            return false;

                        return ProcessNewEvents(profile, newEvents);
                    }
                    return false;
                }, ct);
            }
            catch (Exception)
            {
                // Any exception from the profile work or the runner yields false instead of
                // escaping the fire-and-forget call.
                return false;
            }
            finally
            {
                // Runs after success and failure alike, so the flag is cleared and listeners are
                // told even when nothing was processed.
                IsProcessingEvents = false;
                SendEventsProcessedNotification();
            }
        }

        protected void ProcessFinishedEvents(PlayerProfileComponent profile)
        {
            // Walking from the end keeps the remaining indices valid if CleanOnFinish takes the
            // entry out of the list.
            for (int i = profile.CachedGameTimeLimitedEvents.Count - 1; i >= 0; --i)
            {
                var cached = profile.CachedGameTimeLimitedEvents[i];
                if (!cached.IsLocal)
                {
                    var _event = GetEventById<GameTimeLimitedEvent>(cached.Id);
                    var toDelete = profile.World.CRM.GetUserComponent<GameCrmComponent>(FedId)?.IsSEMEventToDelete(cached.Id) ?? false;

                    // An entry is cleaned when its live event has finished, when its own cached
                    // copy has finished, when a developer profile holds it with no live event, or
                    // when the CRM component marks its id for deletion.
                    if ((_event != null && _event.IsFinished(World))
                        || cached.Event.IsFinished(World)
                        || profile.IsDeveloper && _event == null && !cached.IsLocal
                        || toDelete)
                    {
                        cached.CleanOnFinish(profile);
                    }
                }
            }
        }

        bool ProcessNewEvents(PlayerProfileComponent profile, IEnumerable<GameTimeLimitedEvent> events)
        {
            if (events != null)
            {
                foreach (var _event in events)
                {
                    var cachedEvent = profile.CachedGameTimeLimitedEvents.FirstOrDefault(x => x.Id == _event.Id);

                    // A cached, processed entry keeps its state and only gets the new event
                    // object; a cached, unprocessed entry is removed and re-added as fresh data
                    // unless the event has finished; an uncached finished event is skipped.
                    if (cachedEvent != null)
                    {
                        if (!cachedEvent.IsProcessed)
                        {
                            profile.CachedGameTimeLimitedEvents.Remove(cachedEvent);
                            cachedEvent = null;
                        }
                    }

                    if (cachedEvent != null)
                        cachedEvent.Event = _event;
                    else if (!_event.IsFinished(World))
                    {
                        profile.CachedGameTimeLimitedEvents.Add(new GameTimeLimitedEventData(_event));
                    }
                }

                // The cache is rebuilt from GameTimeLimitedEvents, ordered by the Priority of each
                // entry's live event.
                profile.CachedGameTimeLimitedEvents = profile.GameTimeLimitedEvents
                ?.OrderBy(x => GetEventById<GameTimeLimitedEvent>(x.Id)?.Priority)
                .ToList();

                // ApplyOnStart runs on each entry in the new priority order.
                profile.CachedGameTimeLimitedEvents.ForEach(x => x.ApplyOnStart(profile));
                // The champion events and the dungeons open as the events that run now say.
                profile.AddAllActiveTLEChampionEvent();
                profile.AddAllActiveTLEElementalDungeon();
            }

            // A null event list still counts as success.
            return true;
        }

        [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Client)]
        void SendEventsProcessedNotification()
        {
            // When the remote context says the call should go out, it is forwarded with no
            // arguments; the local event below is raised in every case.
            var context = this.RemoteCall(true, nameof(SendEventsProcessedNotification));
            if (context.ShouldInvoke)
                context.Invoke(new object[0]);

            OnEventsProcessed?.Invoke(this, new EventArgs());
        }
    }
}
