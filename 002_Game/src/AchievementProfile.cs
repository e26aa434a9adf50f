/*
 * Holds the player's quest progress as eight dictionaries that map an achievement id to its
 * AchievementState, one dictionary per AchievementType category, plus daily and weekly expiration
 * times. Each category property raises its own event only when the whole dictionary is replaced,
 * and passes the new dictionary to handlers. Adding, removing or changing entries inside a
 * dictionary raises nothing. GetAchievementDict maps a type to its dictionary, and GetAchievement
 * uses it to look up one state by id.
 */
using System.Collections.Generic;
using Ixtarex.Utilities;
using System;

namespace Game
{
    /**
     * @class AchievementProfile
     * @brief Serializable object that keep track of achievements state.
     * This object could be serialize without much problems.
     */
    public class AchievementProfile
    {
        /// <summary>
        /// Handlers receive the replacement dictionary as their argument. They are not told about
        /// per-entry progress changes, only about reassignment of the whole category.
        /// </summary>
        public event EventHandler<Dictionary<string, AchievementState>> AchievementStateChange;
        public event EventHandler<Dictionary<string, AchievementState>> DailiesStateChange;
        public event EventHandler<Dictionary<string, AchievementState>> WeekliesStateChange;
        public event EventHandler<Dictionary<string, AchievementState>> ChallengesStateChange;
        public event EventHandler<Dictionary<string, AchievementState>> SubAchievementStateChange;
        public event EventHandler<Dictionary<string, AchievementState>> RecruitmentMissionStateChange;
        public event EventHandler<Dictionary<string, AchievementState>> GoalsStateChange;
        public event EventHandler<Dictionary<string, AchievementState>> EventBingoStateChange;

        /// <summary>
        /// Every backing store starts as an empty dictionary, so a fresh profile returns non-null
        /// dictionaries until a setter assigns null.
        /// </summary>
        private Dictionary<string, AchievementState> _Achievements = new Dictionary<string, AchievementState>();
        public Dictionary<string, AchievementState> Achievements
        {
            get { return _Achievements; }

            set
            {
                _Achievements = value;
                // The field is assigned before the event is raised, so a handler that reads
                // Achievements already sees the new dictionary.
                AchievementStateChange?.Invoke(this,value);
            }
        }

        public System.DateTime DailyExpiration { get; set; }
        public System.DateTime WeeklyExpiration { get; set; }
        /// <summary>
        /// The remaining categories repeat the same backing-store-plus-notifying-setter pattern.
        /// The setters accept null, and a null dictionary makes GetAchievement throw for that type.
        /// </summary>
        private Dictionary<string, AchievementState> _Dailies { get; set; } = new Dictionary<string, AchievementState>();
        public Dictionary<string, AchievementState> Dailies
        {
            get { return _Dailies;}

            set
            {
                _Dailies = value;
                DailiesStateChange?.Invoke(this, value);
            }
        }
        private Dictionary<string, AchievementState> _Weeklies { get; set; } = new Dictionary<string, AchievementState>();
        public Dictionary<string, AchievementState> Weeklies
        {
            get { return _Weeklies;}

            set
            {
                _Weeklies = value;
                WeekliesStateChange?.Invoke(this, value);
            }
        }
        private Dictionary<string, AchievementState> _RecruitmentMissions { get; set; } = new Dictionary<string, AchievementState>();
        public Dictionary<string, AchievementState> RecruitmentMissions
        {
            get { return _RecruitmentMissions; }

            set
            {
                _RecruitmentMissions = value;
                RecruitmentMissionStateChange?.Invoke(this, value);
            }
        }
        private Dictionary<string, AchievementState> _Challenges { get; set; } = new Dictionary<string, AchievementState>();
        public Dictionary<string, AchievementState> Challenges
        {
            get { return _Challenges; }

            set
            {
                _Challenges = value;
                ChallengesStateChange?.Invoke(this, value);
            }
        }
        private Dictionary<string, AchievementState> _SubAchievements { get; set; } = new Dictionary<string, AchievementState>();
        public Dictionary<string, AchievementState> SubAchievements
        {
            get { return _SubAchievements; }

            set
            {
                _SubAchievements = value;
                SubAchievementStateChange?.Invoke(this, value);
            }
        }
        private Dictionary<string, AchievementState> _Goals { get; set; } = new Dictionary<string, AchievementState>();
        public Dictionary<string, AchievementState> Goals
        {
            get { return _Goals; }

            set
            {
                _Goals = value;
                GoalsStateChange?.Invoke(this, value);
            }
        }

        private Dictionary<string, AchievementState> _EventBingo { get; set; } = new Dictionary<string, AchievementState>();
        public Dictionary<string, AchievementState> EventBingo
        {
            get { return _EventBingo; }

            set
            {
                _EventBingo = value;
                EventBingoStateChange?.Invoke(this, value);
            }
        }

        /// <summary>
        /// All eight categories are mapped here. A new AchievementType value needs a case here, or
        /// it falls through to null.
        /// </summary>
        public Dictionary<string, AchievementState> GetAchievementDict(AchievementType type)
        {
            switch (type)
            {
                case AchievementType.Daily:
                    return Dailies;
                case AchievementType.Weekly:
                    return Weeklies;
                case AchievementType.Challenge:
                    return Challenges;
                case AchievementType.Achievement:
                    return Achievements;
                case AchievementType.Sub:
                    return SubAchievements;
                case AchievementType.RecruitmentMission:
                    return RecruitmentMissions;
                case AchievementType.Goal:
                    return Goals;
                case AchievementType.EventBingo:
                    return EventBingo;
                default:
                    // GetAchievement dereferences this result, so an unmapped type combined with a
                    // non-null id throws NullReferenceException.
                    return null;
            }
        }

        /**
         * @brief Find an achievement by type, and id and return it.
         */
        public AchievementState GetAchievement(AchievementType type, string id)
        {
            // Stays null when the id is null or missing, so callers get null rather than an
            // exception in both cases.
            AchievementState state = null;
            // The null check matters because Dictionary.TryGetValue throws ArgumentNullException
            // on a null key.
            if (id != null)
                GetAchievementDict(type).TryGetValue(id, out state);
            return state;
        }
    }
}
