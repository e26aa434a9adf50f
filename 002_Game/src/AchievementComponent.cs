/*
 * Loads achievement, daily, weekly, challenge, recruitment, goal and bingo definitions from a
 * design spreadsheet into per-category lists, and filters them by the player's tutorial version
 * into the Current lists. It pairs each definition with the player's saved per-id
 * AchievementState. On creation it starts the database load, and the one-shot profile-loaded
 * handler then stores the profile. That handler builds the Current lists, runs Initialize on each
 * category to create missing states and register matchers, and raises AchievementInitializedEvent.
 * Getters copy saved states onto the shared definitions; Claim, ClaimAll and ResetAll change the
 * saved states; CallEndMission forwards mission results to matchers. Daily and weekly states are
 * wiped once their stored expiration is earlier than server time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using System.Threading;

namespace Game
{
    /// <summary>
    /// Keeps two layers per category: the raw table lists, replaced whenever the loader reports a
    /// table change, and the Current properties built from them for the profile's tutorial version.
    /// Both layers point at the same AchievementData objects, so SetState in a getter writes the
    /// player's state onto objects that every list holding them will then show.
    /// </summary>
    public class AchievementComponent : Component
    {
        /// <summary>
        /// Unfiltered rows of the "Achievements" sheet. Claim, ClaimAll, ResetAll and
        /// CallEndMission search these raw lists rather than the Current ones, so an entry outside
        /// the tutorial version can still be claimed or reset when a saved state exists for its id.
        /// </summary>
        [Fast]
        private List<AchievementData> Achievements;
        [Fast]
        private List<AchievementData> Dailies;
        [Fast]
        private List<AchievementData> Weeklies;
        [Fast]
        private List<AchievementData> Challenges;
        /// <summary>
        /// Filled from the sheet named "Recruiter" and paired with the RecruitmentMissions states.
        /// </summary>
        [Fast]
        private List<AchievementData> RecruitmentsMissions;
        /// <summary>
        /// Holds GoalData rows typed as AchievementData; LoadGoal looks goals up here by id when it
        /// builds milestones.
        /// </summary>
        [Fast]
        private List<AchievementData> Goals;
        [Fast]
        private List<AchievementData> EventBingo;

        [Fast]
        private List<RoadmapCharacters> RoadmapCharacters;

        /// <summary>
        /// Owned by this component and disposed in OnDestroy. Methods that read the table lists
        /// call EnsureLoaded on it first.
        /// </summary>
        private Util.DatabaseLoader achievementsDatabaseLoader = new Util.DatabaseLoader();

        /// <summary>
        /// Set by OnInit, or by the GetActive...List(profile) overloads only while still null. Most
        /// members read progress through achievementProfile, which always comes from this stored
        /// profile rather than from a profile argument.
        /// </summary>
        private PlayerProfileComponent Profile { get; set; }

        /// <summary>
        /// Null while Profile is unset; the getters that use ?. return an empty list in that case.
        /// </summary>
        public AchievementProfile achievementProfile => Profile?.AchievementSection;

        /// <summary>
        /// Set to true at the end of InitializationTask, after all seven categories went through
        /// Initialize. This class never sets it back to false, so it stays true during a Reload.
        /// </summary>
        public bool IsInit { get; set; }

        public List<LevelRewardData> RecruiterRewards { get; private set; }
        public List<LevelRewardData> RecruitRewards { get; private set; }

        /// <summary>
        /// Tutorial-version subsets of the raw lists, null until LoadActiveAchievement builds them.
        /// GetAchievementList hands these same list objects out.
        /// </summary>
        public List<AchievementData> CurrentChallengeList { get; set; }
        public List<AchievementData> CurrentDailyList { get; set; }
        public List<AchievementData> CurrentWeeklyList { get; set; }
        public List<AchievementData> CurrentAchievementList { get; set; }
        public List<AchievementData> CurrentRecruitmentMissionList { get; set; }
        /// <summary>
        /// Loaded from "RoadmapTab" and then trimmed in place by LoadGoal, so after a goal load it
        /// keeps only tabs enabled for that tutorial version until the table is loaded again.
        /// </summary>
        public List<RoadmapTab> Roadmaps { get; set; }
        public List<MilestoneTab> Milestones { get; set; }
        public List<AchievementData> CurrentGoalList { get; set; }

        public List<AchievementData> CurrentEventBingoList { get; set; }

        /// <summary>
        /// A null profile gives default(DateTime), which is earlier than any server time, so
        /// LoadDaily and LoadWeekly treat that period as already expired.
        /// </summary>
        public DateTime GetDailyExpiration(PlayerProfileComponent playerProfile)
        {
            return playerProfile?.AchievementSection.DailyExpiration ?? default(DateTime);
        }
        public DateTime GetWeeklyExpiration(PlayerProfileComponent playerProfile)
        {
            return playerProfile?.AchievementSection.WeeklyExpiration ?? default(DateTime);
        }

        /// <summary>
        /// Carries no data; listeners only learn that initialization finished.
        /// </summary>
        public class AchivementEventArgs : EventArgs
        {
        }

        /// <summary>
        /// Raised once per run of InitializationTask, so again after each Reload and after
        /// ClearAchievementDebug.
        /// </summary>
        public event EventHandler<AchivementEventArgs> AchievementInitializedEvent;
        /// <summary>
        /// The handler is attached before LoadAsync starts, so it is in place for the first table
        /// notification. GameClientComponent's DLCTask is passed along to the loader.
        /// </summary>
        private void InitializeDB()
        {
            achievementsDatabaseLoader.TablesChanged += AchievementsTablesChanged;
            achievementsDatabaseLoader.LoadAsync("Design/Achievements.xlsx", 
                World, true, World.GetGlobalComponent<GameClientComponent>().DLCTask);
        }

        /// <summary>
        /// Replaces each table list on every change. Current lists built earlier keep the entries
        /// they were built from until the Load methods run again.
        /// </summary>
        private void AchievementsTablesChanged(Database database)
        {
            Database.AddNamespaceFromType<AchievementData>();

            Achievements = database.LoadTableAsList<AchievementData>("Achievements");
            Dailies = database.LoadTableAsList<AchievementData>("Dailies");
            Weeklies = database.LoadTableAsList<AchievementData>("Weeklies");
            Challenges = database.LoadTableAsList<AchievementData>("Challenges");
            RecruitmentsMissions = database.LoadTableAsList<AchievementData>("Recruiter");
            Roadmaps = database.LoadTableAsList<RoadmapTab>("RoadmapTab");
            RoadmapCharacters = database.LoadTableAsList<RoadmapCharacters>("RoadmapCharacters");
            Milestones = database.LoadTableAsList<MilestoneTab>("MilestoneTab");
            // Rows are read with their own GoalData type and then cast element by element to
            // AchievementData. Goals can therefore share claim, state and matcher code with the
            // other categories.
            Goals = database.LoadTableAsList<GoalData>("Goals").Cast<AchievementData>().ToList();

            EventBingo = database.LoadTableAsList<AchievementData>("EventBingo");

            RecruiterRewards = database.LoadTableAsList<LevelRewardData>("Rewards_recruiter");
            RecruitRewards = database.LoadTableAsList<LevelRewardData>("Rewards_recruit"); 

            // GoogleAchievementList is filled only on Android and stays null on other platforms.
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
            {
                Database.AddNamespaceFromType<GoogleAchievementData>();
                GoogleAchievementList = database.LoadTableAsList<GoogleAchievementData>("GoogleAchievements");
            }
        }
        /// <summary>
        /// Both reward getters call EnsureLoaded before returning the property that
        /// AchievementsTablesChanged fills.
        /// </summary>
        public List<LevelRewardData> GetRecruiterRewards()
        {
            achievementsDatabaseLoader.EnsureLoaded();

            return RecruiterRewards;
        }
        public List<LevelRewardData> GetRecruitRewards()
        {
            achievementsDatabaseLoader.EnsureLoaded();

            return RecruitRewards;
        }
        /// <summary>
        /// Starts the database load at creation, so it can run while the component waits for the
        /// profile.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            InitializeDB();
        }

        /// <summary>
        /// Removing the handler before adding it keeps at most one ProfileLoaded subscription, even
        /// if OnStart runs more than once.
        /// </summary>
        public override void OnStart()
        {
            this.World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
            this.World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }
        public override void OnStop()
        {
            this.World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }
        /// <summary>
        /// Each update flushes AchievementMatcher's deferred add/remove work. Reload, the debug
        /// paths and RegisterMobaAchievements also call it directly when the change must apply at
        /// once.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            AchievementMatcher.RunDeferredAddRemove();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            achievementsDatabaseLoader.Dispose();
        }
        /// <summary>
        /// Returns the filtered Current list itself, not a copy, so callers that change it also
        /// change what Initialize and the getters iterate. Returns null for a type not listed, or
        /// before the lists are built.
        /// </summary>
        public List<AchievementData> GetAchievementList(AchievementType type)
        {

            switch (type)
            {
                case AchievementType.Achievement:
                    return CurrentAchievementList;
                case AchievementType.Challenge:
                    return CurrentChallengeList;
                case AchievementType.Daily:
                    return CurrentDailyList;
                case AchievementType.Weekly:
                    return CurrentWeeklyList;
                case AchievementType.RecruitmentMission:
                    return CurrentRecruitmentMissionList;
                case AchievementType.Goal:
                    return CurrentGoalList;
                case AchievementType.EventBingo:
                    return CurrentEventBingoList;
            }
            return null;
        }

        /// <summary>
        /// Debug-menu entries under "Achievement". Each one fetches the global ProfileComponent
        /// cast to PlayerProfileComponent and forwards the call to it.
        /// </summary>
        [Debug("Achievement")]
        internal static void ClearAchievementDebug()
        {
            (GameApplication.Instance.World.GetGlobalComponent<ProfileComponent>() as PlayerProfileComponent).ClearAchievementDebug();
        }

        [Debug("Achievement")]
        internal static void CompleteAllAchievementDebug()
        {
            (GameApplication.Instance.World.GetGlobalComponent<ProfileComponent>() as PlayerProfileComponent).CompleteAllAchievementDebug();
        }

        [Debug("Achievement")]
        public static void CompleteCurrentActiveChallengeDebug()
        {
            CompleteActiveChallengeDebug();
        }

        /// <summary>
        /// Passes Goal so that only the roadmap goal states are cleared.
        /// </summary>
        [Debug("Achievement")]
        public static void ClearRoadmapAchievementDebug()
        {
            var profile = (GameApplication.Instance.World.GetGlobalComponent<ProfileComponent>() as PlayerProfileComponent);
            profile.ClearAchievementDebug(AchievementType.Goal);
        }


        public static void CompleteActiveChallengeDebug(Action<UserInterfaceRequestResponse> callback = null)
        {
            (GameApplication.Instance.World.GetGlobalComponent<ProfileComponent>() as PlayerProfileComponent).CompleteActiveChallengeDebug(callback);
        }
        /// <summary>
        /// A type of Goal clears only the goal states; null or any other type clears all eight
        /// state dictionaries, SubAchievements included. InitializationTask then rebuilds the lists
        /// and gives every entry without a state a fresh clone, so progress restarts from the
        /// definitions.
        /// </summary>
        internal void ClearAchievementDebug(PlayerProfileComponent profile, AchievementType? type)
        {
            if(type.HasValue && type == AchievementType.Goal)
                achievementProfile?.Goals.Clear();
            else
            {
                achievementProfile?.Achievements.Clear();
                achievementProfile?.Challenges.Clear();
                achievementProfile?.Dailies.Clear();
                achievementProfile?.Weeklies.Clear();
                achievementProfile?.SubAchievements.Clear();
                achievementProfile?.RecruitmentMissions.Clear();
                achievementProfile?.Goals.Clear();
                achievementProfile?.EventBingo.Clear();
            }

            // Not awaited: the method returns before the states are recreated. IsInit and
            // AchievementInitializedEvent mark when that work is done.
            MoreAsync.FireAndForgetTask(InitializationTask(profile, this.CancellationToken));
        }
        /// <summary>
        /// Order matters. Initialize gives each bingo entry a fresh state cloned from its
        /// definition, so SetBingoEventRequiredAmount must run afterwards to overwrite both the
        /// definitions and those new states with the event's amounts.
        /// </summary>
        public void ResetBingoEvent(PlayerProfileComponent profile, BingoEventData eventData)
        {
            achievementProfile?.EventBingo.Clear();
            Initialize(profile, CurrentEventBingoList, achievementProfile.EventBingo, AchievementType.EventBingo);
            SetBingoEventRequiredAmount(profile, eventData);
        }
        /// <summary>
        /// Updates the definitions and the saved states in two separate passes, matching tasks by
        /// id. For example, a task with Amount 25 sets RequiredAmount to 25 on both. Ids with no
        /// task in eventData keep their current amount.
        /// </summary>
        public void SetBingoEventRequiredAmount(PlayerProfileComponent profile, BingoEventData eventData)
        {
            // Set reset data
            foreach (var current in CurrentEventBingoList)
            {
                var task = eventData.GetTask(current.Id);
                if (task != null)
                    current.RequiredAmount = (uint)task.Amount;
            }
            // Set player data
            foreach (var current in achievementProfile.EventBingo)
            {
                var task = eventData.GetTask(current.Key);
                if (task != null)
                    current.Value.RequiredAmount = (uint)task.Amount;
            }
        }
        /// <summary>
        /// Goal entries are not part of these loops. Only challenges flush the deferred add/remove
        /// after each entry, so matcher changes from one completed challenge apply before the next
        /// challenge is completed.
        /// </summary>
        internal void CompleteAllAchievementDebug(PlayerProfileComponent profile)
        {
            foreach (var current in CurrentAchievementList)
            {
                current.Matcher.Debug_Complete(profile, current);
            }
            foreach (var current in CurrentChallengeList)
            {
                current.Matcher.Debug_Complete(profile, current);
                AchievementMatcher.RunDeferredAddRemove();
            }
            foreach (var current in CurrentDailyList)
            {
                current.Matcher.Debug_Complete(profile, current);
            }
            foreach (var current in CurrentWeeklyList)
            {
                current.Matcher.Debug_Complete(profile, current);
            }
            foreach (var current in CurrentRecruitmentMissionList)
            {
                current.Matcher.Debug_Complete(profile, current);
            }
            foreach (var current in CurrentEventBingoList)
            {
                current.Matcher.Debug_Complete(profile, current);
            }
        }
        /// <summary>
        /// Chooses the list the same way GetAchievementList does. For a type not listed the list
        /// stays empty, so Find returns null and nothing happens; an unknown id behaves the same
        /// way.
        /// </summary>
        internal void CompleteAchievementDebug(PlayerProfileComponent profile, AchievementType achievementType, string achievementId)
        {
            List<AchievementData> subListData = new List<AchievementData>();
            if (achievementType == AchievementType.Achievement)
                subListData = CurrentAchievementList;
            else if (achievementType == AchievementType.Challenge)
                subListData = CurrentChallengeList;
            else if (achievementType == AchievementType.Daily)
                subListData = CurrentDailyList;
            else if (achievementType == AchievementType.Weekly)
                subListData = CurrentWeeklyList;
            else if (achievementType == AchievementType.RecruitmentMission)
                subListData = CurrentRecruitmentMissionList;
            else if (achievementType == AchievementType.Goal)
                subListData = CurrentGoalList;
            else if (achievementType == AchievementType.EventBingo)
                subListData = CurrentEventBingoList;

            AchievementData dataToComplete = subListData.Find(item => item.Id == achievementId);
            if (dataToComplete != null)
            {
                dataToComplete.Matcher.Debug_Complete(profile, dataToComplete);
                if (achievementType == AchievementType.Challenge)
                    AchievementMatcher.RunDeferredAddRemove();
            }
        }

        /// <summary>
        /// Completes only the first challenge whose Debug_Complete returns true, flushes the
        /// deferred changes and stops.
        /// </summary>
        internal void CompleteActiveChallengeDebug(PlayerProfileComponent profile)
        {
            foreach (var current in CurrentChallengeList)
            {
                if (current.Matcher.Debug_Complete(profile, current))
                {
                    AchievementMatcher.RunDeferredAddRemove();
                    break;
                }
            }
        }
        /// <summary>
        /// Iterates a snapshot and keeps only definitions that have a saved state. With
        /// excludeChained, an entry shows if its root is absent or claimed, and it is not a link
        /// that has a next task and is already claimed. For a chain A to B with A unclaimed, A
        /// shows and B is hidden; once A is claimed, A is hidden and B shows.
        /// </summary>
        public List<AchievementData> GetActiveAchievementList(bool excludeChained = true)
        {
            

            var list = new List<AchievementData>();

            var currentList = CurrentAchievementList.ToList();
            foreach(var achi in currentList){
                    
                AchievementState state;
                if (achievementProfile.Achievements.TryGetValue(achi.Id, out state))
                {
                    achi.SetState(state);
                    list.Add(achi);
                }
            }


            if (excludeChained)
            {
                return list
                .Where(a => (a.RootTask == null || a.RootTask.Claimed) && (a.NextTaskId.Length == 0 || !a.Claimed)).ToList();
            }else{
                return list;
            }
        }
        /// <summary>
        /// Returns only recruitment missions that have a saved state, with that state applied to
        /// each.
        /// </summary>
        public List<AchievementData> GetActiveRecruitmentMissionList(bool excludeChained = true)
        {
            var list = new List<AchievementData>();

            var currentList = CurrentRecruitmentMissionList.ToList();
            foreach (var achi in currentList)
            {
                AchievementState state = null;
                if (achievementProfile.RecruitmentMissions.TryGetValue(achi.Id, out state))
                {
                    achi.SetState(state);
                    list.Add(achi);
                }
            }

            return list;
        }

        /// <summary>
        /// Unlike the other getters, this one returns every current challenge. Entries without a
        /// saved state are marked Disabled instead of being dropped. It iterates the Current list
        /// directly, without a snapshot.
        /// </summary>
        public List<AchievementData> GetActiveChallengeList()
        {
            var list = new List<AchievementData>();
            if(achievementProfile?.Challenges!= null){
                var currentList = CurrentChallengeList;
                foreach (var achi in currentList)
                {

                    AchievementState state;
                    if (achievementProfile.Challenges.TryGetValue(achi.Id, out state))
                    {
                        achi.SetState(state);
                    }
                    else
                    {
                        achi.state = AchievementState.State.Disabled;
                    }
                    list.Add(achi);

                }
            }

            return list;
        }

        /// <summary>
        /// The profile argument is stored only when no Profile is set yet, so the states returned
        /// belong to the stored Profile even if a different one is passed. The daily list is
        /// refreshed, with an expiry reset if one is due, before it is read.
        /// </summary>
        public List<AchievementData> GetActiveDailyList(PlayerProfileComponent profile)
        {
            if(Profile == null)
                Profile = profile;

            LoadDaily(profile, profile.TutorialSection.Version);
            return GetActiveDailyList();
        }

        /// <summary>
        /// Reads the daily list as it is, without any reload or expiry check.
        /// </summary>
        public List<AchievementData> GetActiveDailyList()
        {
            var list = new List<AchievementData>();
            if(achievementProfile?.Dailies!=null){
                var currentList = CurrentDailyList.ToList();
                foreach (var achi in currentList)
                {
                    AchievementState state = null;
                    if (achievementProfile.Dailies.TryGetValue(achi.Id, out state))
                    {
                        achi.SetState(state);
                        list.Add(achi);
                    }

                }
            }
            return list;
        }

        /// <summary>
        /// Same pattern as the daily overload, but LoadWeekly rebuilds CurrentWeeklyList from
        /// scratch on every call.
        /// </summary>
        public List<AchievementData> GetActiveWeeklyList(PlayerProfileComponent profile)
        {
            if (Profile == null)
                Profile = profile;

            LoadWeekly(Profile, profile.TutorialSection.Version);
            return GetActiveWeeklyList();
        }

        public List<AchievementData> GetActiveWeeklyList()
        {
            var list = new List<AchievementData>();
            if(achievementProfile?.Weeklies!=null){
                var currentList = CurrentWeeklyList.ToList();
                foreach (var achi in currentList)
                {
                    AchievementState state = null;
                    if (achievementProfile.Weeklies.TryGetValue(achi.Id, out state))
                    {
                        achi.SetState(state);
                        list.Add(achi);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns only current goals that have a saved goal state, with that state applied.
        /// </summary>
        public List<AchievementData> GetActiveGoalList()
        {
            var list = new List<AchievementData>();
            if (achievementProfile?.Goals != null)
            {
                var currentList = CurrentGoalList.ToList();
                foreach (var achi in currentList)
                {
                    AchievementState state = null;
                    if (achievementProfile.Goals.TryGetValue(achi.Id, out state))
                    {
                        achi.SetState(state);
                        list.Add(achi);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns only current bingo entries that have a saved state, with that state applied.
        /// </summary>
        public List<AchievementData> GetActiveEventBingoList()
        {
            var list = new List<AchievementData>();
            if (achievementProfile?.EventBingo != null)
            {
                var currentList = CurrentEventBingoList.ToList();
                foreach (var achi in currentList)
                {
                    AchievementState state = null;
                    if (achievementProfile.EventBingo.TryGetValue(achi.Id, out state))
                    {
                        achi.SetState(state);
                        list.Add(achi);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Initialize attaches this handler to the matcher of the first active challenge only. On
        /// completion it detaches itself from that matcher and runs Initialize over the challenges
        /// again, so the next active challenge is registered and gets the handler.
        /// </summary>
        public void OnChallengeCompleted(PlayerProfileComponent profile, AchievementData data, AchievementType type)
        {
            data.Matcher.AchievementCompletedEvent -= World.GetGlobalComponent<AchievementComponent>().OnChallengeCompleted;

            Initialize(profile, CurrentChallengeList, achievementProfile.Challenges, AchievementType.Challenge);
        }

        /// <summary>
        /// Walks the raw tables, filtered by IsEnable and tutorial version, rather than the Current
        /// lists. Daily mission matchers always get EndMission, while MOBA progression matchers of
        /// dailies and weeklies get FinishMOBA only for MOBA levels. Regular achievements take part
        /// only for the coop case below.
        /// </summary>
        public void CallEndMission(PlayerProfileComponent profile, MissionState mission, MissionResult.Status status, bool isMOBAMVP=false)
        {
            string tutoVersion = profile.TutorialSection.Version;

            // handle Dailies Achievements
            foreach(var daily in Dailies)
            {
                if(daily.IsEnable(World, profile) && daily.EnableInTutoVersion(tutoVersion))
                {
                    if(daily.Matcher is MissionAchievement)
                    {
                        (daily.Matcher as MissionAchievement).EndMission(profile, mission, null, status);
                    }
                    else if (daily.Matcher is MissionAttemptAchievement)
                    {
                        (daily.Matcher as MissionAttemptAchievement).EndMission(profile, mission, null, status);
                    }else if(mission.LevelType == LevelType.Moba){
                        // Reached only when the daily's matcher is neither mission type and the
                        // level is a MOBA level.
                        if (daily.Matcher is MOBAProgressionAchievement)
                            (daily.Matcher as MOBAProgressionAchievement).FinishMOBA(profile, status, isMOBAMVP);
                    }
                }
            }

            // handle Weeklies Achievements
            foreach (var weekly in Weeklies)
            {
                if(weekly.IsEnable(World,profile) && weekly.EnableInTutoVersion(tutoVersion) && mission.LevelType == LevelType.Moba)
                {
                    if (weekly.Matcher is MOBAProgressionAchievement)
                        (weekly.Matcher as MOBAProgressionAchievement).FinishMOBA(profile, status, isMOBAMVP);
                }
            }
            // handle Achievements. Coop-only cases.
            foreach (var achievements in Achievements)
            {
                if (achievements.IsEnable(World, profile) && achievements.EnableInTutoVersion(tutoVersion))
                {
                    // Only achievements whose id contains "coop" are passed to the mission
                    // matchers here.
                    if (achievements.Matcher is MissionAchievement && achievements.Id.Contains("coop"))
                    {
                        (achievements.Matcher as MissionAchievement).EndMission(profile, mission, null, status);
                    }
                    else if (achievements.Matcher is MissionAttemptAchievement && achievements.Id.Contains("coop"))
                    {
                        (achievements.Matcher as MissionAttemptAchievement).EndMission(profile, mission, null, status);
                    }
                }
            }
        }

        /// <summary>
        /// Raised by Claim on every call, including calls where nothing was claimed.
        /// </summary>
        public event EventHandler<AchievementsEventArgs> AchievementsClaimedEvent;
        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException when the player has no saved state
        /// for the id. The definition is claimed and the state marked only when the state is
        /// Completed, and the result is true either way.
        /// </summary>
        public bool Claim(PlayerProfileComponent player, AchievementType type, string id)
        {
            achievementsDatabaseLoader.EnsureLoaded();

            AchievementState state = null;
            List<AchievementData> dataLst = null;

            switch (type)
            {
                case AchievementType.Achievement:
                    state = player.AchievementSection.Achievements[id];
                    dataLst = Achievements;
                    break;
                case AchievementType.Challenge:
                    state = player.AchievementSection.Challenges[id];
                    dataLst = Challenges;
                    break;
                case AchievementType.Daily:
                    state = player.AchievementSection.Dailies[id];
                    dataLst = Dailies;
                    break;
                case AchievementType.Weekly:
                    state = player.AchievementSection.Weeklies[id];
                    dataLst = Weeklies;
                    break;
                case AchievementType.RecruitmentMission:
                    state = player.AchievementSection.RecruitmentMissions[id];
                    dataLst = RecruitmentsMissions;
                    break;
                case AchievementType.Goal:
                    state = player.AchievementSection.Goals[id];
                    dataLst = Goals;
                    break;
                case AchievementType.EventBingo:
                    state = player.AchievementSection.EventBingo[id];
                    dataLst = EventBingo;
                    break;
            }

            if (state != null && state.Completed)
            {
                var dataToClaim = dataLst.FirstOrDefault(achi => achi.Id == id);
                
                dataToClaim.Claim(player);
                state.MarkAsClaim();
            }

            // Handler exceptions are caught and discarded, so a failing listener cannot change the
            // result or stop the return.
            try
            {
                AchievementsEventArgs args = new AchievementsEventArgs(player?.FedId.ToString(), id, type);
                AchievementsClaimedEvent?.Invoke(this, args);
            }
            catch (Exception) { }

            return true;
        }
        /// <summary>
        /// States come from achievementProfile, the stored Profile, while player is passed to each
        /// definition's Claim. For a type not listed both collections stay empty, so nothing is
        /// claimed and the result is still true.
        /// </summary>
        public bool ClaimAll(PlayerProfileComponent player, AchievementType type)
        {
            achievementsDatabaseLoader.EnsureLoaded();

            List<AchievementData> dataLst = new List<AchievementData>();
            Dictionary<string, AchievementState> achievements = new Dictionary<string, AchievementState>();
            switch (type)
            {
                case AchievementType.Achievement:
                    dataLst = Achievements;
                    achievements = achievementProfile.Achievements;
                    break;
                case AchievementType.Challenge:
                    dataLst = Challenges;
                    achievements = achievementProfile.Challenges;
                    break;
                case AchievementType.Daily:
                    dataLst = Dailies;
                    achievements = achievementProfile.Dailies;
                    break;
                case AchievementType.Weekly:
                    dataLst = Weeklies;
                    achievements = achievementProfile.Weeklies;
                    break;
                case AchievementType.RecruitmentMission:
                    dataLst = RecruitmentsMissions;
                    achievements = achievementProfile.RecruitmentMissions;
                    break;
                case AchievementType.Goal:
                    dataLst = Goals;
                    achievements = achievementProfile.Goals;
                    break;
                case AchievementType.EventBingo:
                    dataLst = EventBingo;
                    achievements = achievementProfile.EventBingo;
                    break;
            }

            dataLst.ForEach(achi =>
            {
                if (achievements.ContainsKey(achi.Id))
                {
                    var a = achievements[achi.Id];
                    if (a.Completed)
                    {
                        achi.Claim(player);
                        a.MarkAsClaim();
                    }
                }
            });

            return true;
        }

        /// <summary>
        /// Every saved state whose id appears in the raw table gets progress 0 and is activated.
        /// States whose ids are not in the table stay untouched, and matcher registrations are not
        /// changed here.
        /// </summary>
        public bool ResetAll(PlayerProfileComponent player, AchievementType type)
        {
            achievementsDatabaseLoader.EnsureLoaded();


            List<AchievementData> dataLst = new List<AchievementData>();
            Dictionary<string, AchievementState> achievements = new Dictionary<string, AchievementState>();
            switch (type)
            {
                case AchievementType.Achievement:
                    dataLst = Achievements;
                    achievements = achievementProfile.Achievements;
                    break;
                case AchievementType.Challenge:
                    dataLst = Challenges;
                    achievements = achievementProfile.Challenges;
                    break;
                case AchievementType.Daily:
                    dataLst = Dailies;
                    achievements = achievementProfile.Dailies;
                    break;
                case AchievementType.Weekly:
                    dataLst = Weeklies;
                    achievements = achievementProfile.Weeklies;
                    break;
                case AchievementType.RecruitmentMission:
                    dataLst = RecruitmentsMissions;
                    achievements = achievementProfile.RecruitmentMissions;
                    break;
                case AchievementType.Goal:
                    dataLst = Goals;
                    achievements = achievementProfile.Goals;
                    break;
                case AchievementType.EventBingo:
                    dataLst = EventBingo;
                    achievements = achievementProfile.EventBingo;
                    break;
            }

            dataLst.ForEach(achi =>
            {
                if (achievements.ContainsKey(achi.Id))
                {
                    var a = achievements[achi.Id];
                    a.SetProgress(0);
                    a.Activate();
                }
            });

            return true;
        }

        /// <summary>
        /// After the remote call is forwarded, the local body still runs. Without a profile it
        /// stops there. Otherwise it unregisters all matchers, flushes so the unregistrations apply
        /// before the tasks register again, and starts both initialization tasks without awaiting
        /// them.
        /// </summary>
        [RemoteAttribute(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
        public void Reload(){
            var remoteCall = this.RemoteCall(true, nameof(Reload));
            if (remoteCall.ShouldInvoke){
                remoteCall.Invoke(new object[0]);
            }
            if (Profile == null)
                return;

            UnloadAll();
            AchievementMatcher.RunDeferredAddRemove();

            MoreAsync.FireAndForgetTask(InitializationTask(this.Profile, this.CancellationToken));
            MoreAsync.FireAndForgetTask(InitSEMEvent(this.Profile, this.CancellationToken));
        }

        /// <summary>
        /// Unregisters every category's current entries against the stored Profile.
        /// </summary>
        private void UnloadAll()
        {
            Unload(Profile, CurrentAchievementList, achievementProfile.Achievements, AchievementType.Achievement);
            Unload(Profile, CurrentChallengeList, achievementProfile.Challenges, AchievementType.Challenge);
            Unload(Profile, CurrentDailyList, achievementProfile.Dailies, AchievementType.Daily);
            Unload(Profile, CurrentWeeklyList, achievementProfile.Weeklies, AchievementType.Weekly);
            Unload(Profile, CurrentRecruitmentMissionList, achievementProfile.RecruitmentMissions, AchievementType.RecruitmentMission);
            Unload(Profile, CurrentGoalList, achievementProfile.Goals, AchievementType.Goal);
            Unload(Profile, CurrentEventBingoList, achievementProfile.EventBingo, AchievementType.EventBingo);
        }

        /// <summary>
        /// Uses the same Ts_IsServerOrClientOffline gate as Initialize, so where that returns
        /// false, matchers are neither registered nor unregistered. Removing OnChallengeCompleted
        /// from a challenge matcher it was never attached to is a no-op for a C# event.
        /// </summary>
        private void Unload(PlayerProfileComponent profile, List<AchievementData> achievements, Dictionary<string, AchievementState> states, AchievementType type){
            if (!World.Ts_IsServerOrClientOffline()){
                return;
            }
            foreach(var achi in achievements){
                if(achi.Matcher != null){
                    if (type == AchievementType.Challenge)
                        achi.Matcher.AchievementCompletedEvent -= World.GetGlobalComponent<AchievementComponent>().OnChallengeCompleted;

                    achi.Matcher.Unregister(type, achi, profile);
                }
            }
        }

        /// <summary>
        /// One-shot: the handler removes itself on the first profile load, so later loads do not
        /// initialize again. The direct cast throws if the loaded profile is not a
        /// PlayerProfileComponent.
        /// </summary>
        void ProfileLoaded(object sender, EventArgs e)
        {
            PlayerProfileComponent profile = (PlayerProfileComponent)((ProfileComponent.ProfileEventArgs)e).Profile;
            this.World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);

            OnInit(profile);
        }

        /// <summary>
        /// Both tasks are started without awaiting and run independently, using the component's
        /// cancellation token.
        /// </summary>
        void OnInit(PlayerProfileComponent profile)
        {
            Profile = profile;

            MoreAsync.FireAndForgetTask(InitializationTask(Profile, this.CancellationToken));
            MoreAsync.FireAndForgetTask(InitSEMEvent(this.Profile, this.CancellationToken));
        }
        /// <summary>
        /// Acts only when the CRM returns a GameTimeLimitedEventsComponent for this user. It then
        /// reloads dailies, with a possible expiry reset, and initializes them. The checks after
        /// each await end the work once the token is cancelled.
        /// </summary>
        async Task InitSEMEvent(PlayerProfileComponent profile, CancellationToken ct) { 
            GameTimeLimitedEventsComponent gle =
                await World.CRM.GetUserComponentAsync<GameTimeLimitedEventsComponent>(profile.FedId, ct);

            ct.ThrowIfCancellationRequested();

            if (gle != null)
            {
                string tutoVersion = profile.TutorialSection.Version;
                await LoadDaily(profile, tutoVersion, ct);
                ct.ThrowIfCancellationRequested();
                Initialize(profile,CurrentDailyList, achievementProfile.Dailies, AchievementType.Daily);
            }
        }

        /// <summary>
        /// Every Current list is built first, and only then does each category go through
        /// Initialize, challenges first. IsInit and the event come last.
        /// </summary>
        async Task InitializationTask(PlayerProfileComponent profile, CancellationToken ct)
        {
            await LoadActiveAchievement(profile, ct);
            ct.ThrowIfCancellationRequested();

            Initialize(profile, CurrentChallengeList, achievementProfile.Challenges, AchievementType.Challenge);
            Initialize(profile, CurrentDailyList, achievementProfile.Dailies, AchievementType.Daily);
            Initialize(profile, CurrentWeeklyList, achievementProfile.Weeklies, AchievementType.Weekly);
            Initialize(profile, CurrentAchievementList, achievementProfile.Achievements, AchievementType.Achievement);
            Initialize(profile, CurrentRecruitmentMissionList, achievementProfile.RecruitmentMissions, AchievementType.RecruitmentMission);
            Initialize(profile, CurrentGoalList, achievementProfile.Goals, AchievementType.Goal);
            Initialize(profile, CurrentEventBingoList, achievementProfile.EventBingo, AchievementType.EventBingo);


            IsInit = true;

            AchievementInitializedEvent?.Invoke(this, new AchivementEventArgs());
        }

        
        /// <summary>
        /// Only LoadDaily is awaited, because it may query the CRM for the reset offset. The
        /// closing Task.Delay(1) makes this method finish asynchronously even when LoadDaily
        /// completed synchronously.
        /// </summary>
        async Task LoadActiveAchievement(PlayerProfileComponent profile, CancellationToken ct)
        {
            string tutoVersion = profile.TutorialSection.Version;

            //Set current achievement list
            LoadAchievement(tutoVersion);


            //Set current daily quests list
            await LoadDaily(profile, tutoVersion, ct);
            ct.ThrowIfCancellationRequested();

            //Set current weekly quests list
            LoadWeekly(profile, tutoVersion);

            //Set current challenge list
            LoadChallenge(tutoVersion);

            //Set recruitment mission list
            LoadRecruitmentMission(tutoVersion);

            //Set goal list
            LoadGoal(tutoVersion);

            // Set event list
            LoadEventBingo(tutoVersion);

            await Task.Delay(1);
        }

        /// <summary>
        /// The map holds every row, not just the filtered ones, so chain links are set even when a
        /// root task is outside the tutorial version. A later row with a duplicate id replaces the
        /// earlier one in the map. When A has NextTaskId "B", B's RootTask becomes A; an empty or
        /// unknown next id links nothing.
        /// </summary>
        void LoadAchievement(string tutoVersion){
            achievementsDatabaseLoader.EnsureLoaded();
            CurrentAchievementList = new List<AchievementData>();

            var achiMap = new Dictionary<string, AchievementData>();

            foreach(var current in Achievements){

                if(current.EnableInTutoVersion(tutoVersion)){

                    CurrentAchievementList.Add(current);

                }
                achiMap[current.Id] = current;
            }
            // setup chain
            foreach(var pair in achiMap){
                var nextId = pair.Value.NextTaskId;

                AchievementData next;
                if (nextId.Length !=0 && achiMap.TryGetValue(nextId, out next))
                {
                    next.RootTask = pair.Value;
                }
            }
        }

        /// <summary>
        /// When the stored expiration is earlier than server time, the daily states are replaced
        /// with an empty dictionary. The next expiry is midnight of the following day plus the CRM
        /// hour offset: at 14:30 with an offset of 4, it becomes 04:00 the next day. The list
        /// persists between calls, so entries are added once and later only get their
        /// RequiredAmount refreshed; nothing is removed here.
        /// </summary>
        async Task LoadDaily(PlayerProfileComponent profile, string tutoVersion, CancellationToken ct)
        {
            achievementsDatabaseLoader.EnsureLoaded();

            if (CurrentDailyList == null)
                CurrentDailyList = new List<AchievementData>();

            DateTime now = profile.GetServerTime();

            if (GetDailyExpiration(profile) < now)
            {
                profile.AchievementSection.Dailies = new Dictionary<string, AchievementState>();

                var crms = await World.CRM?.GetUserComponentAsync<CRMComponent>(profile.FedId, ct);
                ct.ThrowIfCancellationRequested();

                // A direct cast, so it throws if the CRM component is not a GameCrmComponent.
                GameCrmComponent crm = (GameCrmComponent)crms;

                profile.AchievementSection.DailyExpiration = now.Date.AddDays(1).AddHours(crm.DailyQuestHourResetOffset());
            }


            foreach (var achi in Dailies)
            {
                if (achi.IsEnable(World, profile) && achi.EnableInTutoVersion(tutoVersion))
                {
                    var item = CurrentDailyList.Find(x => x.Id.Equals(achi.Id));
                    if (item == null)
                    {
                        CurrentDailyList.Add(achi);
                    }
                    else
                    {
                        item.RequiredAmount = achi.RequiredAmount;
                    }
                }
            }
        }

        /// <summary>
        /// Synchronous variant with no CRM call: an expiry reset sets the next expiry to midnight
        /// of the following day, so 14:30 gives 00:00 the next day. The list update is the same as
        /// in the async version.
        /// </summary>
        void LoadDaily(PlayerProfileComponent profile, string tutoVersion)
        {
            achievementsDatabaseLoader.EnsureLoaded();

            if (CurrentDailyList == null)
                CurrentDailyList = new List<AchievementData>();

            DateTime now = profile.GetServerTime();

            if (GetDailyExpiration(profile) < now)
            {
                profile.AchievementSection.Dailies = new Dictionary<string, AchievementState>();

                profile.AchievementSection.DailyExpiration = now.Date.AddDays(1).AddHours(0);
            }


            foreach (var achi in Dailies)
            {
                if (achi.IsEnable(World, profile) && achi.EnableInTutoVersion(tutoVersion))
                {
                    var item = CurrentDailyList.Find(x => x.Id.Equals(achi.Id));
                    if (item == null)
                    {
                        CurrentDailyList.Add(achi);
                    }
                    else
                    {
                        item.RequiredAmount = achi.RequiredAmount;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds CurrentWeeklyList from scratch, keeping rows that pass both IsEnable and the
        /// tutorial-version check.
        /// </summary>
        void LoadWeekly(PlayerProfileComponent profile, string tutoVersion)
        {
            achievementsDatabaseLoader.EnsureLoaded();

            CurrentWeeklyList = new List<AchievementData>();

            DateTime now = profile.GetServerTime();

            // On a Wednesday, DayOfWeek is 3, (3 + 6) % 7 is 2 and 7 - 2 is 5 days, which also
            // lands on the next Monday.
            if (GetWeeklyExpiration(profile) < now)
            {
                profile.AchievementSection.Weeklies = new Dictionary<string, AchievementState>();
                // Expiry is the date of the coming Monday. DayOfWeek counts Sunday as 0, so Sunday
                // gives 1 day ahead, Monday 7 and Saturday 2; the reset always lands on a Monday
                // at midnight.
                profile.AchievementSection.WeeklyExpiration = now.Date.AddDays(7 - ((int)now.DayOfWeek + 6) % 7);
            }

            foreach (var achi in Weeklies)
            {
                if (achi.IsEnable(World, profile) && achi.EnableInTutoVersion(tutoVersion))
                {
                    CurrentWeeklyList.Add(achi);
                }
            }
        }

        /// <summary>
        /// Recruitment missions, challenges and bingo entries are filtered by tutorial version
        /// only, with no IsEnable check, and each list is rebuilt from scratch.
        /// </summary>
        void LoadRecruitmentMission(string tutoVersion)
        {
            achievementsDatabaseLoader.EnsureLoaded();
            CurrentRecruitmentMissionList = new List<AchievementData>();

            foreach (var current in RecruitmentsMissions)
            {

                if (current.EnableInTutoVersion(tutoVersion))
                    CurrentRecruitmentMissionList.Add(current);

            }
        }

        void LoadChallenge(string tutoVersion){
            achievementsDatabaseLoader.EnsureLoaded();
            CurrentChallengeList = new List<AchievementData>();

            foreach (var current in Challenges){


                if(current.EnableInTutoVersion(tutoVersion))
                    CurrentChallengeList.Add(current);

            }
        }

        /// <summary>
        /// Roadmaps outside the tutorial version are removed from Roadmaps itself, not just
        /// skipped. For each enabled roadmap, CurrentGoalList gets each milestone's completion goal
        /// followed by that milestone's goals, each only if enabled for the version.
        /// </summary>
        public void LoadGoal(string tutoVersion)
        {
            achievementsDatabaseLoader.EnsureLoaded();
            CurrentGoalList = new List<AchievementData>();
            Roadmaps.RemoveAll(x => !x.EnableInTutoVersion(tutoVersion));
            foreach (var roadmap in Roadmaps)
            {
                if (roadmap.Enabled)
                {
                    // Keeps the order of MilestoneTabIds rather than table order. Ids ["m3", "m1"]
                    // give m3 then m1, and ids with no matching row are skipped.
                    roadmap.MilestoneTabList = Milestones
                        .Where(x => roadmap.MilestoneTabIds.Contains(x.Id))
                            .OrderBy(x => roadmap.MilestoneTabIds.IndexOf(x.Id)).ToList();

                    foreach (var milestone in roadmap.MilestoneTabList)
                    {
                        milestone.CompleteGoalData = Goals.Where(x => milestone.CompleteGoal == x.Id).FirstOrNull();
                        // Goals are ordered by their position in GoalIds, just as milestones are.
                        milestone.GoalList = Goals
                            .Where(x => milestone.GoalIds.Contains(x.Id)).OrderBy(x => milestone.GoalIds.IndexOf(x.Id)).ToList();
                        milestone.Hero3DData = RoadmapCharacters.Where(x => x.Id == milestone.Hero3D).FirstOrNull();
                        if (milestone.CompleteGoalData != null && milestone.CompleteGoalData.EnableInTutoVersion(tutoVersion))
                        {
                            CurrentGoalList.Add(milestone.CompleteGoalData);
                            // The roadmap's own completion goal is the last milestone's completion
                            // goal, added here; the check below keeps it from appearing twice in
                            // CurrentGoalList.
                            if (roadmap.MilestoneTabList.IndexOf(milestone) == roadmap.MilestoneTabList.Count - 1)
                            {
                                roadmap.CompleteGoalData = milestone.CompleteGoalData;
                            }
                        }

                        foreach (var goal in milestone.GoalList)
                        {
                            if (goal.EnableInTutoVersion(tutoVersion))
                            {
                                CurrentGoalList.Add(goal);
                            }
                        }
                    }

                    if (roadmap.CompleteGoalData != null && roadmap.CompleteGoalData.EnableInTutoVersion(tutoVersion)
                        && !CurrentGoalList.Contains(roadmap.CompleteGoalData))
                        CurrentGoalList.Add(roadmap.CompleteGoalData);
                }
            }
        }
        void LoadEventBingo(string tutoVersion)
        {
            achievementsDatabaseLoader.EnsureLoaded();
            CurrentEventBingoList = new List<AchievementData>();
            foreach (var current in EventBingo)
            {
                if (current.EnableInTutoVersion(tutoVersion))
                    CurrentEventBingoList.Add(current);
            }
        }
        /// <summary>
        /// Where Ts_IsServerOrClientOffline returns false nothing happens. A missing state is
        /// created by activating the definition and storing a clone of it. An existing state gets
        /// the definition's RequiredAmount, so table changes apply to saved progress. Matchers are
        /// registered only for entries whose saved state is Active.
        /// </summary>
        public void Initialize(PlayerProfileComponent profile, List<AchievementData> achievements, Dictionary<string, AchievementState> states, AchievementType type)
        {
            if (!World.Ts_IsServerOrClientOffline()){
                return;
            }
            bool isAchievementCompletedEventAttached = false;
            foreach(var current in achievements)
            {

                if (!states.ContainsKey(current.Id))
                {
                    current.Activate();
                    states[current.Id] = current.CloneState();
                }
                else
                {
                    states[current.Id].RequiredAmount = current.RequiredAmount;
                }
                // For challenges, the flag turns true at the first active entry, so every later
                // challenge skips this block, registration included. With c1 inactive and c2 and
                // c3 active, only c2 is registered and has the handler until it completes. Other
                // types never set the flag, so all their active entries register.
                if (states[current.Id].Active && !isAchievementCompletedEventAttached)
                {
                    if (type == AchievementType.Challenge)
                    {
                        current.Matcher.AchievementCompletedEvent += World.GetGlobalComponent<AchievementComponent>().OnChallengeCompleted;
                        isAchievementCompletedEventAttached = true;
                    }
                    if (current.Matcher != null)
                        current.Matcher.Register(type, current, profile);
                }
            }
        }
        /// <summary>
        /// Registers the mission and MOBA progression matchers of every raw daily and weekly row,
        /// regardless of IsEnable, tutorial version or saved state. It then flushes so the
        /// registrations apply at once.
        /// </summary>
        public void RegisterMobaAchievements(PlayerProfileComponent profile)
        {
            foreach (var daily in Dailies)
            {
                if(daily.Matcher is MissionAchievement)
                {
                    (daily.Matcher as MissionAchievement).Register(AchievementType.Daily, daily, profile);
                }else if(daily.Matcher is MOBAProgressionAchievement)
                {
                    (daily.Matcher as MOBAProgressionAchievement).Register(AchievementType.Daily, daily, profile);
                }
            }

            foreach (var weekly in Weeklies)
            {
                if (weekly.Matcher is MissionAchievement)
                {
                    (weekly.Matcher as MissionAchievement).Register(AchievementType.Weekly, weekly, profile);
                }else if (weekly.Matcher is MOBAProgressionAchievement)
                {
                    (weekly.Matcher as MOBAProgressionAchievement).Register(AchievementType.Weekly, weekly, profile);
                }
            }

            AchievementMatcher.RunDeferredAddRemove();
        }


        #region GoogleAchievements
        /// <summary>
        /// One row of the "GoogleAchievements" sheet, mapping a game achievement id to its Google
        /// Play id; Description is not read here.
        /// </summary>
        class GoogleAchievementData
        {
            public string GameAchi_Id;
            public string GoogleAchi_Id;
            public string Description;
        }
        List<GoogleAchievementData> GoogleAchievementList;

        /// <summary>
        /// The caller cannot await this method. Each completed achievement from the current list is
        /// reported to Google Play in turn, and every completed one is reported again on each call,
        /// since nothing here records what was already sent.
        /// </summary>
        public async void TryUnlockGoogleAchievement()
        {
            var social = World?.Social?.GetUserComponent<SocialComponent>();
            var achievementList = GetAchievementList(AchievementType.Achievement);

            // Runs only when the social component exists, the user is logged in to Google Play and
            // the current achievement list has been built.
            if (social != null && social.IsLoggedIn(Sns.GooglePlay) && achievementList != null) {
                foreach (var googleAchi in GoogleAchievementList)
                {
                    var achievement = achievementList.FirstOrDefault(achi => achi.Id == googleAchi.GameAchi_Id);

                    if (achievement != null && achievement.Completed)
                    {
                        await social.GotAchievement(Sns.GooglePlay, googleAchi.GoogleAchi_Id, World.CancellationToken);
                    }
                }
            }
        }
        #endregion
    }
}
