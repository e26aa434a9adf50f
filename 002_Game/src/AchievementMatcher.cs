/*
 * Tracks player achievement progress. Each matcher keeps the achievements it feeds, keyed by id.
 * Subclasses listen to profile events, decide whether an event counts, and pass counts to
 * AddProgress, SetProgress or TrySetMaxProgress. Those calls all end in the five-argument
 * SetProgress, which applies the recruitment, roadmap and bingo guards, updates the stored
 * AchievementState, and raises instance and world events. On completion it forwards recruit data
 * and unregisters the achievement. Register and Unregister only queue changes in static lists
 * shared by all matchers, and RegisteredAchievements changes only when RunDeferredAddRemove runs,
 * so completion can unregister an achievement while the dictionary is being enumerated.
 */
namespace Game
{
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public class AchievementMatcher
    {
        /// <summary>
        /// Raised on the profile's world when an achievement completes; its args carry the next
        /// tier id and, for bingo achievements, the event id.
        /// </summary>
        public static readonly RoutedEvent<AchievementProgressionEventArgs> AnyAchievementCompletedEvent = new RoutedEvent<AchievementProgressionEventArgs>(RoutingStrategy.Direct);
        /// <summary>
        /// Raised when progress is written to an active achievement whose stored progression is
        /// still zero, whatever the new value is.
        /// </summary>
        public static readonly RoutedEvent<AchievementProgressionEventArgs> AnyAchievementProgressionStarted = new RoutedEvent<AchievementProgressionEventArgs>(RoutingStrategy.Direct);
        /// <summary>
        /// Raised when an already started achievement moves to a different value; rewriting the
        /// same value raises nothing here.
        /// </summary>
        public static readonly RoutedEvent<AchievementProgressionEventArgs> AnyAchievementProgressionEvent = new RoutedEvent<AchievementProgressionEventArgs>(RoutingStrategy.Direct);
        /// <summary>
        /// These queues are static and shared by every matcher instance. Each entry reaches its
        /// matcher through AchievementData.Matcher, so the flush puts it in that matcher's
        /// dictionary.
        /// </summary>
        private static List<AchievementPair> ToAdd = new List<AchievementPair>();
        private static List<AchievementData> ToRemove = new List<AchievementData>();

        /// <summary>
        /// Keyed by AchievementData.Id, so registering the same id again replaces the earlier pair.
        /// Only RunDeferredAddRemove writes here, so the foreach loops below never see the
        /// dictionary change while they run.
        /// </summary>
        protected Dictionary<string, AchievementPair> RegisteredAchievements = new Dictionary<string, AchievementPair>();

        /// <summary>
        /// Fires after every progress write on an active state, even when the value did not change.
        /// </summary>
        public event AchievementProgressionDelegate AchievementProgressionEvent;

        public event AchievementProgressionDelegate AchievementCompletedEvent;

        /// <summary>
        /// When true, SetProgress accepts only progress flagged as coming from a recruiter, which
        /// RecruitAchievement supplies.
        /// </summary>
        public bool IsRecruitment { get; set; }

        /// <summary>
        /// The recruit handler is removed before it is added, so registering again leaves a single
        /// subscription. For a Goal achievement, the virtual GoalCompletitionCheck runs at once and
        /// flushes the queue.
        /// </summary>
        public virtual void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            ToAdd.Add(new AchievementPair() { AchievementData = achi, Type = type });
            profile.OnRecruitAchievement -= new PlayerProfileComponent.RecruitAchievementDelegate(this.RecruitAchievement);
            profile.OnRecruitAchievement += new PlayerProfileComponent.RecruitAchievementDelegate(this.RecruitAchievement);
            if (type == AchievementType.Goal)
            {
                this.GoalCompletitionCheck(profile);
            }
        }

