namespace UserInterface.Controls.TeamLoadoutList
{
    /// <summary>
    /// Initialization types used to prepare the team list control to function differently based on need.
    /// </summary>
    public enum LoadoutTypes
    {
        /// <summary>
        /// PlayerTeam is zero and so the default loadout.
        /// </summary>
        PlayerTeam = 0,
        NPCTeam,
        Boss,
        GuildwarDefense,
        GuildwarAttack,
        GuildwarResult,
    }
}
