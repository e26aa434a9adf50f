/*
 * Turns game events into player notifications, kept in a queue that the UI can read and clear. On
 * the server, ProfileLoaded subscribes to profile, achievement, customer-care and messaging-alert
 * events. Each event goes through OnNotificationReceived or KairosEvent, which pick a
 * NotificationName, fill in priority, text ID and type from the table loaded out of the
 * Notification design sheet, and pass everything to OnUpdateNotificationQueue. On clients, clan
 * updates take the same path through OnClientNotification. ProfileUnloaded undoes the
 * subscriptions, and keeps the world-wide ones until the last loaded server profile is gone.
 */
using Ixtarex.Collections;
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using rds_sg;
using Ixtarex.Util;
using System.Reflection;
using Newtonsoft.Json;
using Ixtarex.Logs;
using LogType = Ixtarex.Logs.LogType;

namespace Game
{
    /// <summary>
    /// Holds NotificationQueue and the notification design table; the lifecycle overrides below
    /// start the table load and attach and detach the profile handlers.
    /// </summary>
    [Component("Meta/Notification")]
    public class GameNotificationComponent : Component
    {
        /// <summary>
        /// Carries no arguments, so listeners read NotificationQueue to find the entry that was
        /// just appended.
        /// </summary>
        public delegate void NotificationReceivedEventHandler();
        public event NotificationReceivedEventHandler NotificationReceived;

        /// <summary>
        /// One row of the Notification design table, keyed by the NotificationName text; it
        /// supplies the priority, text ID and type, so an event only has to say which kind of
        /// notification it is.
        /// </summary>
        public class NotificationData
        {
            public string TextID { get; set; } = string.Empty;
            public int Priority { get; set; }
            public Notification.NotificationType Type { get; set; }
        }


        /// <summary>
        /// Replaced by a new dictionary each time the loader reports changed tables; before the
        /// first load it is empty, so every lookup misses and callers keep their defaults.
        /// </summary>
        private Dictionary<string, NotificationData> notificationDataCollection { get; set; } = new Dictionary<string, NotificationData>();
        /// <summary>
        /// Calls EnsureLoaded on the loader before returning the dictionary, so the lookups in the
        /// handlers below go through the loader instead of reading the private field directly.
        /// </summary>
        public Dictionary<string, NotificationData> NotificationDataCollection { get
            {
                notificationDatabaseLoader.EnsureLoaded();
                return notificationDataCollection;
            }
        }
        private Util.DatabaseLoader notificationDatabaseLoader = new Util.DatabaseLoader();
        /// <summary>
        /// The base action does nothing and redirects nowhere; each subclass overrides only one of
        /// the two methods.
        /// </summary>
        public class ButtonAction
        {
            public virtual void DoAction(PlayerProfileComponent profile, Action<UserInterfaceRequestResponse> callback) { }
            public virtual string GetRedirection() { return string.Empty; }
        }
        public class ButtonActionMethod : ButtonAction
        {
            public string MethodName { get; set; } = string.Empty;
            public List<object> Args { get; set; } = new List<object>();
            /// <summary>
            /// The target must be a public method of PlayerProfileComponent whose parameters are
            /// the stored Args followed by an Action&lt;UserInterfaceRequestResponse&gt;; otherwise
            /// reflection throws when the method is invoked.
            /// </summary>
            public override void DoAction(PlayerProfileComponent profile, Action<UserInterfaceRequestResponse> callback)
            {
                // GetMethod(string) finds only public members and throws AmbiguousMatchException
                // if MethodName is overloaded.
                MethodInfo method = typeof(PlayerProfileComponent).GetMethod(MethodName);
                // The callback goes after a copy of the stored Args, so DoAction can run again.
                method.Invoke(profile, new List<object>(Args) { callback }.ToArray());
            }
        }
        /// <summary>
        /// Keeps the base DoAction no-op and only supplies a destination through GetRedirection;
        /// every ButtonActionRedirect built in this component leaves Redirection empty.
        /// </summary>
        public class ButtonActionRedirect : ButtonAction
        {
            public string Redirection { get; set; } = string.Empty;
            public override string GetRedirection() { return Redirection;  }
        }