        /// <summary>
        /// The entry stays in RegisteredAchievements until the next flush. The recruit handler is
        /// detached whatever the remaining count.
        /// </summary>
        public virtual void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            ToRemove.Add(achi);
            profile.OnRecruitAchievement -= new PlayerProfileComponent.RecruitAchievementDelegate(this.RecruitAchievement);
        }

        /// <summary>
        /// Adds are applied before removes, so an id that is both added and removed in one batch
        /// ends up absent; a removal for an id that is not present is skipped.
        /// </summary>
        public static void RunDeferredAddRemove()
        {
            foreach (AchievementPair pair in ToAdd)
            {
                pair.AchievementData.Matcher.RegisteredAchievements[pair.AchievementData.Id] = pair;
            }
            ToAdd.Clear();
            foreach (AchievementData data in ToRemove)
            {
                if (data.Matcher.RegisteredAchievements.ContainsKey(data.Id))
                {
                    data.Matcher.RegisteredAchievements.Remove(data.Id);
                }
            }
            ToRemove.Clear();
        }

        /// <summary>
        /// The base matcher matches nothing; HeroMatcher overrides this with a count over the
        /// profile's heroes.
        /// </summary>
        public virtual bool Matches(PlayerProfileComponent profile)
        {
            return false;
        }

        public virtual bool IsEnable(Ixtarex.Engine.World world, PlayerProfileComponent profile)
        {
            return true;
        }

        /// <summary>
        /// Reads the last underscore part as the tier: "win_03" looks up "win_02", and tier 10 is
        /// zero-padded to "win_09". Returns false only when that previous id exists in the profile
        /// and is neither completed nor claimed. A non-numeric suffix, a tier of 1 or lower, or a
        /// missing previous id all give true.
        /// </summary>
        private bool CanTrackAchievement(PlayerProfileComponent profile, string id)
        {
            string[] parts = id.Split(new char[] { '_' });
            int tier = 0;
            if (int.TryParse(parts[parts.Length - 1], out tier))
            {
                string previousId = "";
                if (tier > 1)
                {
                    for (int i = 0; i < (parts.Length - 1); i++)
                    {
                        previousId = previousId + parts[i] + "_";
                    }
                    if ((tier - 1) < 10)
                    {
                        previousId = previousId + "0";
                    }
                    previousId = previousId + (tier - 1);
                    if (profile.AchievementSection.Achievements.ContainsKey(previousId))
                    {
                        AchievementState state = profile.AchievementSection.Achievements[previousId];
                        if (!state.Completed && !state.Claimed)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the next tier id the same way, so "win_03" gives "win_04". Returns it only if the
        /// profile holds that achievement; otherwise, and for a non-numeric suffix, returns an
        /// empty string.
        /// </summary>
        private string FindNextAchievement(PlayerProfileComponent profile, string id)
        {
            string[] parts = id.Split(new char[] { '_' });
            int tier = 0;
            if (int.TryParse(parts[parts.Length - 1], out tier))
            {
                string nextId = "";
                for (int i = 0; i < (parts.Length - 1); i++)
                {
                    nextId = nextId + parts[i] + "_";
                }
                // The padding tests the next number, so "win_09" gives "win_10" and "win_08" gives
                // "win_09", the same way as the previous branch.
                if ((tier + 1) < 10)
                {
                    nextId = nextId + "0";
                }
                nextId = nextId + (tier + 1);
                if (profile.AchievementSection.Achievements.ContainsKey(nextId))
                {
                    return nextId;
                }
            }
            return "";
        }

        protected void SetProgress(PlayerProfileComponent profile, uint newProgress, AchievementData AchievementData, AchievementType Type, bool isRecruiter = false)
        {
            // Recruitment matchers ignore ordinary progress, and Goal achievements ignore all
            // progress until the roadmap goal is unlocked.
            if ((this.IsRecruitment && !isRecruiter) || (Type.Equals(AchievementType.Goal) && !profile.RoadmapGoalUnlocked))
            {
                return;
            }
            string eventId = "";
            // Bingo progress needs a current event id for this achievement from the profile;
            // without one the update is dropped. The id is kept for the completion event.
            if (Type == AchievementType.EventBingo)
            {
                eventId = profile.CheckBingoEventDataState(AchievementData.Id);
                if (string.IsNullOrEmpty(eventId))
                {
                    return;
                }
            }
            AchievementState achievement = profile.AchievementSection.GetAchievement(Type, AchievementData.Id);
            if ((achievement != null) && achievement.Active)
            {
                // The event is chosen from the stored value before it is overwritten. Going from 0
                // to 5 raises the started event, 3 to 5 raises the progress event, and 5 to 5
                // raises neither.
                if (achievement.progression == 0)
                {
                    bool achievementcanTrack = this.CanTrackAchievement(profile, AchievementData.Id);
                    profile.World.RaiseEvent<AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementProgressionStarted, new AchievementProgressionEventArgs(profile, AchievementData, Type, (string)profile.FedId, achievementcanTrack, "", ""));
                }
                else if (achievement.progression != newProgress)
                {
                    bool canTrack = this.CanTrackAchievement(profile, AchievementData.Id);
                    profile.World.RaiseEvent<AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementProgressionEvent, new AchievementProgressionEventArgs(profile, AchievementData, Type, (string)profile.FedId, canTrack, "", ""));
                }
                achievement.SetProgress(newProgress);
                if (this.AchievementProgressionEvent != null)
                {
                    this.AchievementProgressionEvent(profile, AchievementData, Type);
                }
                if (achievement.Completed)
                {
                    profile.CompletedAchievement(AchievementData, Type);
                    if (this.AchievementCompletedEvent != null)
                    {
                        this.AchievementCompletedEvent(profile, AchievementData, Type);
                    }
                    // The profile queues a recruit notice named after the matcher's class.
                    // LevelUpAchievement sends only its required amount as TargetLevel. Other
                    // matchers send every public property through GetExtraData, which
                    // RecruitAchievement then compares on the receiving side.
                    if (AchievementData.IsRecruitment && (profile.RecruiterCredential != null))
                    {
                        Dictionary<string, string> extraData;
                        if (AchievementData.Matcher is LevelUpAchievement)
                        {
                            extraData = new Dictionary<string, string>();
                            extraData["TargetLevel"] = string.Format("{0}", achievement.RequiredAmount);
                        }
                        else
                        {
                            extraData = AchievementData.Matcher.GetExtraData();
                        }
                        profile.AddDeferredRecruitAchievement(AchievementData.Matcher.GetType().Name, extraData);
                    }
                    // The completion event always reports CanTrack as true, along with the next
                    // tier id if the profile has one.
                    string id = this.FindNextAchievement(profile, AchievementData.Id);
                    AchievementProgressionEventArgs args = new AchievementProgressionEventArgs(profile, AchievementData, Type, (string)profile.FedId, true, id, eventId);
                    profile.World.RaiseEvent<AchievementProgressionEventArgs>(AchievementMatcher.AnyAchievementCompletedEvent, args);
                    // Only queues the removal, so calling this inside a loop overload below does
                    // not change RegisteredAchievements while it is being enumerated.
                    this.Unregister(Type, AchievementData, profile);
                }
            }
        }

        protected void SetProgress(PlayerProfileComponent profile, uint newProgress)
        {
            foreach (KeyValuePair<string, AchievementPair> pair in this.RegisteredAchievements)
            {
                AchievementData achievementData = pair.Value.AchievementData;
                AchievementType type = pair.Value.Type;
                this.SetProgress(profile, newProgress, achievementData, type, false);
            }
        }

        /// <summary>
        /// Only raises progress. With stored progression 3, a value of 5 writes 5, while a value of
        /// 2 writes nothing; missing states are skipped.
        /// </summary>
        protected void TrySetMaxProgress(PlayerProfileComponent profile, uint possibleMaxValue)
        {
            foreach (KeyValuePair<string, AchievementPair> pair in this.RegisteredAchievements)
            {
                AchievementData achievementData = pair.Value.AchievementData;
                AchievementType type = pair.Value.Type;
                AchievementState achievement = profile.AchievementSection.GetAchievement(type, achievementData.Id);
                if ((achievement != null) && (achievement.progression < possibleMaxValue))
                {
                    this.SetProgress(profile, possibleMaxValue, achievementData, type, false);
                }
            }
        }

        /// <summary>
        /// Adds to the stored value, so 4 plus a count of 2 writes 6. If there is no state for the
        /// id, nothing is written.
        /// </summary>
        protected void AddProgress(PlayerProfileComponent profile, uint count, AchievementData achievementData, AchievementType type, bool isRecruiter = false)
        {
            AchievementState achievement = profile.AchievementSection.GetAchievement(type, achievementData.Id);
            if (achievement != null)
            {
                uint newProgress = achievement.progression + count;
                this.SetProgress(profile, newProgress, achievementData, type, isRecruiter);
            }
        }

        protected void AddProgress(PlayerProfileComponent profile, uint count = 1, bool isRecruiter = false)
        {
            foreach (KeyValuePair<string, AchievementPair> pair in this.RegisteredAchievements)
            {
                AchievementData achievementData = pair.Value.AchievementData;
                AchievementType type = pair.Value.Type;
                this.AddProgress(profile, count, achievementData, type, isRecruiter);
            }
        }

        /// <summary>
        /// Same as the loop above, but limited to achievements registered with the given type.
        /// </summary>
        protected void AddProgressToType(PlayerProfileComponent profile, AchievementType Type, uint count = 1, bool isRecruiter = false)
        {
            foreach (KeyValuePair<string, AchievementPair> pair in this.RegisteredAchievements)
            {
                AchievementData achievementData = pair.Value.AchievementData;
                AchievementType type = pair.Value.Type;
                if (type == Type)
                {
                    this.AddProgress(profile, count, achievementData, type, isRecruiter);
                }
            }
        }

        /// <summary>
        /// Forces a registered, active achievement to its required amount and reports whether it
        /// completed. The write still passes the recruitment, roadmap and bingo guards in
        /// SetProgress, so those can block it and make the result false.
        /// </summary>
        internal bool Debug_Complete(PlayerProfileComponent profile, AchievementData achievementData)
        {
            if ((achievementData != null) && this.RegisteredAchievements.ContainsKey(achievementData.Id))
            {
                AchievementType type = this.RegisteredAchievements[achievementData.Id].Type;
                AchievementState achievement = profile.AchievementSection.GetAchievement(type, achievementData?.Id);
                if ((achievement != null) && achievement.Active)
                {
                    this.SetProgress(profile, achievement.RequiredAmount, achievementData, type, false);
                    return achievement.Completed;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps every public property of the runtime type, IsRecruitment included, to its value
        /// formatted with "{0}", so a null value becomes an empty string.
        /// </summary>
        public virtual Dictionary<string, string> GetExtraData()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (PropertyInfo info in base.GetType().GetProperties())
            {
                if (info != null)
                {
                    dictionary.Add(info.Name, string.Format("{0}", info.GetValue(this)));
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Acts only when the notice type equals this matcher's class name. Each public property
        /// except IsRecruitment is formatted as in GetExtraData and compared with the matching
        /// extraData entry; a missing entry counts as null. A property that is empty on both sides
        /// is skipped, and any other difference rejects the notice. On a full match, each
        /// registered achievement gains one step flagged as recruiter progress.
        /// </summary>
        protected virtual void RecruitAchievement(PlayerProfileComponent profile, string type, JObject extraData)
        {
            if (type == base.GetType().Name)
            {
                bool allMatch = true;
                foreach (PropertyInfo info in base.GetType().GetProperties())
                {
                    if ((info != null) && (info.Name != "IsRecruitment"))
                    {
                        string received = extraData[info.Name]?.ToString();
                        string own = string.Format("{0}", info.GetValue(this));
                        if (!string.IsNullOrEmpty(received) || !string.IsNullOrEmpty(own))
                        {
                            if (own != received)
                            {
                                allMatch = false;
                                break;
                            }
                        }
                    }
                }
                if (allMatch)
                {
                    this.AddProgress(profile, 1, true);
                }
            }
        }

        /// <summary>
        /// Flushes the queues, so the Goal that Register just queued is in RegisteredAchievements
        /// before overrides add progress after calling this.
        /// </summary>
        protected virtual void GoalCompletitionCheck(PlayerProfileComponent profile)
        {
            profile.CheckRoadmapGoalUnlocked();
            AchievementMatcher.RunDeferredAddRemove();
        }

        public struct AchievementPair
        {
            public AchievementData AchievementData { get; set; }
            public AchievementType Type { get; set; }
        }

        public delegate void AchievementProgressionDelegate(PlayerProfileComponent profile, AchievementData data, AchievementType type);

        /// <summary>
        /// Payload for the three routed events; the optional fields default to empty strings and
        /// false.
        /// </summary>
        public class AchievementProgressionEventArgs : RoutedEventArgs
        {
            public PlayerProfileComponent Profile { get; private set; }

            public AchievementData Data { get; private set; }

            public AchievementType Type { get; private set; }

            public string FedId { get; private set; }

            public bool CanTrack { get; private set; }

            public string NextAch { get; private set; }

            public string EventId { get; private set; }

            public AchievementProgressionEventArgs(PlayerProfileComponent profile, AchievementData data, AchievementType type, string fedId = "", bool canTrack = false, string nextAch = "", string eventId = "")
            {
                this.Profile = profile;
                this.Data = data;
                this.Type = type;
                this.FedId = fedId;
                this.CanTrack = canTrack;
                this.NextAch = nextAch;
                this.EventId = eventId;
            }
        }
    }
}
