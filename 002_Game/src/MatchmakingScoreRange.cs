namespace Game
{
    public class MatchmakingScoreRange
    {
        public int Elo { get; set; }
        public int Delta { get; set; }
        public int WinLossStreak { get; set; }

        /// <summary>
        /// The range is 0 to Delta, e.g. 0 to 300 by default, and does not depend on Elo.
        /// </summary>
        public int ScoreMinRange => 0;
        public int ScoreMaxRange => Delta;

        /// <summary>
        /// starts a default matchmaking score range
        /// </summary>
        public MatchmakingScoreRange()
        {
            // Defaults: Elo 1000, Delta 300, no streak.
            Elo = 1000;
            Delta = 300;
            WinLossStreak = 0;
        }

        /// <summary>
        /// starts a custom matchmaking score range
        /// </summary>
        public MatchmakingScoreRange(int elo, int delta, int winLossStreak)
        {
            Elo = elo;
            Delta = delta;
            WinLossStreak = winLossStreak;
        }
    }
}
