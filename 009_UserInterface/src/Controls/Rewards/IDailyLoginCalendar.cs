/*
 * Declares settable calendar state (ids, reward index and count, title string id) and a
 * RefreshData method that implementers supply.
 */
namespace UserInterface.Controls.Rewards
{
    using Menus;

    public interface IDailyLoginCalendar
    {
        bool IsInitialized { get; set; }

        string CalendarId { get; set; }

        int DailyRewardIndex { get; set; }

        int RewardCount { get; set; }

        string TitleStrId { get; set; }

        string CalendarSemId { get; set; }

        void RefreshData();
    }
}
