namespace UserInterface.Bridges.Gacha.VO
{
    /// <summary>
    /// Describe specific type of gacha group in order to differentiate how to display in UI
    /// </summary>
    public enum GachaGroupType : int
    {
        /// <summary>
        /// Regular is zero, so a default-initialised value reads as Regular.
        /// </summary>
        Regular = 0,
        ChampionShards
    }
}
