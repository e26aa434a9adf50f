using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Bridges;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal
{
    /// <summary>
    /// Describes the interface for handling a daily login calendar based on what is need for it.
    /// This is to help make a extensible calendar implementation that can take advantage of different logic to the main system.
    /// </summary>
    public interface IDailyLoginCalendar
    {
        /// <summary>
        /// Describes a daily login calendar so that different calendars can plug their own logic
        /// into the journal.
        /// </summary>
        bool IsInitialized { get; set; }
        bool IsFirstLogin { get; set; }

        /// <summary>
        /// Calendar identifier, kept apart from the SEM identifier.
        /// </summary>
        string CalendarId { get; set; }
        /// <summary>
        /// Index of the current day's reward.
        /// </summary>
        int DailyRewardIndex { get; set; }

        /// <summary>
        /// Number of rewards in the calendar.
        /// </summary>
        int RewardCount { get; set; }

        /// <summary>
        /// The string identifier for the title string.
        /// </summary>
        string TitleStrId { get; set; }

        /// <summary>
        /// The string identifier for the tab string.
        /// </summary>
        string TabStrId { get; set; }

        /// <summary>
        /// The SEM (Std Event Manager) identifier for the calendar.
        /// The md5 hashed string of the event will be used for this.
        /// </summary>
        string CalendarSemId { get; set; }

        /// <summary>
        /// The PRE-Delay to not show the claiming animation until the calendar has opened up.
        /// [Default: 750ms]
        /// </summary>
        int ClaimPreDelay { get; set; }

        /// <summary>
        /// The POST-Delay to not show the claiming animation until the calendar has closed down.
        /// [Default: 1000ms]
        /// </summary>
        int ClaimPostDelay { get; set; }

        /// <summary>
        /// Reloads the calendar data.
        /// </summary>
        void RefreshData();

        /// <summary>
        /// Plays the requested animation of claiming the current days daily login.
        /// </summary>
        void PlayClaimAnimation();
    }
}
