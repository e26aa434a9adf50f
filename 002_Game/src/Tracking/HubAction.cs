namespace Game.Tracking
{
    /// <summary>
    /// ENTER and EXIT are adjacent codes. The default value 0 is neither of them.
    /// </summary>
    public enum HubAction
    {
        EXIT = 317254,
        ENTER = 317253,
        // Named by the game's tracking (008_Game).
        Access_Start = 317255,
        OpenHub,
        AutomaticEnter,
        ManualEnter,
    }
}
