namespace Game.Tracking
{
    /// <summary>
    /// Ranks are listed leader-first, but the codes do not rise with rank. Do not compare these
    /// values to order ranks.
    /// </summary>
    public enum GuildRank
    {
        LEADER = 324438,
        MEMBER = 324440,
        OFFICER = 324439,
        // Named by the game's tracking (008_Game).
        Recruit = 324441,
    }
}
