namespace UserInterface.Bridges.Quest
{
    /// <summary>
    /// Event Types are used to send quests a direction as to what operation needs to be performed after Completion of a request.
    /// </summary>
    public enum QuestEventType : int
    {
        /// <summary>
        /// Count must remain the final member.
        /// </summary>
        RefreshTabs = 0,
        RefreshData,
        ShowPlayerLevelUp,

        Count,
    }
}