        public class Notification
        {
            /// <summary>
            /// The ToString spelling of each member is the key looked up in the design table, so
            /// renaming a member makes its lookup miss and leaves the defaults in place.
            /// </summary>
            public enum NotificationName {
                None,
                AchievementDone,
                ChallengeDone,
                DailyDone,
                InboxMessageReceived,
                NewRivalUnlock,
                NewGameModeUnlock,
                NewScenarioUnlock,
                RivalAvailable,
                FriendRequest,
                NewGearSet,
                CustomerCareMessagesReceived,
                MilestoneCompleted,
                RecruitCompleted,
                EventBingoCompleted,
                GoalCompleted,
                ClanMemberJoined,
                ClanMemberLeft,
                ClanMemberKicked,
                ClanMemberAccepted,
                ClanMemberKickedMe,
                
            }

            /// <summary>
            /// Clear() with no argument drops Disposable entries, while MustShow entries stay until
            /// Clear(true).
            /// </summary>
            public enum NotificationType {
                Disposable,
                MustShow,
            }

            public NotificationType Type { get;set;}
            public ButtonAction ButtonAction { get; set; }
            public NotificationName NotifName { get; set; }
            public int Priority { get; set; }
            public string TextID { get; set; } = string.Empty;
            public List<string> TextParams { get; set; } = new List<string>();
            /// <summary>
            /// The payload for each kind, in the order the branch in OnNotificationReceived adds
            /// it; for example, an achievement gives its Type, then Data.Id, then EventId.
            /// </summary>
            public List<object> Variables { get; set; } = new List<object> ();

            public void DoAction(PlayerProfileComponent profile, Action<UserInterfaceRequestResponse> callback)
            {
                // Notifications built with a null button action, such as gear sets and clan
                // events, have nothing to do.
                ButtonAction?.DoAction(profile, callback);
            }
        }

        /// <summary>
        /// Entries are appended in arrival order; Priority is stored on each entry, but nothing
        /// here sorts by it.
        /// </summary>
        public List<Notification> NotificationQueue { get; set; } = new List<Notification>();
        private CustomerCareComponent customerCareComponent;
        /// <summary>
        /// Set on every server profile load, so it holds the FedId of the profile loaded most
        /// recently.
        /// </summary>
        private Credential ProfileFedId { get; set; }
        /// <summary>
        /// Counts the profiles loaded on the server; it goes up in ProfileLoaded and down in
        /// ProfileUnloaded, and the world-wide handlers come off when it reaches zero.
        /// </summary>
        private int serverProfileCount;

        protected override void OnCreate()
        {
            base.OnCreate();

            // The handler is attached before LoadAsync starts, so the first table change reported
            // by the load is not missed.
            notificationDatabaseLoader.TablesChanged += NotificationDatabaseChanged;
            // Passes GameClientComponent's DLCTask to the loader together with the sheet path.
            notificationDatabaseLoader.LoadAsync("Design/Notification.xlsx", World, false, World.GetGlobalComponent<GameClientComponent>().DLCTask);
        }

        public override void OnStart()
        {
            base.OnStart();

            // Added in OnStart and removed in OnStop with the same handlers, so a stopped
            // component no longer reacts to profile loads.
            World.AddHandler<PlayerProfileComponent.ProfileEventArgs>(PlayerProfileComponent.ProfileLoaded, ProfileLoaded);
            World.AddHandler<PlayerProfileComponent.ProfileEventArgs>(PlayerProfileComponent.ProfileUnloaded, ProfileUnloaded);
        }

        public override void OnStop()
        {
            base.OnStop();

            World.RemoveHandler<PlayerProfileComponent.ProfileEventArgs>(PlayerProfileComponent.ProfileLoaded, ProfileLoaded);
            World.RemoveHandler<PlayerProfileComponent.ProfileEventArgs>(PlayerProfileComponent.ProfileUnloaded, ProfileUnloaded);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The loader is disposed only here, after the base teardown.
            notificationDatabaseLoader.Dispose();
        }

