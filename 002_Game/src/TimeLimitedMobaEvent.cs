namespace Game
{
    /// <summary>
    /// MOBA event: the live event during which the MOBA mode is open and ranked on its leaderboard.
    /// </summary>
    public class TimeLimitedMobaEvent : GameTimeLimitedEvent
    {
    }
}
