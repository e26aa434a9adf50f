using Ixtarex.Sequences;
using Newtonsoft.Json;

namespace Game
{
    /// <summary>
    /// The type of the achievements.
    /// </summary>
    public enum AchievementType
    {
        /// <summary>
        /// Achievement.
        /// </summary>
        Achievement = 0,

        /// <summary>
        /// Challenge.
        /// </summary>
        Challenge = 1,

        /// <summary>
        /// Daily.
        /// </summary>
        Daily = 2,

        /// <summary>
        /// Weekly.
        /// </summary>
        Weekly = 3,

        /// <summary>
        /// Recruitment mission.
        /// </summary>
        RecruitmentMission = 4,

        /// <summary>
        /// Sub.
        /// </summary>
        Sub = 5,

        /// <summary>
        /// Goal.
        /// </summary>
        Goal = 6,

        /// <summary>
        /// EventBingo.
        /// </summary>
        EventBingo = 7,

        /// <summary>
        /// All.
        /// </summary>
        All = 8,
        Quest = 9,
        Whale = 10,
    }
}
