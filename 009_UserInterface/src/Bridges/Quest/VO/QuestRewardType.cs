namespace UserInterface.Bridges.Quest.VO
{
    /// <summary>
    /// Type of Rewards that are awarded as part of quest completion
    /// </summary>
    public enum QuestRewardType : int
    {
        /// <summary>
        /// None is zero, so an unset quest reward reads as empty.
        /// </summary>
        None = 0,
        SoloEnergy,
        Hard,
        Soft,
        XP,
        Stone,

        Count,
    }
}
