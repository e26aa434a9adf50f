/*
 * Builds a Leaderboard bound to this service's Session for a name and sort order, descending
 * unless told otherwise; each call creates a new object.
 */
namespace Ixtarex.OnlinePlatform
{
    using System.Net.Http;
    using System.Net.Http.Headers;

    public class LeaderboardService : Service
    {

        public Leaderboard GetLeaderboard(string name, Leaderboard.LeaderboardSort sort = Leaderboard.LeaderboardSort.Descending)
        {
            var lb = new Leaderboard(Session, name, sort);
            return lb;
        }
    }
}
