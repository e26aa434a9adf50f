namespace Game.Tracking
{
    /// <summary>
    /// Values are fixed service codes. The default value 0 matches neither member.
    /// </summary>
    public enum ChatInteraction
    {
        POST_MESSAGE = 307256,
        CHAT_VISIT = 311146,
        // Named by the game's tracking (008_Game).
        GLOBAL_CHAT,
        INTERACT,
    }
}
