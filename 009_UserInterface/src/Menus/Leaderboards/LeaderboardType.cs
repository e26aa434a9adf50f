/*
 * Leaderboard kinds, with None = 0 as the default.
 */
namespace UserInterface.Menus.Leaderboards
{
    public enum LeaderboardType
    {
        None = 0,
        CurrencyEvent,
        CoopEvent,
        Regular,
    }
}
