using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Components.Attributes;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    /// <summary>
    /// Display state for Journal Tabs
    /// </summary>
    public enum JournalTab
    {
        /// <summary>
        /// Missions, named Missions on server currently
        /// </summary>
        [String(id = "s_ACHIEVEMENT_MISSION_TITLE")]
        Missions = 0,
        /// <summary>
        /// Daily Quests, named Quests on server currently
        /// </summary>
        [String(id = "s_ACHIEVEMENT_DAILY_TITLE")]
        Dailies,
        /// <summary>
        /// Roadmaps
        /// </summary>
        [String(id = "s_ACHIEVEMENT_ROADMAP_TITLE")]
        Roadmap,
        /// <summary>
        /// Achievements
        /// </summary>
        [String(id = "s_ACHIEVEMENT_ACHIEVEMENT_TITLE")]
        Achievements,
        /// <summary>
        /// Guide
        /// </summary>
        Guide,
    }
}