        private void NotificationDatabaseChanged(Database database)
        {
            // The namespace of this component's type is registered with Database before the table
            // is read into NotificationData rows.
            Database.AddNamespaceFromType<GameNotificationComponent>();

            // Keyed by the NotificationName column, so keys must match the ToString spelling of
            // Notification.NotificationName members.
            notificationDataCollection = database.LoadTableAsDict<string, NotificationData>("Notification", "NotificationName");
        }

        private void ProfileLoaded(object sender, PlayerProfileComponent.ProfileEventArgs e)
        {
            // Looked up by the loaded profile's FedId; on the server it can be null, in which case
            // only the world-wide handlers are attached.
            PlayerProfileComponent profileComponent = World.GetProfileComponent(e.Profile.FedId);
            if(World.IsServer())
            {
                ProfileFedId = e.Profile.FedId;
                serverProfileCount++;

                // World-wide handlers: detached first, so that each is attached once however many
                // profiles load.
                World.RemoveHandler<AchievementMatcher.AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementCompletedEvent, RootedEvent);
                // RootedEvent adapts the world event's sender-and-args signature to
                // OnNotificationReceived.
                World.AddHandler<AchievementMatcher.AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementCompletedEvent, RootedEvent);
                World.Messaging.SessionCreated -= MessagingEventCreated;
                World.Messaging.SessionCreated += MessagingEventCreated;
                if (profileComponent != null)
                {
                    // These per-profile handlers are only added, never first removed, so each load
                    // is balanced by the matching removals in ProfileUnloaded.
                    profileComponent.NewRivalReceived += OnNotificationReceived;
                    profileComponent.NewGameModeReceived += OnNotificationReceived;
                    profileComponent.OnNewScenarioReceived += OnNotificationReceived;
                    profileComponent.NextRivalAvailable.RivalAvailable += OnNotificationReceived;
                    profileComponent.NewGearSet += OnNotificationReceived;
                    profileComponent.MilestoneCompleted += OnNotificationReceived;
                    profileComponent.NewInboxMessage += OnNotificationReceived;
                    // The customer care component is global and kept in a field, and the
                    // remove-then-add pair keeps a single subscription however many profiles load.
                    customerCareComponent = World.GetGlobalComponent<CustomerCareComponent>();
                    if (customerCareComponent != null)
                    {
                        customerCareComponent.CustomerCareShowNotification -= OnNotificationReceived;
                        customerCareComponent.CustomerCareShowNotification += OnNotificationReceived;
                    }
                }
            }
            else
            {
                // Clients only listen for clan updates, and these go to OnClientNotification,
                // because OnNotificationReceived returns early off the server.
                profileComponent.ClanUpdateEvent += OnClientNotification;
            }
        }

        private void ProfileUnloaded(object sender, PlayerProfileComponent.ProfileEventArgs e)
        {
            // Fetched the same way as in ProfileLoaded, so the removals below target the same
            // profile component the handlers were added to.
            PlayerProfileComponent profileComponent = World.GetProfileComponent(e.Profile.FedId);
            if (World.IsServer())
            {
                // These handlers are world-wide and not tied to one profile, so they are detached
                // only when the last loaded profile unloads.
                if (--serverProfileCount == 0)
                {
                    // Example: two profiles load and the count becomes 2; the first unload lowers
                    // it to 1 and the handlers stay; the second lowers it to 0 and they are
                    // removed.
                    World.RemoveHandler<AchievementMatcher.AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementCompletedEvent, RootedEvent);
                    World.Messaging.SessionCreated -= MessagingEventCreated;
                }
                if (profileComponent != null)
                {
                    profileComponent.NewRivalReceived -= OnNotificationReceived;
                    profileComponent.NewGameModeReceived -= OnNotificationReceived;
                    profileComponent.OnNewScenarioReceived -= OnNotificationReceived;
                    profileComponent.NextRivalAvailable.RivalAvailable -= OnNotificationReceived;
                    profileComponent.NewGearSet -= OnNotificationReceived;
                    profileComponent.MilestoneCompleted -= OnNotificationReceived;
                    profileComponent.NewInboxMessage -= OnNotificationReceived;
                    // Subscribed once for the global component, so it is removed only when the
                    // count has reached zero, like the world-wide handlers.
                    if (customerCareComponent != null && serverProfileCount == 0)
                    {
                        customerCareComponent.CustomerCareShowNotification -= OnNotificationReceived;
                    }
                    // KairosEvent was attached to the alerts of this FedId's messaging session in
                    // MessagingEventCreated, so it is detached per profile here.
                    AlertsComponent alertAPI = World.Messaging.GetUserComponent<AlertsComponent>(e.Profile.FedId);
                    if(alertAPI != null)
                    {
                        alertAPI.NewAlert -= KairosEvent;
                    }
                }
            }
            else
            {
                if (profileComponent != null)
                {
                    profileComponent.ClanUpdateEvent -= OnClientNotification;
                }
            }
        }

        private void MessagingEventCreated(object sender, MessagingSessionComponent cmp)
        {
            // Each new messaging session gets KairosEvent attached to its user's alerts; sessions
            // without an AlertsComponent are skipped.
            AlertsComponent alertAPI = World.Messaging.GetUserComponent<AlertsComponent>(cmp.FedId);
            if (alertAPI != null)
            {
                alertAPI.NewAlert += KairosEvent;
            }
        }

        /// <summary>
        /// Drops the sender and forwards the args, so achievement completions go through the same
        /// type dispatch as profile events.
        /// </summary>
        private void RootedEvent(object sender, EventArgs e) { OnNotificationReceived(e); }

        private void KairosEvent(object sender, Alert alert)
        {
            // Only connection-request alerts become FriendRequest notifications; every other alert
            // type is ignored.
            if(alert.Type == AlertType.ConnectionRequest)
            {
                string textID = string.Empty;
                int priority = 0;
                List<object> vars = new List<object>();
                List<string> textParams = new List<string>();
                ButtonAction defaultAction = new ButtonActionRedirect { };
                Notification.NotificationName notifName = Notification.NotificationName.FriendRequest;
                Notification.NotificationType type = Notification.NotificationType.Disposable;

                // If the table has no FriendRequest row, the notification still goes out with
                // priority 0, an empty text ID and Disposable type.
                if (NotificationDataCollection.TryGetValue(notifName.ToString(), out var notificationData))
                {
                    priority = notificationData.Priority;
                    textID = notificationData.TextID;
                    type = notificationData.Type;
                }

                OnUpdateNotificationQueue(notifName, priority, textID, textParams, vars, defaultAction, type);
            }
        }

        /// <summary>
        /// Args of any type other than ClanMemberEventArgs still queue a notification, named None
        /// with every default and no button action.
        /// </summary>
        private void OnClientNotification(EventArgs args)
        {
            string textID = string.Empty;
            int priority = 0;
            List<object> vars = new List<object>();
            List<string> textParams = new List<string>();
            Notification.NotificationName notifName = Notification.NotificationName.None;
            Notification.NotificationType type = Notification.NotificationType.Disposable;
            ButtonAction defaultAction = null;

            if (args is PlayerProfileComponent.ClanMemberEventArgs)
            {
                PlayerProfileComponent.ClanMemberEventArgs clanEventArgs = args as PlayerProfileComponent.ClanMemberEventArgs;
                // For clan events the name comes from the event itself, such as ClanMemberJoined
                // or ClanMemberKickedMe, not from a fixed mapping.
                notifName = clanEventArgs.NotifyName;

                if (NotificationDataCollection.TryGetValue(notifName.ToString(), out var notificationData))
                {
                    priority = notificationData.Priority;
                    textID = notificationData.TextID;
                    type = notificationData.Type;
                }

                // The clan event's own parameter list replaces the empty one as the text
                // parameters.
                textParams = clanEventArgs.Parameters;

            }

            OnUpdateNotificationQueue(notifName, priority, textID, textParams, vars, defaultAction, type);
        }

        private void OnNotificationReceived(EventArgs args)
        {
            // Guards against client calls; on a client it queues nothing.
            if (!World.IsServer()) return;

            string textID = string.Empty;
            int priority = 0;
            List<object> vars = new List<object>();
            List<string> textParams = new List<string>();
            Notification.NotificationName notifName = Notification.NotificationName.None;
            Notification.NotificationType type = Notification.NotificationType.Disposable;
            ButtonAction defaultAction = null;

            // Each branch picks the name, the button action and the payload for one args type; the
            // table lookup after the chain is shared by all branches.
            if (args is AchievementMatcher.AchievementProgressionEventArgs)
            {
                AchievementMatcher.AchievementProgressionEventArgs achievementEventArgs = args as AchievementMatcher.AchievementProgressionEventArgs;
                defaultAction = new ButtonActionRedirect { };

                // Example: an AchievementType.Goal completion becomes GoalCompleted and is looked
                // up under "GoalCompleted"; any type not listed here falls to ChallengeDone.
                switch (achievementEventArgs.Type) 
                {
                    case AchievementType.Achievement:
                        notifName = Notification.NotificationName.AchievementDone;
                        break;
                    case AchievementType.Goal:
                        notifName = Notification.NotificationName.GoalCompleted;
                        break;
                    case AchievementType.Daily:
                        notifName = Notification.NotificationName.DailyDone;
                        break;
                    case AchievementType.RecruitmentMission:
                        notifName = Notification.NotificationName.RecruitCompleted;
                        break;
                    case AchievementType.EventBingo:
                        notifName = Notification.NotificationName.EventBingoCompleted;
                        break;
                    default:
                        notifName = Notification.NotificationName.ChallengeDone;
                        break;
                }

                // The achievement's description string ID is the only text parameter, and the
                // variables are kept in the order Type, Id, EventId.
                textParams.Add(achievementEventArgs.Data.StringIdDesc);
                vars.Add(achievementEventArgs.Type);
                vars.Add(achievementEventArgs.Data.Id);
                vars.Add(achievementEventArgs.EventId);
            }
            else if (args is PlayerProfileComponent.NewInboxMessageEventArgs)
            {
                PlayerProfileComponent.NewInboxMessageEventArgs messageEventArgs = args as PlayerProfileComponent.NewInboxMessageEventArgs;
                defaultAction = new ButtonActionRedirect { };
                notifName = Notification.NotificationName.InboxMessageReceived;
                vars.Add(messageEventArgs.Message);

            }
            else if (args is PlayerProfileComponent.MilestoneEventArgs)
            {
                PlayerProfileComponent.MilestoneEventArgs milestoneEventArgs = args as PlayerProfileComponent.MilestoneEventArgs;
                defaultAction = new ButtonActionRedirect { };
                notifName = Notification.NotificationName.MilestoneCompleted;
                vars.Add(milestoneEventArgs.EventId);
            }
            else if (args is PlayerProfileComponent.NewRivalEventArgs)
            {
                PlayerProfileComponent.RivalEventArgs rivalEventArgs = args as PlayerProfileComponent.RivalEventArgs;
                defaultAction = new ButtonActionRedirect { };
                notifName = Notification.NotificationName.NewRivalUnlock;
                vars.Add(rivalEventArgs.MissionDataIdx);
            }
            else if (args is PlayerProfileComponent.NewGameModeEventArgs)
            {
                PlayerProfileComponent.NewGameModeEventArgs gameModeEventArgs = args as PlayerProfileComponent.NewGameModeEventArgs;
                defaultAction = new ButtonActionRedirect { };
                notifName = Notification.NotificationName.NewGameModeUnlock;
                // A game mode type whose name prints as Foo gives the string ID
                // "notifications.notification_Foo".
                string stringId = string.Format("notifications.notification_{0}", gameModeEventArgs.GameModeType.ToString());
                textParams.Add(stringId);
                vars.Add(gameModeEventArgs.GameModeType);
            }
            else if (args is PlayerProfileComponent.NewScenarioEventArgs)
            {
                PlayerProfileComponent.NewScenarioEventArgs scenarioEventArgs = args as PlayerProfileComponent.NewScenarioEventArgs;
                defaultAction = new ButtonActionRedirect { };
                notifName = Notification.NotificationName.NewScenarioUnlock;
                // Only Dungeon scenarios get a text parameter; other game mode types queue with an
                // empty TextParams.
                if (scenarioEventArgs.GameModeType == LevelType.Dungeon)
                {
                    MissionComponent missionComponent = World.GetGlobalComponent<MissionComponent>();
                    if (missionComponent != null)
                    {
                        List<LevelData> list = missionComponent.GetList(scenarioEventArgs.GameModeType);
                        // ScenarioIdx counts from zero while LevelData.Scenario strings count from
                        // one, so an index of 0 matches the entry whose Scenario is "1".
                        int index = list.FindIndex(levelData => levelData.Scenario == (scenarioEventArgs.ScenarioIdx + 1).ToString());
                        // The first five characters of DungeonName are dropped and the rest is
                        // lowercased; for example, "xxxxxFrost" gives "frost" and then
                        // "menu.bossraids_frost_environment_name".
                        string dungeonName = ((DungeonData)list[index]).DungeonName.Substring(5);
                        string stringId = string.Format("menu.bossraids_{0}_environment_name", dungeonName.ToLower());
                        textParams.Add(stringId);
                    }
                }
                // Both Dungeon and other scenarios carry the game mode type followed by the
                // scenario index.
                vars.Add(scenarioEventArgs.GameModeType);
                vars.Add(scenarioEventArgs.ScenarioIdx);
            }
            else if (args is PlayerProfileComponent.RivalAvailableEventArgs)
            {
                PlayerProfileComponent.RivalEventArgs rivalEventArgs = args as PlayerProfileComponent.RivalEventArgs;
                defaultAction = new ButtonActionRedirect { };
                notifName = Notification.NotificationName.RivalAvailable;
                vars.Add(rivalEventArgs.MissionDataIdx);
            }
            else if (args is PlayerProfileComponent.NewGearSetEventArgs)
            {
                PlayerProfileComponent.NewGearSetEventArgs gearSetEventArgs = args as PlayerProfileComponent.NewGearSetEventArgs;
                notifName = Notification.NotificationName.NewGearSet;
                // The whole gear set list is stored as a single variable.
                vars.Add(gearSetEventArgs.GearSetList);
            }
            else if (args is CustomerCareComponent.CustomerCareUnreadEventArgs)
            {
                // Customer care notifications carry no text parameters or variables, only the
                // redirect action.
                notifName = Notification.NotificationName.CustomerCareMessagesReceived;
                defaultAction = new ButtonActionRedirect { };
            }

            // A missing row, including the None name used for unmatched args, leaves priority 0,
            // an empty text ID and Disposable type.
            if (NotificationDataCollection.TryGetValue(notifName.ToString(), out var notificationData))
            {
                priority = notificationData.Priority;
                textID = notificationData.TextID;
                type = notificationData.Type;
            }

            OnUpdateNotificationQueue(notifName, priority, textID, textParams, vars, defaultAction, type);
        }

        /// <summary>
        /// By default it keeps MustShow entries and removes the rest; passing true empties the
        /// queue.
        /// </summary>
        public void Clear(bool force_all = false)
        {
            if(!force_all)
            {
                NotificationQueue.RemoveAll(x => x.Type == Notification.NotificationType.Disposable);
            }
            else
            {
                NotificationQueue.Clear();
            }
        }

        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.ClientAll)]
        private void OnUpdateNotificationQueue(Notification.NotificationName notifName, int priority, string textID, List<string> textParams, List<object> variables, ButtonAction buttonAction, Notification.NotificationType type = Notification.NotificationType.Disposable)
        {
            // If CheckAndInvoke reports that it handled the call, this method returns without
            // touching the local queue; otherwise it builds the entry here.
            if (this.RemoteCall(true, nameof(OnUpdateNotificationQueue)).CheckAndInvoke(notifName, priority, textID, textParams, variables, buttonAction, type)) { return; }

            Notification notification = new Notification();
            notification.ButtonAction = buttonAction;
            notification.NotifName = notifName;
            notification.Priority = priority;
            notification.TextID = textID;
            notification.Type = type;
            notification.TextParams = textParams;
            notification.Variables = variables;
            // The entry is appended before the event is raised, so listeners find it at the end of
            // NotificationQueue.
            NotificationQueue.Add(notification);
            NotificationReceived?.Invoke();
        }
    }
}
