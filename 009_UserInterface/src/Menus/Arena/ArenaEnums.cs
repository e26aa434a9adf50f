namespace UserInterface.Menus.Arena
{
    /// <summary>
    /// Main/Local Tabs Named for State Clarity
    /// </summary>
    public enum ArenaTab
    {
        /// <summary>
        /// Tab order follows the declaration.
        /// </summary>
        Attack,
        SetDefense,
        Rankings,
        Rewards,

    }

    /// <summary>
    /// Sub Tab State for Attack
    /// </summary>
    public enum AttackTab
    {
        /// <summary>
        /// Attack sub tabs.
        /// </summary>
        Solo,
        Revenge,
        Rival,
    }

    /// <summary>
    /// SubTab State for Rankings
    /// </summary>
    public enum RankingTab
    {
        /// <summary>
        /// Ranking sub tabs.
        /// </summary>
        Solo,
        Guild,
    }

    /// <summary>
    /// SubTab State for Rewards
    /// </summary>
    public enum RewardsTab
    {
        /// <summary>
        /// Reward sub tabs.
        /// </summary>
        Solo,
        Guild
    }

}
