namespace UserInterface.Bridges.Quest
{
    /// <summary>
    /// Static Categories of Quests
    /// </summary>
    public enum QuestCategory : int
    {
        /// <summary>
        /// Count must stay last to equal the number of categories.
        /// </summary>
        Daily = 0,
        Achievement,
        Recruitment,
        Goal,

        Count,
    }
}
