namespace UserInterface.Bridges.Chat
{
    /// <summary>
    /// Type of Chat the game currently supports.
    /// </summary>
    public enum ChatTab : int
    {
        /// <summary>
        /// Only General is pinned to zero; the rest follow by position, so order matters.
        /// </summary>
        General = 0,
        Recruitment,
        Guild,
        Guildwar,
        Private,
        GameRoom,

        CoopLFG,
        MobaLFG,
    }
}
